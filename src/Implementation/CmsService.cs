/*
 * Manages CMS pages and their banner and review images through an Entity Framework context, and
 * serves them to an admin grid, to dropdowns and to a public API for menus, page content, search
 * and the sitemap. Writes follow a fixed path: the model is mapped onto a tracked `Cmsmanagement`
 * entity, `AddCmsImage` uploads any new files and stages their `ImageManagement` rows, and then
 * one `SaveChangesAsync` commits page and image rows together. Pages and images are never removed;
 * delete and image replacement only set `Status` to `Status.Delete`, and every read filters on
 * status. Images find their page only through `ReferenceId` matching the page's string `Id` plus
 * an `ItemType` of `CMS` (banner) or `CmsReview`. Every public method catches all exceptions and
 * returns them as `Status = false` with the exception text as `Message`, so callers must check
 * `Status` rather than catch.
 */
namespace CybeVel.Implementation
{
    #region using section

    using Contract;
    using FenteVex_Data.Entity;
    using FenteVex_Model.API;
    using FenteVex_Model.Models.CMS;
    using CybeVel.Helper;
    using FileUploader;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Utility;
    using Status = Utility.Status;
    #endregion

    public class CmsService : ICmsService
    {
        /// <summary>
        /// Shared by every method; within a write method, nothing reaches the database until the
        /// single `SaveChangesAsync` at its end.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<CmsService> _logger;
        /// <summary>
        /// Supplies the `UserId` written into the created and updated audit fields of pages and
        /// images.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;
        /// <summary>
        /// Stores uploaded banner and review files and turns a stored path into a public URL in
        /// `GetCmsDataList`.
        /// </summary>
        private readonly IFileUploader _fileUploader;

        public CmsService(
                                ICurrentUserService currentUserService,
            FertiltyContext context,
            IFileUploader fileUploader,
            ILogger<CmsService> logger)
        {
            _context = context;
            _fileUploader = fileUploader;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        /// <summary>
        /// Fills a server-side data table: it drops deleted pages, applies the optional search box,
        /// sorts by the column that `dtParam` requests and returns one page along with the draw
        /// counter.
        /// </summary>
        public async Task<ResponseData<DataTableList<CmsListModel>>> GetListAsync(DTParameters dtParam)
        {
            var response = new ResponseData<DataTableList<CmsListModel>>();

            try
            {
                // Search filter
                var query = _context.Cmsmanagement.Where(x => x.Status != (short)Status.Delete);

                // The trimmed, lowercased search text is written back into the caller's `dtParam`,
                // so the caller sees the changed value after this call. It is matched as a
                // substring of either the SEO URL or the title.
                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    query = query.Where(x => x.SeoUrl.Contains(dtParam.Search.Value) || x.Title.Contains(dtParam.Search.Value));
                }

                // `ToList` loads every matching row before projecting, so the projection (which
                // includes `GetDisplayName` on the page type enum) and the sort both run in memory
                // over all rows that survive the filter, not in SQL.
                var orderByQuery = query.ToList()
                    .Select(x => new CmsListModel
                    {
                        Id = x.Id,
                        SeoURL = x.SeoUrl,
                        PageType = (CmsPageType)x.PageType,
                        UpdatedOn = x.UpdatedOn,
                        Status = (Status)x.Status,
                        PageTitle = x.Title,
                        Page = ((CmsPageType)x.PageType).GetDisplayName(),
                    }).AsQueryable()
              .EntitySortByDatatableParam(dtParam, FieldSortingUtility.CmsUsFieldSort);

                // Counts the sorted list before paging, so `recordsTotal` is the number of
                // non-deleted pages that pass the search, not the size of the whole table.
                var recordsTotal = orderByQuery.Count();
                PagedResult<CmsListModel> data = new PagedResult<CmsListModel>();
                // Both branches give `PageIndex + 1`: a zero-based index 0 becomes page 1, and an
                // index of 2 becomes page 3, each holding `dtParam.Length` rows.
                data = orderByQuery.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);
                response.Data = new DataTableList<CmsListModel>()
                {
                    draw = dtParam.Draw,
                    recordsFiltered = data.RowCount,
                    recordsTotal = recordsTotal,
                    data = data.Results.AsEnumerable()
                };
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Cms GetList");
            }
            return response;
        }

        /// <summary>
        /// Builds one dropdown list: active CMS pages titled as stored, followed by active About Us
        /// entries prefixed "AboutUs - ". Both use the record's string `Id` as the value, so the
        /// value alone does not tell which table an item came from.
        /// </summary>
        public async Task<ResponseData<List<SelectListItem>>> GetListAsync()
        {
            var response = new ResponseData<List<SelectListItem>>();

            try
            {
                response.Data = await _context.Cmsmanagement.Where(w => w.Status == (short)Status.Active)
                    .Select(s => new SelectListItem()
                    {
                        Text = s.Title,
                        Value = s.Id
                    }).ToListAsync();
                // About Us items are appended after all CMS items. For example, an entry named
                // "Team" appears as "AboutUs - Team".
                response.Data.AddRange(await _context.AboutUs.Where(w => w.Status == (short)Status.Active)
                     .Select(s => new SelectListItem()
                     {
                         Text = (string.Format("AboutUs - {0}", s.Name)),
                         Value = s.Id
                     }).ToListAsync());
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Returns the same active-page title and id pairs as the first half of the parameterless
        /// `GetListAsync`, but without the About Us entries.
        /// </summary>
        public async Task<ResponseData<List<SelectListItem>>> GetParentPagesListAsync()
        {
            var result = new ResponseData<List<SelectListItem>>();

            try
            {
                result.Data = await _context.Cmsmanagement.Where(w => w.Status == (short)Status.Active)
                    .Select(s => new SelectListItem()
                    {
                        Text = s.Title,
                        Value = s.Id
                    }).ToListAsync();
                result.Status = true;
                result.Message = Messages.Success;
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
        /// Creates a page and any uploaded images in one save. The declared return type is
        /// `ResponseStatus`, but the object built and returned is a `ResponseData&lt;CmsModel&gt;`
        /// whose `Data` is never set.
        /// </summary>
        public async Task<ResponseStatus> SaveAsync(CmsModel model)
        {
            var response = new ResponseData<CmsModel>();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, true);
                // The id is assigned before `ConvertToDb` so the entity carries it, and
                // `AddCmsImage` can then use it as the `ReferenceId` of the new image rows before
                // anything is saved.
                model.Id = Guid.NewGuid();

                var entity = model.ConvertToDb();
                if (model.SectionDisplayOrder != null)
                {
                    // Section names are stored as one comma-joined string, and `GetAsync` splits
                    // them back on commas. For example, ["Banner","Review"] is stored as
                    // "Banner,Review", and a name that itself contains a comma comes back as two
                    // items. A null list leaves the value that `ConvertToDb` produced.
                    var sectionDisplayOrder = string.Join(",", model.SectionDisplayOrder);
                    entity.SectionDisplayOrder = sectionDisplayOrder;
                }
                // Active pages are checked for a clash with the new SEO URL, ignoring case. On a
                // clash "-new" is appended until the URL is free. For example, "ivf" becomes
                // "ivf-new".
                while (_context.Cmsmanagement.Any(w => w.Status == (short)Status.Active && w.SeoUrl.ToLower() == entity.SeoUrl.ToLower()))
                {
                    // The suffix keeps stacking while clashes remain, and each pass runs another
                    // query. For example, if both "ivf" and "ivf-new" are active, the result is
                    // "ivf-new-new". Only active pages count, so a deleted or inactive page's URL
                    // can be reused as is.
                    entity.SeoUrl = (string.Concat(entity.SeoUrl, "-new"));
                }
                // The page is only tracked here. Image uploads then happen, and the page and image
                // rows are inserted by the one `SaveChangesAsync` that follows.
                await _context.Cmsmanagement.AddAsync(entity);
                await AddCmsImage(entity, model.BannerImage, model.ReviewImage);
                
                await _context.SaveChangesAsync();
                response.Status = true;
                response.Message = string.Format(Messages.Inserted, "Cms");
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Loads one page for editing, together with the raw stored URLs of its first active banner
        /// and review images. These URLs are not passed through `GetFileUrl` as they are in
        /// `GetCmsDataList`.
        /// </summary>
        public async Task<ResponseData<CmsModel>> GetAsync(Guid id)
        {
            var result = new ResponseData<CmsModel>();
            try
            {
                // The image queries run before the null check, so a missing id still costs two
                // image lookups before the `NoRecordFound` exception is thrown and turned into a
                // failed response.
                var entity = await _context.Cmsmanagement.FirstOrDefaultAsync(w => w.Id == id.ToString());
                var imageEntity = await _context.ImageManagement.Where(i => i.Status == (short)Status.Active && i.ItemType == (short)ImageItemType.CMS && i.ReferenceId == id.ToString()).FirstOrDefaultAsync();
                var reviewImageEntity = await _context.ImageManagement.Where(i => i.Status == (short)Status.Active && i.ItemType == (short)ImageItemType.CmsReview && i.ReferenceId == id.ToString()).FirstOrDefaultAsync();

                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }

                result.Data = entity.ConvertToModel();
                if(entity.SectionDisplayOrder != null)
                {
                    // Reverses the comma join done by `SaveAsync` and `UpdateAsync`. A null stored
                    // value leaves whatever `ConvertToModel` set.
                    result.Data.SectionDisplayOrder = entity.SectionDisplayOrder.Split(',').ToList();
                }
                result.Data.BannerImageUrl = imageEntity?.Url;
                result.Data.ReviewImageUrl = reviewImageEntity?.Url;
                result.Status = true;
                result.Message = Messages.Success;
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
        /// Copies the editable fields onto the tracked entity, rejects an SEO URL that another
        /// active page already uses, replaces only the images that arrive with new files, and
        /// commits everything with one save.
        /// </summary>
        public async Task<ResponseStatus> UpdateAsync(CmsModel model)
        {
            var result = new ResponseStatus();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, false);
                var data = await _context.Cmsmanagement.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (data == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                data.BannerContent = model.BannerContent;
                data.Title = model.Title;
                data.MenuTitle = model.MenuTitle;
                data.MenuContent = model.MenuContent;
                data.BannerFooterTitle = model.BannerFooterTitle;
                data.HowItWorksContent = model.HowItWorksContent;
                data.PageContent = model.PageContent;
                data.PageFooter = model.PageFooter;
                data.PageType = model.PageType;
                data.ReviewContent = model.ReviewContent;
                data.ReviewTitle = model.ReviewTitle;
                data.SeoUrl = model.SeoUrl;
                // The page's own id is excluded, so keeping its current URL passes this check.
                // Unlike `SaveAsync`, a clash here is rejected with an error rather than renamed,
                // and the comparison ignores case, so "IVF" clashes with "ivf".
                if (_context.Cmsmanagement.Any(w => w.Status == (short)Status.Active && w.Id != model.Id.ToString() && w.SeoUrl.ToLower() == model.SeoUrl.ToLower()))
                {
                    throw new Exception("Same SEO Url is exist, please change SEO Url");
                }

                // A null list keeps the stored section order, while an empty list joins to an
                // empty string and so clears it.
                if (model.SectionDisplayOrder != null)
                {
                    var sectionDisplayOrder = string.Join(",", model.SectionDisplayOrder);
                    data.SectionDisplayOrder = sectionDisplayOrder;
                }
                data.DisplayOrder = model.DisplayOrder;
                data.Status = model.Status;
                // These audit values must be set before `AddCmsImage` runs, because in update mode
                // it copies `UpdatedBy` and `UpdatedOn` from this entity onto the images it
                // retires.
                data.UpdatedBy = _currentUserService.UserId;
                data.UpdatedOn = DateTime.UtcNow;

                data.ShowInMobile = model.ShowInMobile;
                data.MetaTitle = model.MetaTitle;
                data.MetaDescription = model.MetaDescription;
                data.ShowInDesktop = model.ShowInDesktop;
                data.ShowOnHome = model.ShowOnHome;
                data.ParentPages = model.ParentPages;

                data.OgTitle = model.OgTitle;
                data.OgDescription = model.OgDescription;
                data.TwitterTitle = model.TwitterTitle;
                data.TwitterDescription = model.TwitterDescription;

                // Passing `isUpdate: true` makes the helper retire the old active image of each
                // kind for which a new file was sent. A kind with no new file keeps its current
                // image.
                await AddCmsImage(data, model.BannerImage, model.ReviewImage, isUpdate: true);

                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Updated, "Cms");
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
        /// Performs a soft delete: the page and all of its active banner and review images get
        /// `Status.Delete` and fresh audit fields, and one save commits them. No rows are removed,
        /// and every active-status filter in this class then skips them.
        /// </summary>
        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var result = new ResponseStatus();
            try
            {
                var entity = await _context.Cmsmanagement.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                foreach (var item in await _context.ImageManagement.Where(w => w.Status == (short)Status.Active && w.ReferenceId == entity.Id && (w.ItemType == (short)ImageItemType.CmsReview || w.ItemType == (short)ImageItemType.CMS)).ToListAsync())
                {
                    item.Status = (short)Status.Delete;
                    item.UpdatedBy = _currentUserService.UserId;
                    item.UpdatedOn = DateTime.UtcNow;
                }
                entity.Status = (short)Status.Delete;
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "CMS");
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
        /// Stages image rows for a page without saving them; the caller's `SaveChangesAsync`
        /// commits them. The files themselves are uploaded at once, before that save.
        /// </summary>
        private async Task AddCmsImage(Cmsmanagement cmsmanagement, IFormFile file, IFormFile reviewFile, bool isUpdate = false)
        {
            if (isUpdate)
            {
                // The null checks on `file` and `reviewFile` are evaluated as part of the query,
                // so only images of a kind being replaced are selected. For example, if only
                // `reviewFile` is given, only `CmsReview` rows are retired and the `CMS` banner
                // stays active.
                foreach (var item in await _context.ImageManagement.Where(w => w.Status == (short)Status.Active && w.ReferenceId == cmsmanagement.Id && ((w.ItemType == (short)ImageItemType.CMS && file != null) || (w.ItemType == (short)ImageItemType.CmsReview && reviewFile != null))).ToListAsync())
                {
                    item.Status = (short)Status.Delete;
                    item.UpdatedBy = cmsmanagement.UpdatedBy;
                    item.UpdatedOn = cmsmanagement.UpdatedOn;
                }
            }

            if (file != null)
            {
                // Both files go to the "CMS" upload folder. The stored name and URL come from the
                // uploader's response, and `FileType` is recorded as "webp" whatever file was
                // sent.
                Response res = await _fileUploader.UploadAsync(file, "CMS");

                ImageManagement images = new ImageManagement()
                {
                    CreatedBy = _currentUserService.UserId,
                    CreatedOn = DateTime.UtcNow,
                    FileType = "webp",
                    Id = Guid.NewGuid().ToString(),
                    ItemType = (short)ImageItemType.CMS,
                    Name = res.Data.FileName,
                    ReferenceId = cmsmanagement.Id,
                    Status = (short)Status.Active,
                    UpdatedBy = _currentUserService.UserId,
                    UpdatedOn = DateTime.UtcNow,
                    Url = res.Data.Path
                };

                // The banner row uses `ItemType.CMS`, the kind that `GetAsync` and
                // `GetCmsDataList` read as the banner and that `DeleteAsync` retires.
                _context.Add(images);
            }

            if (reviewFile != null)
            {
                Response res = await _fileUploader.UploadAsync(reviewFile, "CMS");

                ImageManagement images = new ImageManagement()
                {
                    CreatedBy = _currentUserService.UserId,
                    CreatedOn = DateTime.UtcNow,
                    FileType = "webp",
                    Id = Guid.NewGuid().ToString(),
                    ItemType = (short)ImageItemType.CmsReview,
                    Name = res.Data.FileName,
                    ReferenceId = cmsmanagement.Id,
                    Status = (short)Status.Active,
                    UpdatedBy = _currentUserService.UserId,
                    UpdatedOn = DateTime.UtcNow,
                    Url = res.Data.Path
                };

                // The review row differs from the banner row only in using `ItemType.CmsReview`.
                _context.Add(images);
            }
        }

        /// <summary>
        /// Returns the active pages for the site menu, excluding pages of type `CUSTOM`, sorted by
        /// `DisplayOrder`. The stored short flags become booleans only when they equal 1, so any
        /// other value reads as false.
        /// </summary>
        public async Task<ResponseData<List<CmsMenuListModel>>> GetMenuListAsync()
        {
            var response = new ResponseData<List<CmsMenuListModel>>();

            try
            {
                var query = _context.Cmsmanagement.Where(w => w.PageType != (short)CmsPageType.CUSTOM && w.Status == (short)Status.Active);
                response.Data = await query.Select(s => new CmsMenuListModel()
                {
                    Id = s.Id,
                    Title = s.MenuTitle,
                    SeoUrl = s.SeoUrl,
                    Content = s.MenuContent,
                    PageKey = s.PageKey,
                    ShowOnMobile = s.ShowInMobile == 1,
                    ShowOnDesktop = s.ShowInDesktop == 1,
                    DisplayOrder = s.DisplayOrder,
                    PageType = s.PageType,
                    ShowOnHome = s.ShowOnHome == 1
                }).OrderBy(o => o.DisplayOrder).ToListAsync();

                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Loads the public content of one active page by SEO URL, ignoring case. If no page
        /// matches, `Data` stays null while `Status` is still true, so callers must check `Data` as
        /// well as `Status`.
        /// </summary>
        public async Task<ResponseData<CmsApiModel>> GetCmsDataList(string seoUrl)
        {
            var response = new ResponseData<CmsApiModel>();

            try
            {
                // Because `SaveAsync` and `UpdateAsync` keep active SEO URLs unique regardless of
                // case, at most one active page is expected to match. `FirstOrDefaultAsync` takes
                // the first if more do.
                var query = _context.Cmsmanagement.Where(w => w.SeoUrl.ToLower() == seoUrl.ToLower() && w.Status == (short)Status.Active);

                response.Data = await query.Select(s => new CmsApiModel()
                {
                    Id = s.Id,
                    Title = s.Title,
                    MenuTitle = s.MenuTitle,
                    MenuContent = s.MenuContent,
                    ShowOnMobile = s.ShowInMobile == 1,
                    ShowInDesktop = s.ShowInDesktop == 1,
                    MetaTitle = s.MetaTitle,
                    MetaDescription = s.MetaDescription,
                    BannerContent = s.BannerContent,
                    BannerFooterTitle = s.BannerFooterTitle,
                    CheckPointsTabs = s.CheckPointsTabs,
                    HowItWorksContent = s.HowItWorksContent,
                    PageContent = s.PageContent,
                    PageKey = s.PageKey,
                    PageFooter = s.PageFooter,
                    ReviewContent = s.ReviewContent,
                    DisplayOrder = s.DisplayOrder,
                    SectionDisplayOrder = s.SectionDisplayOrder,
                    SeoUrl = s.SeoUrl,
                    PageType = s.PageType,
                    ReviewTitle = s.ReviewTitle,
                    OgTitle = s.OgTitle,
                    OgDescription = s.OgDescription,
                    TwitterTitle = s.TwitterTitle,
                    TwitterDescription = s.TwitterDescription
                }).FirstOrDefaultAsync();

                // Image URLs are filled only once a page has been found, and `GetFileUrl` is
                // applied only when the stored URL is not blank. Otherwise `BannerUrl` or
                // `ReviewUrl` stays unset.
                if (response.Data != null)
                {
                    var imageData = await _context.ImageManagement.Where(w => w.Status == (short)Status.Active && w.ItemType == (short)ImageItemType.CMS && w.ReferenceId == response.Data.Id).FirstOrDefaultAsync();
                    if (!string.IsNullOrWhiteSpace(imageData?.Url))
                    {
                        response.Data.BannerUrl = _fileUploader.GetFileUrl(imageData?.Url);
                    }

                    var reviewImageData = await _context.ImageManagement.Where(i => i.Status == (short)Status.Active && i.ItemType == (short)ImageItemType.CmsReview && i.ReferenceId == response.Data.Id).FirstOrDefaultAsync();
                    if (!string.IsNullOrWhiteSpace(reviewImageData?.Url))
                    {
                        response.Data.ReviewUrl = _fileUploader.GetFileUrl(reviewImageData?.Url);
                    }
                }

                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Searches active CMS pages, About Us entries and blogs by meta title or meta description.
        /// It merges the hits, sorts them by title and returns one page of results along with the
        /// total hit count.
        /// </summary>
        public async Task<ResponseDataList<SearchListApiModel>> GetSearchAsync(SearchFilterModel filter)
        {
            var response = new ResponseDataList<SearchListApiModel>();
            try
            {
                // A blank keyword returns a failed `NoRecordFound` response without querying,
                // rather than listing everything.
                if (string.IsNullOrWhiteSpace(filter.SearchKeyword))
                {
                    response.Message = Messages.NoRecordFound;
                    response.Status = false;
                    return response;
                }
                var searchData1 = new List<SearchListApiModel>();
                var cmsQuery = _context.Cmsmanagement.Where(w => w.Status == (short)Status.Active);
                // The keyword is matched only against meta fields, not page content. `PageType` in
                // each result records which source the hit came from, using `SearchType` values.
                var cmsData = await cmsQuery.Where(w => w.MetaTitle.Contains(filter.SearchKeyword) || w.MetaDescription.Contains(filter.SearchKeyword))
                    .Select(s => new SearchListApiModel()
                    {
                        Id = s.Id,
                        Title = s.Title,
                        Url = s.SeoUrl,
                        PageType = (short)SearchType.CMS,
                        Content = s.MetaDescription
                    }).ToListAsync();

                var aboutUsQuery = _context.AboutUs.Where(w => w.Status == (short)Status.Active);
                var aboutUsData = await aboutUsQuery.Where(w => w.MetaTitle.Contains(filter.SearchKeyword) || w.MetaDescription.Contains(filter.SearchKeyword))
                        .Select(s => new SearchListApiModel()
                        {
                            Id = s.Id,
                            Title = s.Name,
                            Url = s.SeoUrl,
                            PageType = (short)SearchType.AboutUs,
                            Content = s.MetaDescription
                        }).ToListAsync();

                var blogQuery = _context.Blogs.Where(w => w.Status == (short)Status.Active);
                var blogData = await blogQuery.Where(w => w.MetaTitle.Contains(filter.SearchKeyword) || w.MetaDescription.Contains(filter.SearchKeyword))
                        .Select(s => new SearchListApiModel()
                        {
                            Id = s.Id,
                            Title = s.Title,
                            Url = s.SeoUrl,
                            PageType = (short)SearchType.Blog,
                            Content = s.MetaDescription
                        }).ToListAsync();

                searchData1.AddRange(cmsData);
                searchData1.AddRange(aboutUsData);
                searchData1.AddRange(blogData);

                // The count is taken over all merged hits before paging, so it gives the total
                // number of matches across the three sources.
                response.SearchCount = searchData1.Count();

                // Paging is 1-based and runs in memory. For example, `PageNumber` 2 with
                // `PageSize` 10 skips the first 10 titles and returns the next 10. A `PageNumber`
                // of 0 gives a negative skip, which LINQ treats as 0, so it returns the first
                // page. The sequence is deferred and is only evaluated when it is enumerated.
                response.Data = searchData1.OrderBy(w => w.Title).Skip((filter.PageNumber - 1) * filter.PageSize).Take(filter.PageSize);
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Lists every active CMS page, About Us entry and blog for the sitemap, in that order.
        /// About Us entries and blogs are each sorted by `DisplayOrder`, while CMS pages are left
        /// unsorted.
        /// </summary>
        public async Task<ResponseData<List<SitemapApiModel>>> GetSitemapAsync()
        {
            var response = new ResponseData<List<SitemapApiModel>>();

            try
            {
                var pageList = new List<SitemapApiModel>();
                // Only CMS pages carry a `ParentId` (copied from `ParentPages`), and their
                // `PageType` is the page's own stored type. The other two lists use `SearchType`
                // codes instead.
                var cmsList = await _context.Cmsmanagement.Where(w => w.Status == (short)Status.Active).Select(s => new SitemapApiModel()
                {
                    Id = s.Id,
                    Title = s.Title,
                    SeoURL = s.SeoUrl,
                    PageType = s.PageType,
                    ParentId = s.ParentPages
                }).ToListAsync();

                var aboutUsList = await _context.AboutUs.Where(w => w.Status == (short)Status.Active)
                    .OrderBy(o => o.DisplayOrder).Select(s => new SitemapApiModel()
                    {
                        Id = s.Id,
                        Title = s.Name,
                        SeoURL = s.SeoUrl,
                        PageType = (short)SearchType.AboutUs,
                    }).ToListAsync();

                var blogList = await _context.Blogs.Where(w => w.Status == (short)Status.Active)
                   .OrderBy(o => o.DisplayOrder).Select(s => new SitemapApiModel()
                   {
                       Id = s.Id,
                       Title = s.Title,
                       SeoURL = s.SeoUrl,
                       PageType = (short)SearchType.Blog,
                   }).ToListAsync();

                pageList.AddRange(cmsList);
                pageList.AddRange(aboutUsList);
                pageList.AddRange(blogList);

                response.Data = pageList;
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
            }
            return response;
        }
    }
}
