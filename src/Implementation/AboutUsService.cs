/*
 * Stores and serves "about us" entries through the EF context, with each entry's banner kept as a
 * separate ImageManagement row that points back to it through ReferenceId and the Aboutus item
 * type. The admin methods read an entry by id, page a searchable list, create, update and
 * soft-delete entries; the public methods list active entries, optionally by page type, and return
 * one entry by its SEO address along with its slides and other entries. Save and update stage the
 * entry and its banner in the shared context and commit both with one SaveChangesAsync. Each
 * public method catches every exception, logs it and returns it as Status false with the
 * exception's message. ShowOnPage travels as a list in the models and as comma-joined text in the
 * database.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models;
using CybeVel.Contract;
using CybeVel.Helper;
using FileUploader;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Utility;

namespace CybeVel.Implementation
{
    public class AboutUsService : IAboutUsService
    {
        private readonly FertiltyContext _context;
        private readonly ILogger<AboutUsService> _logger;
        private readonly ICurrentUserService _currentUserService;
        private readonly IFileUploader _fileUploader;
        public AboutUsService(ICurrentUserService currentUserService, FertiltyContext context, IFileUploader fileUploader, ILogger<AboutUsService> logger)
        {
            _context = context;
            _fileUploader = fileUploader;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        /// <summary>
        /// Loads one entry for editing by its Guid, with no status filter, so entries marked
        /// Deleted are returned as well.
        /// </summary>
        public async Task<ResponseData<FenteVex_Model.Models.AboutUsModel>> GetAsync(Guid id)
        {
            var result = new ResponseData<FenteVex_Model.Models.AboutUsModel>();
            try
            {
                // Ids are stored as text, so the Guid is compared in its ToString form, which is
                // lowercase with hyphens.
                var model = await _context.AboutUs.FirstOrDefaultAsync(w => w.Id == id.ToString());
                // The banner is the first active Aboutus image that references this id; it is
                // queried before the null check, so a missing entry still costs this lookup.
                var banner = await _context.ImageManagement.Where(i => i.Status == (int)Status.Active && i.ItemType == (int)ImageType.Aboutus
                                                      && i.ReferenceId == id.ToString()).FirstOrDefaultAsync();
                if (model == null)
                {
                    // Caught below and returned as Status false with the NoRecordFound message
                    // rather than thrown to the caller.
                    throw new Exception(Messages.NoRecordFound);
                }
                result.Data = model.ConvertToModel();
                if (model.ShowOnPage != null)
                {
                    // Reverses the join done on save and update, so a stored "1,3" becomes the
                    // list ["1","3"].
                    string[] ShowOnPageList = model.ShowOnPage.Split(',');
                    result.Data.ShowOnPage = ShowOnPageList.ToList();
                }
                // With no active banner both fields stay null; the stored Url is returned as it
                // is, without the GetFileUrl mapping the public methods use.
                result.Data.BannerURL = banner?.Url;
                result.Data.BannerName = banner?.Name;
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false; ;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Builds one page of the admin grid from the DataTables parameters, leaving out only
        /// Deleted entries, so inactive ones still show.
        /// </summary>
        public async Task<ResponseData<DataTableList<AboutUsListModel>>> GetListAsync(DTParameters dtParam)
        {
            var response = new ResponseData<DataTableList<AboutUsListModel>>();
            try
            {
                var entity = _context.AboutUs.Where(x => x.Status != (int)Status.Deleted);
                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The trimmed, lowercased search text is written back into dtParam, so the
                    // caller's object is changed too.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    entity = entity.Where(x =>
                            (x.Title.Contains(dtParam.Search.Value)) || x.Designation.Contains(dtParam.Search.Value) || x.Name.Contains(dtParam.Search.Value)
                                        );


                }
                // ToList loads every matching row before sorting and paging, which then run in
                // memory over the projected list models.
                var model = entity.ToList().Select(x => new AboutUsListModel
                {
                    Id = x.Id,
                    Name = x.Name,
                    Designation = x.Designation,
                    UpdatedOn = x.UpdatedOn,
                    Status = (Status)x.Status,

                }).AsQueryable().EntitySortByDatatableParam(dtParam, FieldSortingUtility.AboutUsFieldSort);
                // Counted after the search filter, so recordsTotal reports the filtered count, not
                // the whole table.
                var totalCount = model.Count();
                var listData = new PagedResult<AboutUsListModel>();
                // Turns the zero-based DataTables page into the one-based page GetPaged takes:
                // PageIndex 0 gives 1, and PageIndex 2 gives 3.
                listData = model.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);
                response.Data = new DataTableList<AboutUsListModel>()
                {
                    draw = dtParam.Draw,
                    recordsFiltered = listData.RowCount,
                    recordsTotal = totalCount,
                    data = listData.Results.AsEnumerable()
                };
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error AboutUs GetList");
            }
            return response;
        }
        /// <summary>
        /// Creates a new entry, always under a fresh Id, so any Id already on the incoming model is
        /// dropped.
        /// </summary>
        public async Task<ResponseStatus> SaveAsync(FenteVex_Model.Models.AboutUsModel model)
        {
            var result = new ResponseData<FenteVex_Model.Models.AboutUsModel>();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, true);
                // Set before ConvertToDb so the entity, and through it the banner's ReferenceId,
                // carries the new Id.
                model.Id = Guid.NewGuid();
                var entity = model.ConvertToDb();
                if (model.ShowOnPage != null)
                {
                    // Stores the page list as comma-joined text; with a null list ShowOnPage keeps
                    // whatever ConvertToDb produced.
                    string commaseperated = string.Join(",", model.ShowOnPage);
                    entity.ShowOnPage = commaseperated;
                }

                // The SEO address is compared case-insensitively, and only against active entries.
                // On create, a clash does not fail the save. The address gets "-new" appended
                // until it is free, so "team" becomes "team-new", or "team-new-new" when
                // "team-new" is taken too.
                while(_context.AboutUs.Any(w=>w.Status==(int)Status.Active && w.SeoUrl.ToLower() ==entity.SeoUrl.ToLower()))
                {
                    entity.SeoUrl += "-new";
                }
                // Only staged here; nothing reaches the database until the SaveChangesAsync below,
                // so a failed upload leaves no entry behind.
                await _context.AboutUs.AddAsync(entity);
                await AddAboutusImage(entity, model.BannerImage);

                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Inserted, "About Us");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Copies the editable fields onto the stored entry, found by Id whatever its status, then
        /// checks the SEO address and replaces the banner when a new file is sent.
        /// </summary>
        public async Task<ResponseStatus> UpdateAsync(FenteVex_Model.Models.AboutUsModel model)
        {
            var result = new ResponseStatus();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, false);
                var about = await _context.AboutUs.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (about == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                // A null list leaves the stored pages unchanged, while an empty list stores an
                // empty string.
                if (model.ShowOnPage != null)
                {
                    string commaseperated = string.Join(",", model.ShowOnPage);
                    about.ShowOnPage = commaseperated;
                }
                about.DisplayOrder = model.DisplayOrder;
                about.Title = model.Title;
                about.Name = model.Name;
                about.Designation = model.Designation;
                about.Description = model.Description;
                about.Phone = model.Phone;
                about.Address = model.Address;
                // Status comes from the model, so an update can set an entry back to active or
                // inactive.
                about.Status = model.Status;
                // UpdatedBy and UpdatedOn must be set before AddAboutusImage, which copies them
                // onto the banners it retires.
                about.UpdatedBy = _currentUserService.UserId;
                about.UpdatedOn = DateTime.UtcNow;
                about.SeoUrl = model.SeoURL;
                about.MetaTitle = model.MetaTitle;
                about.MetaDescription = model.MetaDescription;
                about.MemberId = model.MemberId;
                about.PageFooter = model.PageFooter;
                about.PopupContent = model.PopupContent;
                about.OgTitle = model.OgTitle;
                about.OgDescription = model.OgDescription;
                about.TwitterTitle = model.TwitterTitle;
                about.TwitterDescription = model.TwitterDescription;


                // Unlike create, a clash here fails the update instead of renaming the address;
                // the entry itself is left out of the check, and the changes already copied onto
                // it are not saved because the exception skips SaveChangesAsync.
                if(_context.AboutUs.Any(w => w.Status == (int)Status.Active && w.Id!= model.Id.ToString() && w.SeoUrl.ToLower() == model.SeoURL.ToLower()))
                {
                    throw new Exception("Same SEO Url is exist, please change SEO Url");  
                }

                // Passing true retires the current active banners, but only when a new file is
                // sent.
                await AddAboutusImage(about, model.BannerImage, true);

                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Updated, "About Us");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Soft-deletes an entry: the entry and its active banners are marked Deleted and stamped
        /// with the current user and time, then saved together, while the rows themselves stay in
        /// place.
        /// </summary>
        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var result = new ResponseStatus();
            try
            {
                var entity = await _context.AboutUs.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }

                var banners = await _context.ImageManagement.Where(w => w.Status == (int)Status.Active && w.ReferenceId == entity.Id && w.ItemType == (int)ImageType.Aboutus).ToListAsync();
                foreach (var img in banners)
                {
                    img.Status = (int)Status.Deleted;
                    img.UpdatedBy = _currentUserService.UserId;
                    img.UpdatedOn = DateTime.UtcNow;
                }

                entity.Status = (int)Status.Deleted;
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "About Us"); ;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Stages banner changes for an entry without saving; the caller must call SaveChangesAsync
        /// for any of them to persist.
        /// </summary>
        private async Task AddAboutusImage(AboutUs aboutUs, IFormFile file, bool isUpdate = false)
        {
            if (isUpdate)
            {
                // The file != null test is part of the filter, so with no new file the query
                // returns nothing and the existing banner stays active.
                var UnActiveImg = await _context.ImageManagement.Where(w => w.Status == (int)Status.Active && w.ReferenceId == aboutUs.Id && w.ItemType == (int)ImageType.Aboutus && file!=null).ToListAsync();
                foreach (var un in UnActiveImg)
                {
                    un.Status = (int)Status.Deleted;
                    un.UpdatedBy = aboutUs.UpdatedBy;
                    un.UpdatedOn = aboutUs.UpdatedOn;
                }
            }
            if (file != null)
            {
                // The upload runs right away, before the caller saves; its returned FileName and
                // Path become the image row's Name and Url.
                var bannerUploaded = await _fileUploader.UploadAsync(file, "AboutUs");
                var img = new ImageManagement()
                {
                    CreatedBy = _currentUserService.UserId,
                    CreatedOn = DateTime.UtcNow,
                    FileType = "webp",
                    Id = Guid.NewGuid().ToString(),
                    ItemType = (int)ImageType.Aboutus,
                    Name = bannerUploaded.Data.FileName,
                    ReferenceId = aboutUs.Id,
                    Status = (int)Status.Active,
                    UpdatedBy = _currentUserService.UserId,
                    UpdatedOn = DateTime.UtcNow,
                    Url = bannerUploaded.Data.Path,
                };
                _context.Add(img);
            }
        }

        /// <summary>
        /// Public list of active entries ordered by DisplayOrder, each with the URL of its first
        /// active banner.
        /// </summary>
        public async Task<ResponseDataList<AboutUsApiModel>> GetListAsync(short? pageType)
        {
            var response = new ResponseDataList<AboutUsApiModel>();
            try
            {
                var _data = _context.AboutUs.Where(w => w.Status == (int)Status.Active);
                if (pageType.HasValue)
                {
                    // Matches the page type as a substring of the stored comma-joined text, so
                    // type 3 matches a stored "1,3".
                    _data = _data.Where(w => !String.IsNullOrWhiteSpace(w.ShowOnPage) && w.ShowOnPage.Contains(pageType.Value.ToString()));
                }
                response.Data = await _data.Select(s => new AboutUsApiModel
                {
                    Id = s.Id,
                    Address = s.Address,
                    DispalyOrder = s.DisplayOrder,
                    Content = s.Description,
                    Designation = s.Designation,
                    Name = s.Name,
                    Phone = s.Phone,
                    Title = s.Title,
                    SeoUrl = s.SeoUrl,
                    PopupContent=s.PopupContent
                }).OrderBy(w => w.DispalyOrder).ToListAsync();
                // One image query per listed entry; the stored Url is mapped through GetFileUrl,
                // and entries without a usable Url keep an unset ImageUrl.
                foreach (var item in response.Data)
                {
                    var img = await _context.ImageManagement.Where(w => w.Status == (int)Status.Active && w.ItemType == (int)ImageType.Aboutus && w.ReferenceId == item.Id).FirstOrDefaultAsync();
                    if (!String.IsNullOrWhiteSpace(img?.Url))
                    {
                        item.ImageUrl = _fileUploader.GetFileUrl(img?.Url);
                    }
                }
                // A second query over the same filter; with no paging applied it matches the
                // number of items returned.
                response.Count = await _data.CountAsync();
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Blog GetList");
            }
            return response;
        }
        /// <summary>
        /// Public detail lookup: finds the active entry whose SEO address matches regardless of
        /// case, adds its slides and banner, and lists up to eight other entries flagged for the
        /// Other page.
        /// </summary>
        public async Task<ResponseData<AboutsUsDetailApiModel>> GetAsync(string seoUrl)
        {
            var response = new ResponseData<AboutsUsDetailApiModel>();
            try
            {
                var data = _context.AboutUs.Where(w => w.Status == (int)Status.Active);
                // Data is created before any lookup, so even a failed response carries this
                // object, with whatever was filled in before the exception.
                response.Data = new AboutsUsDetailApiModel();

                response.Data.Details = await data.Where(w => w.SeoUrl.ToLower() == seoUrl.ToLower()).Select(s => new AboutUsApiModel
                {
                    Address = s.Address,
                    Content = s.Description,
                    Designation = s.Designation,
                    DispalyOrder = s.DisplayOrder,
                    Id = s.Id,
                    Name = s.Name,
                    Phone = s.Phone,
                    Title = s.Title,
                    MemberId = s.MemberId,
                    SeoUrl = seoUrl,
                    PageFooter=s.PageFooter,
                    MetaDescription=s.MetaDescription,
                    MetaTitle=s.MetaTitle,
                    OgTitle=s.OgTitle,
                    OgDescription=s.OgDescription,
                    TwitterTitle=s.TwitterTitle,
                    TwitterDescription=s.TwitterDescription

                }).FirstOrDefaultAsync();

                if (response.Data.Details != null)
                {
                    // Slides are the active items of active slider masters whose ReferencePageKey
                    // equals this entry's Id.
                    response.Data.Details.SlidesItems = await _context.SliderItems
                        .Where(w => w.SliderMaster.ReferencePageKey == response.Data.Details.Id
                        && w.Status == (int)Status.Active
                        && w.SliderMaster.Status == (int)Status.Active)
                        .Select(s => new SliderItemsApiModel
                        {
                            Id = s.Id,
                            Content = s.Content,
                            DisaplyOrder = s.DisplayOrder
                        }).ToListAsync();

                    foreach (var item in response.Data.Details.SlidesItems)
                    {
                        // Each slide gets the first active SliderItem image that references it,
                        // one query per slide.
                        var sliderImage = await _context.ImageManagement.Where(w => w.Status == (int)Status.Active && w.ItemType == (int)ImageType.SliderItem && w.ReferenceId == item.Id).FirstOrDefaultAsync();
                        if (!String.IsNullOrWhiteSpace(sliderImage?.Url))
                        {
                            item.SliderImageUrl = _fileUploader.GetFileUrl(sliderImage?.Url);
                        }
                    }
                }
                // Runs before the not-found check, so when the address matches nothing the failed
                // response still holds this list; the requested address itself is excluded, and
                // Take(8) limits it after ordering.
                response.Data.OtherAboutUs = await data.Where(w => w.Status == (int)Status.Active && w.ShowOnPage.Contains(((short)AboutshowOnPage.Other).ToString()))
                   .Where(w => w.SeoUrl.ToLower() != seoUrl.ToLower())
                   .OrderBy(w => w.DisplayOrder)
                   .Select(s => new AboutUsApiModel
                   {
                       Address = s.Address,
                       Content = s.Description,
                       Designation = s.Designation,
                       DispalyOrder = s.DisplayOrder,
                       Id = s.Id,
                       Name = s.Name,
                       Phone = s.Phone,
                       Title = s.Title,
                       MemberId=s.MemberId,
                       SeoUrl=s.SeoUrl,
                       PopupContent = s.PopupContent
                   }).Take(8).ToListAsync();

                // Thrown here and caught below, so the caller gets Status false with "No data
                // found!!".
                if (response.Data.Details == null)
                {
                    throw new Exception("No data found!!");
                }
                // Banner for the detail entry: the first active Aboutus image referencing it,
                // mapped through GetFileUrl only when its Url has text.
                var img = await _context.ImageManagement.Where(w => w.Status == (int)Status.Active && w.ItemType == (int)ImageType.Aboutus && w.ReferenceId == response.Data.Details.Id).FirstOrDefaultAsync();
                if (!String.IsNullOrWhiteSpace(img?.Url))
                {
                    response.Data.Details.ImageUrl = _fileUploader.GetFileUrl(img?.Url);
                }

                // Each of the other entries gets its banner URL the same way, with one query per
                // entry.
                foreach (var item in response.Data.OtherAboutUs)
                {
                    var item_img = await _context.ImageManagement.Where(w => w.Status == (int)Status.Active && w.ItemType == (int)ImageType.Aboutus && w.ReferenceId == item.Id).FirstOrDefaultAsync();
                    if (!String.IsNullOrWhiteSpace(item_img?.Url))
                    {
                        item.ImageUrl = _fileUploader.GetFileUrl(item_img?.Url);
                    }
                }
                response.Status = true;
                response.Message = Messages.Success;


            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error in Abouts Us Detail Api");
            }
            return response;
        }
    }
}
