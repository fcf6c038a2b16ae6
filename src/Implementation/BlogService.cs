/*
 * Manages blogs for administration and for public reading, using the EF Core context, and stores
 * each banner image as a separate ImageManagement row linked by the blog's id and the Blog item
 * type. The internal methods list, create, read, update and soft-delete blogs. Deleting sets
 * Status to -1, and the admin list hides those rows. Create and update both call AddBlogImage,
 * which uploads the file but only stages the image row, so the caller's single SaveChangesAsync
 * writes the blog and its image together. The API methods serve active posts only, turn stored
 * banner paths into URLs through the file uploader, and link each post to its neighbours by
 * PostDate. Each public method catches exceptions and returns them as a response with Status false
 * and the exception message, rather than throwing.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.Blogs;
using CybeVel.Contract;
using CybeVel.Helper;
using FileUploader;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    /// <summary>
    /// Implements IBlogService. Each instance works on one injected context, so changes staged by
    /// one call stay tracked until that call's SaveChangesAsync.
    /// </summary>
    public class BlogService : IBlogService
    {
        /// <summary>
        /// Shared by every method. Reads, staged inserts and updates all go through it, and only
        /// the explicit SaveChangesAsync calls persist anything.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<IBlogService> _logger;
        /// <summary>
        /// Supplies UserId for the audit fields (CreatedBy, UpdatedBy) on blogs and images.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;
        /// <summary>
        /// Uploads banner files and later turns stored paths into public URLs via GetFileUrl.
        /// </summary>
        private readonly IFileUploader _fileUploader;
        public BlogService(ICurrentUserService currentUserService, FertiltyContext context, IFileUploader fileUploader, ILogger<BlogService> logger)
        {
            _context = context;
            _fileUploader = fileUploader;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        #region " Internal "
        /// <summary>
        /// Builds the admin data-table page. Soft-deleted blogs are filtered in the database.
        /// Projection, sorting and paging then run in memory on the materialised rows.
        /// </summary>
        public async Task<ResponseData<DataTableList<BlogListModel>>> GetListAsync(DTParameters dtParam)
        {
            ResponseData<DataTableList<BlogListModel>> _response = new ResponseData<DataTableList<BlogListModel>>();
            try
            {
                // Status -1 marks rows removed by DeleteAsync, so every other status value still
                // appears in the admin list.
                var _data = _context.Blogs.Include(w => w.BlogCategory).Where(x => x.Status != -1);

                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The search value is trimmed and lowercased once and written back to dtParam.
                    // The filter below then matches it against title, category name or author
                    // name.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    _data = _data.Where(x => x.Title.Contains(dtParam.Search.Value)
                                            || x.BlogCategory.Name.Contains(dtParam.Search.Value)
                                            || x.AuthorName.Contains(dtParam.Search.Value)
                                            );
                }
                // ToList runs the query here, so EntitySortByDatatableParam and GetPaged work on
                // in-memory objects. This also allows the cast of the raw int Status to
                // Utility.Status.
                var filteredResults = _data.ToList()
                .Select(x => new BlogListModel()
                {
                    Id = x.Id,
                    CategoryName = x.BlogCategory.Name,
                    Title = x.Title,
                    AuthorName = x.AuthorName,
                    UpdatedOn = x.UpdatedOn,
                    Status = (Utility.Status)x.Status,
                }).AsQueryable().EntitySortByDatatableParam(dtParam, FieldSortingUtility.BlogsFieldSort);

                var totalResultsCount = filteredResults.Count();

                PagedResult<BlogListModel> data = new PagedResult<BlogListModel>();
                // Data-table page indexes start at zero, while GetPaged expects pages starting at
                // one. An index of 0 becomes page 1, and an index of 2 becomes page 3.
                data = filteredResults.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);
                _response.Data = new DataTableList<BlogListModel>
                {
                    draw = dtParam.Draw,
                    recordsFiltered = data.RowCount,
                    recordsTotal = totalResultsCount,
                    data = data.Results.AsEnumerable()
                };
                _response.Status = true;
                _response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                _response.Status = false;
                _response.Message = ex.Message;
                _logger.LogError(ex, "Error Blog GetList");
            }
            return _response;
        }

        /// <summary>
        /// Creates a blog from the model with a fresh string Guid id. It makes the SEO address
        /// unique among active blogs, stages the banner image, and saves everything in one call.
        /// </summary>
        public async Task<ResponseData<BlogModel>> SaveAsync(BlogModel model)
        {
            ResponseData<BlogModel> result = new ResponseData<BlogModel>();
            try
            {
                // Fills the model's basic audit values for the current user before ConvertToDb
                // copies them into the entity.
                model.SetBasicValues(_currentUserService.UserId);
                var entity = ConverterHelper.ConvertToDb(model);
                entity.Id = Guid.NewGuid().ToString();
                await _context.Blogs.AddAsync(entity);

                // The check runs against the database before SaveChangesAsync, so the new entity
                // is not counted against itself; a clash adds "-new" until the address is free, so
                // "my-post" becomes "my-post-new", or "my-post-new-new" when that is taken too.
                while (_context.Blogs.Any(w => w.Status == (int)FenteVex_Model.Models.Status.Active && w.SeoUrl.ToLower() == entity.SeoUrl.ToLower()))
                {
                    entity.SeoUrl += "-new";
                }

                // The upload happens before the save. If the uploader throws, the catch returns a
                // failure and neither the blog nor an image row is written.
                await AddBlogImage(entity, model.BannerImage);

                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Inserted, "Blog");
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
        /// Uploads the file to the "Blog" folder and stages an active ImageManagement row for the
        /// blog. It never saves, so the calling method's SaveChangesAsync must follow. With
        /// isUpdate, every existing Blog image for this id is first marked -1, whatever its current
        /// status, so the new upload becomes the only active banner.
        /// </summary>
        private async Task AddBlogImage(Blogs blogs, Microsoft.AspNetCore.Http.IFormFile file, bool isUpdate = false)
        {
            if (isUpdate)
            {
                var list = await _context.ImageManagement.Where(w => w.ReferenceId == blogs.Id && w.ItemType == (int)ImageItemTypeEnum.Blog).ToListAsync();
                foreach (var item in list)
                {
                    // The retired images take UpdatedBy and UpdatedOn from the blog. UpdateAsync
                    // sets both before calling here, so they match the blog's own update stamp.
                    item.Status = -1;
                    item.UpdatedBy = blogs.UpdatedBy;
                    item.UpdatedOn = blogs.UpdatedOn;
                }
            }
            // result.Data is read without a status check. FileName and Path from the upload become
            // the image's Name and Url, the stored path that GetFileUrl later expands.
            var result = await _fileUploader.UploadAsync(file, "Blog");
            var image = new ImageManagement()
            {
                CreatedBy = _currentUserService.UserId,
                CreatedOn = DateTime.UtcNow,
                FileType = "webp",
                Id = Guid.NewGuid().ToString(),
                ItemType = (int)ImageItemTypeEnum.Blog,
                Name = result.Data.FileName,
                ReferenceId = blogs.Id,
                Status = (int)FenteVex_Model.Models.Status.Active,
                UpdatedBy = _currentUserService.UserId,
                UpdatedOn = DateTime.UtcNow,
                Url = result.Data.Path
            };
            _context.Add(image);
        }

        /// <summary>
        /// Loads one blog by Guid and adds the first active Blog-type image as its banner name and
        /// URL. If no such image exists, both banner fields stay null.
        /// </summary>
        public async Task<ResponseData<BlogModel>> GetAsync(Guid id)
        {
            ResponseData<BlogModel> result = new ResponseData<BlogModel>();
            try
            {
                var entity = await _context.Blogs.FirstOrDefaultAsync(w => w.Id == id.ToString());

                var image = await _context.ImageManagement.Where(i => i.Status == (int)FenteVex_Model.Models.Status.Active && i.ItemType == (int)ImageItemTypeEnum.Blog && i.ReferenceId == id.ToString()).FirstOrDefaultAsync();
                // A missing blog becomes an exception, which the catch below turns into Status
                // false with the NoRecordFound message.
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                result.Data = ConverterHelper.ConvertToModel(entity);
                result.Data.BannerURL = image?.Url;
                result.Data.BannerName = image?.Name;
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
        /// Overwrites the editable fields of an existing blog. It rejects an SEO address already
        /// used by another active blog, and replaces the banner only when a new file is supplied.
        /// </summary>
        public async Task<ResponseStatus> UpdateAsync(BlogModel model)
        {
            ResponseStatus result = new ResponseStatus();
            try
            {
                // The false argument is passed to SetBasicValues here, while SaveAsync omits it.
                model.SetBasicValues(_currentUserService.UserId, false);
                var entity = await _context.Blogs.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                entity.DisplayOrder = model.DisplayOrder;
                entity.Title = model.Title;
                entity.BlogCategoryId = model.CategoryId.ToString();
                entity.AuthorName = model.AuthorName;
                entity.Content = model.Content;
                entity.MetaTitle = model.MetaTitle;
                entity.MetaDescription = model.MetaDescription;
                entity.OgTitle = model.OgTitle;
                entity.OgDescription = model.OgDescription;
                entity.TwitterTitle = model.TwitterTitle;
                entity.TwitterDescription = model.TwitterDescription;
                entity.Status = model.Status;
                entity.UpdatedBy = _currentUserService.UserId;
                entity.SeoUrl = model.SeoURL;
                entity.HashTags = model.HashTags;

                // The blog's own id is excluded so that keeping its current SEO address is
                // allowed. Unlike SaveAsync, a clash throws instead of adding "-new". Because the
                // throw comes before SaveChangesAsync, none of the field changes made above are
                // saved.
                if (_context.Blogs.Any(w => w.Status == (int)FenteVex_Model.Models.Status.Active && w.Id != model.Id.ToString() && w.SeoUrl.ToLower() == entity.SeoUrl.ToLower()))
                {
                    throw new Exception("Same SEO Url is exist, please change SEO Url");
                }
                entity.IsFirstShow = model.IsFistShow;
                // UpdatedOn is set before AddBlogImage, which copies it onto the images it
                // retires.
                entity.UpdatedOn = DateTime.UtcNow;

                // With no new file, the existing banner rows are left untouched.
                if (model.BannerImage != null)
                {
                    await AddBlogImage(entity, model.BannerImage, true);
                }

                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Updated, "Blog");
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
        /// Soft-deletes a blog. The blog and its active Blog images all get Status -1 and the
        /// current user's audit stamp, and everything is written in one SaveChangesAsync.
        /// </summary>
        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            ResponseStatus result = new ResponseStatus();
            try
            {
                var entity = await _context.Blogs.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                var list = await _context.ImageManagement.Where(w => w.Status == (int)FenteVex_Model.Models.Status.Active && w.ReferenceId == entity.Id && w.ItemType == (int)ImageItemTypeEnum.Blog).ToListAsync();
                foreach (var item in list)
                {
                    item.Status = -1;
                    item.UpdatedBy = _currentUserService.UserId;
                    item.UpdatedOn = DateTime.UtcNow;
                }

                entity.Status = -1;
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;

                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "Blog");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        #endregion

        #region " API' "
        /// <summary>
        /// Returns one page of public posts, newest PostDate first. SearchCount holds the total
        /// number of matches before paging, so the client can work out how many pages exist.
        /// </summary>
        public async Task<ResponseDataList<BlogListApiModel>> GetListAsync(BlogFilterModel filter)
        {
            ResponseDataList<BlogListApiModel> response = new ResponseDataList<BlogListApiModel>();
            try
            {
                // Only blogs with Status 1 in a category with Status 1 qualify. They must also
                // have IsFirstShow equal to the InActive status value, so posts with any other
                // IsFirstShow value never appear here.
                var _data = _context.Blogs.Include(i => i.BlogCategory).Where(w => w.Status == 1 && w.BlogCategory.Status == 1 && w.IsFirstShow == (int)FenteVex_Data.Entity.Status.InActive);

                if (!string.IsNullOrEmpty(filter.SearchKeyword))
                {
                    // Unlike the admin search, this keyword is also matched against the post
                    // Content.
                    filter.SearchKeyword = filter.SearchKeyword.Trim().ToLower();
                    _data = _data.Where(x => x.Title.Contains(filter.SearchKeyword)
                                            || x.BlogCategory.Name.Contains(filter.SearchKeyword)
                                            || x.AuthorName.Contains(filter.SearchKeyword)
                                            || x.Content.Contains(filter.SearchKeyword)
                                            );
                }

                if (!string.IsNullOrEmpty(filter.Category))
                {
                    // Category and author filters are exact matches after lowercasing both sides,
                    // not substring matches.
                    _data = _data.Where(x => x.BlogCategory.Name.ToLower() == filter.Category.ToLower());
                }

                if (!string.IsNullOrEmpty(filter.AuthorName))
                {
                    _data = _data.Where(x => x.AuthorName.ToLower() == filter.AuthorName.ToLower());
                }
                response.SearchCount = await _data.CountAsync();
                // PageNumber starts at one. For example, PageNumber 3 with PageSize 10 skips 20
                // rows and takes the next 10.
                response.Data = await _data.OrderByDescending(w => w.PostDate)
                .Skip((filter.PageNumber - 1) * filter.PageSize)
                .Take(filter.PageSize)
                .Select(s => new BlogListApiModel()
                {
                    CategoryName = s.BlogCategory.Name,
                    Title = s.Title,
                    PostDate = s.PostDate,
                    SeoUrl = s.SeoUrl,
                    Content = s.Content,
                    Id = s.Id,
                    AuthorName = s.AuthorName,
                })
                .ToListAsync();
                // Runs one banner query per post on the page. Posts without an active Blog image,
                // or whose image has a blank Url, keep a null BannerUrl.
                foreach (var item in response.Data)
                {
                    var banner = await _context.ImageManagement.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active && w.ItemType == (int)ImageItemTypeEnum.Blog && w.ReferenceId == item.Id).FirstOrDefaultAsync();
                    if (!string.IsNullOrWhiteSpace(banner?.Url))
                    {
                        item.BannerUrl = _fileUploader.GetFileUrl(banner?.Url);
                    }
                }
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
        /// Gathers the landing data: the active post with the latest PostDate, its banner, and the
        /// active categories as select-list items with the name as text and the id as value. If
        /// there are no posts, the detail stays null but the categories are still filled.
        /// </summary>
        public async Task<ResponseData<BlogInitialModel>> GetInitialAsync()
        {
            ResponseData<BlogInitialModel> response = new ResponseData<BlogInitialModel>();
            try
            {
                response.Data = new BlogInitialModel();
                // The ordering is applied after projection to BlogDetailApiModel, so it sorts on
                // the projected PostDate.
                response.Data.BlogDetailApiModel = await _context.Blogs.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active
                    )
                    .Select(s => new BlogDetailApiModel
                    {
                        Id = s.Id,
                        CategoryId = s.BlogCategoryId,
                        CategoryName = s.BlogCategory.Name,
                        Title = s.Title,
                        PostDate = s.PostDate,
                        Content = s.Content,
                        AuthorName = s.AuthorName,
                        SeoUrl = s.SeoUrl,
                        MetaTitle = s.MetaTitle,
                        MetaDescription = s.MetaDescription,
                    })
                    .OrderByDescending(w => w.PostDate)
                    .FirstOrDefaultAsync();
                if (response.Data.BlogDetailApiModel != null)
                {
                    // Takes the first active image whose ReferenceId is the post id. This lookup
                    // has no ItemType condition.
                    var banner = _context.ImageManagement.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active && w.ReferenceId == response.Data.BlogDetailApiModel.Id).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(banner?.Url))
                    {
                        response.Data.BlogDetailApiModel.BannerUrl = _fileUploader.GetFileUrl(banner?.Url);
                    }
                }
                response.Data.CategoryList = await _context.BlogCategory.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active)
                    .Select(s => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem() { Text = s.Name, Value = s.Id })
                    .ToListAsync();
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
        /// Finds an active post by SEO address, comparing case-insensitively. It then adds the
        /// banner, the SEO addresses of the neighbouring posts by PostDate, and a short list of
        /// other posts. An unknown address throws "No data found!!", which the catch turns into
        /// Status false.
        /// </summary>
        public async Task<ResponseData<BlogDetailApiModel>> GetDetailsAsync(string seoUrl)
        {
            ResponseData<BlogDetailApiModel> response = new ResponseData<BlogDetailApiModel>();
            try
            {
                var entity = await _context.Blogs.Where(w => w.SeoUrl.ToLower() == seoUrl.ToLower() && w.Status == (int)FenteVex_Data.Entity.Status.Active)
                    .Select(s => new BlogDetailApiModel
                    {
                        Id = s.Id,
                        CategoryId = s.BlogCategoryId,
                        CategoryName = s.BlogCategory.Name,
                        Title = s.Title,
                        PostDate = s.PostDate,
                        Content = s.Content,
                        AuthorName = s.AuthorName,
                        SeoUrl = s.SeoUrl,
                        DisplayOrder = s.DisplayOrder,
                        MetaTitle = s.MetaTitle,
                        MetaDescription = s.MetaDescription,
                        OgTitle = s.OgTitle,
                        OgDescription = s.OgDescription,
                        TwitterTitle = s.TwitterTitle,
                        TwitterDescription = s.TwitterDescription,
                        HashTags = s.HashTags,
                    }).FirstOrDefaultAsync();
                response.Data = entity;
                if (response.Data == null)
                {
                    throw new Exception("No data found!!");
                }
                if (response.Data != null)
                {
                    var banner = _context.ImageManagement.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active && w.ReferenceId == response.Data.Id).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(banner?.Url))
                    {
                        response.Data.BannerUrl = _fileUploader.GetFileUrl(banner?.Url);
                    }
                }
                // The neighbour searches use strict comparisons, so a post with exactly the same
                // PostDate is neither previous nor next.
                var currentOrder = entity.PostDate;
                // Previous means the latest active post dated before this one. For posts dated the
                // 1st, 2nd and 3rd, viewing the 2nd gives the 1st.
                var previous = await _context.Blogs.Where(s => s.PostDate < currentOrder && s.Status == (int)FenteVex_Data.Entity.Status.Active)
                    .OrderByDescending(s => s.PostDate).FirstOrDefaultAsync();
                if (previous != null)
                {
                    response.Data.PreviousPageUrl = previous.SeoUrl;
                }
                // Sorting the later posts newest first and taking the last gives the earliest one
                // after this post. For later posts dated the 3rd and 4th, the order is 4th, 3rd,
                // so next is the 3rd.
                var next = await _context.Blogs.Where(s => s.PostDate > currentOrder && s.Status == (int)FenteVex_Data.Entity.Status.Active)
                    .OrderByDescending(s => s.PostDate).LastOrDefaultAsync();

                if (next != null)
                {
                    response.Data.NextPageUrl = next.SeoUrl;
                }
                // These are the three active posts with the earliest PostDate. The selection only
                // requires active status, so it does not depend on which post is being viewed.
                response.Data.MoreBlogList = await _context.Blogs.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active)
                .OrderBy(s => s.PostDate).Take(3)
                .Select(s => new BlogListApiModel()
                {
                    CategoryId = s.BlogCategory.Id,
                    CategoryName = s.BlogCategory.Name,
                    Title = s.Title,
                    PostDate = s.PostDate,
                    SeoUrl = s.SeoUrl,
                    Content = s.Content,
                    Id = s.Id,
                    AuthorName = s.AuthorName,
                })
                .ToListAsync();
                if (response.Data.MoreBlogList != null)
                {
                    // As in the public list, each post gets its own banner query. Blank or missing
                    // image URLs leave BannerUrl null.
                    foreach (var item in response.Data.MoreBlogList)
                    {
                        var banner = await _context.ImageManagement.Where(w => w.Status == (int)FenteVex_Data.Entity.Status.Active && w.ItemType == (int)ImageItemTypeEnum.Blog && w.ReferenceId == item.Id).FirstOrDefaultAsync();
                        if (!string.IsNullOrWhiteSpace(banner?.Url))
                        {
                            item.BannerUrl = _fileUploader.GetFileUrl(banner?.Url);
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
            }
            return response;
        }
        #endregion
    }
}
