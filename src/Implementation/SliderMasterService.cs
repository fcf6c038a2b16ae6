/*
 * Runs the slider master admin features: a searchable, paged list, plus create, read, update and
 * soft delete of a slider together with its ordered slides and their images. It also builds the
 * public slider feed for a page. Create and update send slides through SaveSliderItemsAsync, which
 * uses AddSliderItemWithImageAsync for new slides. These helpers only stage changes on the shared
 * EF context, and the calling method commits everything with one SaveChangesAsync. Rows are never
 * physically removed; they move between active and deleted status. Every public method catches
 * exceptions and reports the message in the response instead of throwing.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.SliderMaster;
using CybeVel.Contract;
using CybeVel.Helper;
using FileUploader;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    /// <summary>
    /// Stores record ids as strings, so every Guid argument is converted with ToString before it is
    /// compared with a key column.
    /// </summary>
    public class SliderMasterService : ISliderMasterService
    {
        private readonly FertiltyContext _context;
        private readonly ILogger<SliderMasterService> _logger;
        private readonly ICurrentUserService _currentUserService;
        private readonly IFileUploader _fileUploader;

        /// <summary>
        /// Receives the context, the current-user source, the uploader and the logger through
        /// injection. The context tracks all staged changes until a public method saves them.
        /// </summary>
        public SliderMasterService(ICurrentUserService currentUserService,
            FertiltyContext context,
             IFileUploader fileUploader,
            ILogger<SliderMasterService> logger)
        {
            _context = context;
            _fileUploader = fileUploader;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        /// <summary>
        /// Returns one DataTables page of non-deleted sliders, each labelled with the title of the
        /// page it belongs to. Any failure comes back as Status false with the exception message,
        /// and Data is left unset.
        /// </summary>
        public async Task<ResponseData<DataTableList<SliderListModel>>> GetListAsync(DTParameters dtParam)
        {
            var response = new ResponseData<DataTableList<SliderListModel>>();

            try
            {
                // The sliders are loaded into memory with ToList, so the joins, search, sort and
                // paging below all run in memory. The joins are left outer joins. An AboutUs match
                // decides the label even when its Name is blank, which gives an empty string; a
                // Cmsmanagement title is used only when no AboutUs row matches. If a key matches
                // several rows, the slider appears once per match.
                var query = (from data in _context.SliderMaster.Where(x => x.Status != (short)Status.Deleted).ToList()
                            join cmsname in _context.Cmsmanagement.Where(w => w.Status == (short)Status.Active) on data.ReferencePageKey equals cmsname.Id into cmsg

                            from cms in cmsg.DefaultIfEmpty()

                            join about in _context.AboutUs.Where(w => w.Status == (short)Status.Active) on data.ReferencePageKey equals about.Id into aboutg

                            from about in aboutg.DefaultIfEmpty()
                            select new SliderListModel
                            {
                                Id = data.Id,
                                ContentDisplay = (SliderDisplayType)data.DisplayType,
                                UpdatedOn = data.UpdatedOn,
                                Status = (Status)data.Status,
                                ReferencePageKey = about != null ? !string.IsNullOrWhiteSpace(about.Name) ? about.Name : string.Empty : cms != null ? !string.IsNullOrWhiteSpace(cms.Title) ? cms.Title : string.Empty : string.Empty
                            }).AsQueryable();
                // The trimmed, lowercased search text is written back into dtParam. Here
                // ReferencePageKey is never null, because every branch above yields at least an
                // empty string, so ToLower cannot throw.
                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    query = query.Where(x =>
                        x.ReferencePageKey.ToLower().Contains(dtParam.Search.Value)
                    );

                }

                // Sorting
                query = query.EntitySortByDatatableParam(dtParam, FieldSortingUtility.SliderMasterUsFieldSort);
                // The count is taken after the search filter and before paging, so it is the size
                // of the filtered set.
                var resultCount = query.Count();

                // Paging
                PagedResult<SliderListModel> result = new PagedResult<SliderListModel>();
                // Index 0 maps to page 1 and any other index n maps to page n+1. For example, a
                // PageIndex of 2 requests page 3 with dtParam.Length rows.
                result = query.GetPaged
                    (dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);
                response.Data = new DataTableList<SliderListModel>
                {
                    draw = dtParam.Draw,
                    recordsFiltered = result.RowCount,
                    recordsTotal = resultCount,
                    data = result.Results.AsEnumerable(),
                };
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Slider GetList");
            }
            return response;
        }


        /// <summary>
        /// Creates a slider with a new Guid and stages its slides. SetBasicValues is called with
        /// true, which marks the values as a create. Nothing reaches the database until the single
        /// SaveChangesAsync call, so the master, slides and images are saved together or not at
        /// all.
        /// </summary>
        public async Task<ResponseStatus> SaveAsync(SliderMasterModel model)
        {
            // The returned object is a ResponseData, but callers receive it through the
            // ResponseStatus return type, so Data is never filled.
            var result = new ResponseData<SliderMasterModel>();

            try
            {
                model.SetBasicValues(_currentUserService.UserId, true);
                model.Id = Guid.NewGuid();

                var entity = ConverterHelper.ConvertToDb(model);

                await _context.SliderMaster.AddAsync(entity);
                // The entity is added before its slides are staged, because each slide copies
                // entity.Id as its SliderMasterId.
                await SaveSliderItemsAsync(entity, model.SliderItems);

                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Inserted, "Slider master");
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
        /// Loads one slider and its active slides, ordered by DisplayOrder, each with the URL of
        /// its first active slider-item image or null if it has none. A missing slider throws
        /// NoRecordFound, and the catch reports that message with Status false.
        /// </summary>
        public async Task<ResponseData<SliderMasterModel>> GetAsync(Guid id)
        {
            var result = new ResponseData<SliderMasterModel>();

            try
            {
                var dbModel = await _context.SliderMaster.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (dbModel == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }

                result.Data = dbModel.ConvertToModel();
                var sliderItems = await _context.SliderItems.OrderBy(w => w.DisplayOrder).Where(w => w.Status == (short)Status.Active && w.SliderMasterId == id.ToString()).ToListAsync();
                foreach (var item in sliderItems)
                {
                    // Runs one image query for each slide. The stored Url is returned as is,
                    // without the GetFileUrl conversion used by GetSliderListAsync.
                    var imageResult = await _context.ImageManagement.FirstOrDefaultAsync(i => i.Status == (short)Status.Active && i.ItemType == (short)ImageType.SliderItem && i.ReferenceId == item.Id.ToString());
                    result.Data.SliderItems.Add(new SliderListItems
                    {
                        Content = item.Content,
                        Id = Guid.Parse(item.Id),
                        DisplayOrder = item.DisplayOrder,
                        SlideItemsImageUrl = imageResult?.Url

                    });
                }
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
        /// Overwrites Header, DisplayType, SliderType and Status on the stored slider, then
        /// rebuilds its slides. ReferencePageKey is left unchanged by this method.
        /// </summary>
        public async Task<ResponseStatus> UpdateAsync(SliderMasterModel model)
        {
            var result = new ResponseStatus();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, false);
                var dbModel = await _context.SliderMaster.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (dbModel == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                dbModel.Header = model.Header;
                dbModel.DisplayType = model.DisplayType;
                dbModel.SliderType = model.SliderType;
                dbModel.Status = model.Status;
                // UpdatedBy and UpdatedOn must be set before SaveSliderItemsAsync runs, because
                // the slide and image rows copy these values from the entity.
                dbModel.UpdatedBy = _currentUserService.UserId;
                dbModel.UpdatedOn = DateTime.UtcNow;
                await SaveSliderItemsAsync(dbModel, model.SliderItems, true);
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Updated, "Slider master");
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
        /// Soft deletes a slider. All of its slides, whatever their current status, are marked
        /// deleted, and so are the active images of each slide. The whole cascade is committed with
        /// one SaveChangesAsync call.
        /// </summary>
        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var result = new ResponseStatus();
            try
            {

                var entity = await _context.SliderMaster.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                var entiyitem = await _context.SliderItems.Where(w => w.SliderMasterId == id.ToString()).ToListAsync();
                foreach (var sliderEntity in entiyitem)
                {
                    sliderEntity.Status = (short)Status.Deleted;
                    sliderEntity.UpdatedBy = _currentUserService.UserId;
                    sliderEntity.UpdatedOn = DateTime.UtcNow;

                    var imagelisttobeDeleted = await _context.ImageManagement.Where(w => w.ReferenceId == sliderEntity.Id && w.Status == (short)Status.Active && w.ItemType == (short)ImageType.SliderItem).ToListAsync();
                    foreach (var item in imagelisttobeDeleted)
                    {
                        item.Status = (short)Status.Deleted;
                        item.UpdatedBy = _currentUserService.UserId;
                        item.UpdatedOn = DateTime.UtcNow;
                    }
                }
                entity.Status = (short)Status.Deleted;
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "Slider master");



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
        /// Stages slide rows for a master without saving them. On create, every incoming item
        /// becomes a new slide. On update, all active slides and their images are first marked
        /// deleted. Incoming items whose Id matches one of those slides are then switched back to
        /// active, and items with any other Id become new slides. Slides left out of modelList
        /// therefore stay deleted. modelList must not be null, or the foreach throws and the
        /// caller's catch reports the failure.
        /// </summary>
        private async Task SaveSliderItemsAsync(SliderMaster entity,
            List<SliderListItems> modelList,
               bool isUpdate = false)
        {
            if (isUpdate)
            {
                // Only active slides take part, so an incoming Id that matches an already deleted
                // slide falls to the add branch and gets a new slide Id.
                var oldSliders = await _context.SliderItems.Where(i => i.SliderMasterId == entity.Id && i.Status == (short)Status.Active).ToListAsync();
                foreach (var item in oldSliders)
                {
                    item.Status = (short)Status.Deleted;
                    item.UpdatedBy = entity.UpdatedBy;
                    item.UpdatedOn = entity.UpdatedOn;

                    var oldImage = await _context.ImageManagement.Where(w => w.ReferenceId == item.Id && w.Status == (short)Status.Active && w.ItemType == (short)ImageType.SliderItem).ToListAsync();
                    foreach (var itemOldImage in oldImage)
                    {
                        itemOldImage.Status = (short)Status.Deleted;
                        itemOldImage.UpdatedBy = _currentUserService.UserId;
                        itemOldImage.UpdatedOn = entity.UpdatedOn;
                    }
                }
                foreach (SliderListItems model in modelList)
                {
                    // Guid.Parse runs on every stored slide Id, so an Id that is not a GUID throws
                    // and fails the whole update.
                    var oldSlider = oldSliders.FirstOrDefault(w => Guid.Parse(w.Id) == model.Id);
                    if (oldSlider != null)
                    {
                        oldSlider.Status = (short)Status.Active;
                        oldSlider.Content = model.Content;
                        oldSlider.DisplayOrder = model.DisplayOrder;
                        oldSlider.UpdatedBy = entity.UpdatedBy;
                        oldSlider.UpdatedOn = entity.UpdatedOn;

                        // The deletions staged above are not yet saved, so the database still sees
                        // these rows as active and returns them. They are the same tracked
                        // instances, which the loop below marks active again.
                        var oldImages = await _context.ImageManagement.Where(w => w.ReferenceId == oldSlider.Id && w.Status == (short)Status.Active && w.ItemType == (short)ImageType.SliderItem).ToListAsync();
                        // A newly sent image is uploaded once, through the testimonial call for
                        // testimonial sliders, and overwrites the name, type and URL on the slide's
                        // existing image rows; a slide of an Image slider without one gets a new
                        // row. When no file is sent, the rows keep their old values and are simply
                        // reactivated.
                        var responseImage = model.SliderItemsImage == null || (oldImages.Count == 0 && (SliderType)entity.SliderType != SliderType.Image) ? null
                            : entity.DisplayType == (short)SliderDisplayType.Testimonial
                                ? await _fileUploader.UploadTestimonialAsync(model.SliderItemsImage, "CMS")
                                : await _fileUploader.UploadAsync(model.SliderItemsImage, "CMS");
                        // The new image row has no Status of its own. It is added to oldImages so
                        // that the loop below fills in its name, type, URL and active status.
                        if (responseImage != null && oldImages.Count == 0)
                        {
                            oldImages.Add((await _context.ImageManagement.AddAsync(new ImageManagement { Id = Guid.NewGuid().ToString(), ItemType = (short)ImageType.SliderItem, ReferenceId = oldSlider.Id, CreatedBy = _currentUserService.UserId, CreatedOn = entity.UpdatedOn })).Entity);
                        }
                        foreach (var image in oldImages)
                        {
                            if (responseImage != null)
                            {
                                image.Name = responseImage.Data.FileName;
                                image.FileType = responseImage.Data.ContentType;
                                image.Url = responseImage.Data.Path;
                            }
                            image.Status = (short)Status.Active;
                            image.UpdatedBy = _currentUserService.UserId;
                            image.UpdatedOn = entity.UpdatedOn;
                        }

                    }
                    else
                    {
                        await AddSliderItemWithImageAsync(entity, model);
                    }
                }
            }
            else
            {
                foreach (var item in modelList)
                {
                    await AddSliderItemWithImageAsync(entity, item);
                }
            }
        }

        /// <summary>
        /// Builds a new active slide under the given master and stages it on the context. An image
        /// is uploaded only when the slider type is Image and a file was sent; testimonial displays
        /// use the testimonial upload. The caller must save the context, because this method never
        /// calls SaveChangesAsync.
        /// </summary>
        private async Task AddSliderItemWithImageAsync(SliderMaster entity,
           SliderListItems sliderItem)
        {
            SliderItems sliderModel = new SliderItems
            {
                Id = Guid.NewGuid().ToString(),
                SliderMasterId = entity.Id,
                Content = sliderItem.Content,
                DisplayOrder = sliderItem.DisplayOrder,
                Status = (short)Status.Active,
                CreatedBy = _currentUserService.UserId,
                CreatedOn = DateTime.UtcNow,
                UpdatedBy = _currentUserService.UserId,
                UpdatedOn = DateTime.UtcNow
            };

            if (sliderItem.SliderItemsImage != null && (SliderType)entity.SliderType == SliderType.Image)
            {
                var responseImage = entity.DisplayType == (short)SliderDisplayType.Testimonial
                    ? await _fileUploader.UploadTestimonialAsync(sliderItem.SliderItemsImage, "CMS")
                    : await _fileUploader.UploadAsync(sliderItem.SliderItemsImage, "CMS");
                // The image row points at the new slide through ReferenceId. Its FileType is
                // always set to "webp", whatever ContentType the upload returned.
                ImageManagement imageModel = new ImageManagement
                {
                    Id = Guid.NewGuid().ToString(),
                    ItemType = (short)ImageType.SliderItem,
                    Name = responseImage.Data.FileName,
                    ReferenceId = sliderModel.Id,
                    FileType = "webp",
                    Url = responseImage.Data.Path,
                    Status = (short)Status.Active,
                    CreatedBy = _currentUserService.UserId,
                    CreatedOn = DateTime.UtcNow,
                    UpdatedBy = _currentUserService.UserId,
                    UpdatedOn = DateTime.UtcNow,

                };
                // Both rows are only staged here. Adding the image before the slide does not
                // matter, because EF Core orders the inserts when the caller saves.
                await _context.AddAsync(imageModel);
            }

            await _context.AddAsync(sliderModel);
        }
        /// <summary>
        /// Builds the public feed for one page: active sliders whose ReferencePageKey equals cmsId,
        /// each with its active slides ordered by DisplayOrder. If no slider matches, the list is
        /// empty.
        /// </summary>
        public async Task<ResponseData<List<SliderApiModel>>> GetSliderListAsync(string cmsId)
        {
            var response = new ResponseData<List<SliderApiModel>>();
            try
            {
                var result = _context.SliderMaster
                    .Include(i => i.SliderItems)
                    .Where(w => w.ReferencePageKey == cmsId && w.Status == (short)Status.Active);

                // The projection runs as one database query. Image URLs are not part of it and are
                // filled in afterwards, one query per slide.
                response.Data = await result.Select(s => new SliderApiModel
                {
                    Id = s.Id,
                    Header = s.Header,
                    DisplayType = s.DisplayType,
                    SliderType = s.SliderType,
                    Slides = s.SliderItems.Where(w => w.Status == (short)Status.Active).OrderBy(w => w.DisplayOrder).Select(y => new SliderItemsApiModel
                    {
                        Content = y.Content,
                        DisaplyOrder = y.DisplayOrder,
                        Id = y.Id,

                    }).ToList()
                }).ToListAsync();

                foreach (var item in response.Data)
                {
                    foreach (var slide in item.Slides)
                    {
                        var imageResult = await _context.ImageManagement.FirstOrDefaultAsync(w => w.Status == (short)Status.Active && w.ItemType == (short)ImageType.SliderItem && w.ReferenceId == slide.Id);
                        // Slides with no active image, or with a blank Url, keep a null
                        // SliderImageUrl. Any other Url is turned into a usable address by
                        // GetFileUrl.
                        if (!string.IsNullOrWhiteSpace(imageResult?.Url))
                        {
                            slide.SliderImageUrl = _fileUploader.GetFileUrl(imageResult?.Url);
                        }

                    }

                }
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, $"Error Slider GetList");
            }
            return response;
        }
    }
}
