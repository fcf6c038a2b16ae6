/*
 * Reads, lists, creates, updates and soft-deletes blog category rows through the injected EF Core
 * context, and returns each outcome in a response object instead of letting exceptions escape.
 * Every public method catches any exception, copies its message into the response with Status
 * false, and logs it. Deleting a row sets its Status to -1. The paged list and the duplicate-name
 * check skip those rows, while the dropdown list takes only rows whose Status is 1. Ids are stored
 * as strings, so Guid arguments are compared through ToString.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.Models.Blogs;
using CybeVel.Contract;
using CybeVel.Helper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    public class BlogCategoryService : IBlogCategoryService
    {
        /// <summary>
        /// The one context that every method here queries and saves through, so tracked entities
        /// found by a lookup are written by the later SaveChangesAsync in the same method.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<BlogCategoryService> _logger;
        private readonly ICurrentUserService _currentUserService;

        public BlogCategoryService(ICurrentUserService currentUserService,
            FertiltyContext context,
            ILogger<BlogCategoryService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        public async Task<ResponseData<BlogCategoryModel>> GetAsync(Guid id)
        {
            var response = new ResponseData<BlogCategoryModel>();
            try
            {
                // There is no Status filter here, so a soft-deleted row can still be returned by
                // id.
                var result = await _context.BlogCategory.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (result == null)
                {
                    // Throwing sends control to the catch below, so a missing id comes back as
                    // Status false with the not-found message.
                    throw new Exception(Messages.NoRecordFound);
                }

                response.Data = result.ConvertToModel();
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

        public async Task<ResponseData<List<SelectListItem>>> GetListAsync()
        {
            var response = new ResponseData<List<SelectListItem>>();
            try
            {
                // Only rows with Status exactly 1 are offered, and the string Id becomes the
                // item's Value unchanged.
                response.Data = await _context.BlogCategory.Where(w=>w.Status==1)
                    .Select(s => new SelectListItem()
                    {
                        Text = s.Name,
                        Value = s.Id
                    }).ToListAsync();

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

        public async Task<ResponseData<DataTableList<BlogCategoryListModel>>> GetListAsync(DTParameters dtParam)
        {
            var response = new ResponseData<DataTableList<BlogCategoryListModel>>();
            try
            {

                // Only soft-deleted rows are excluded, so rows with any other Status value appear
                // in this grid.
                var query = _context.BlogCategory.Where(x => x.Status != -1);

                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The trimmed, lower-cased term is written back into dtParam, so the caller's
                    // object holds the changed value after this call.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    query = query.Where(x => x.Name.Contains(dtParam.Search.Value));
                }

                // ToList loads every matching row before mapping. Sorting and paging then run in
                // memory on the AsQueryable wrapper, and the int Status is cast to the Status
                // enum.
                var result = query.ToList().Select(
                    x => new BlogCategoryListModel
                    {
                        Id = x.Id,
                        Name = x.Name,
                        UpdatedOn = x.UpdatedOn,
                        Status = (Status)x.Status
                    }).AsQueryable()
                    .EntitySortByDatatableParam(dtParam, FieldSortingUtility.CategoryFieldSort);


                // Counts all filtered rows before paging and is reported as recordsTotal.
                var responseValue = result.Count();
                PagedResult<BlogCategoryListModel> data = new PagedResult<BlogCategoryListModel>();
                // Turns the zero-based PageIndex into a one-based page. For example, 0 gives page
                // 1 and 2 gives page 3, each with dtParam.Length rows.
                data = result.GetPaged(dtParam.PageIndex == 0 ? 1 : (dtParam.PageIndex + 1), dtParam.Length);
                response.Data = new DataTableList<BlogCategoryListModel>
                {
                    draw = dtParam.Draw,
                    recordsFiltered = data.RowCount,
                    recordsTotal = responseValue,
                    data = data.Results.AsEnumerable()
                };
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Blog Category GetList");
            }
            return response;
        }

        public async Task<ResponseStatus> SaveAsync(BlogCategoryModel model)
        {
            var response = new ResponseStatus();

            try
            {
                // IsExist is checked with the incoming Id before a new Guid is assigned, so a live
                // row with the same name blocks the insert.
                if (!IsExist(model.Name, model.Id.ToString()).Status)
                {
                    model.SetBasicValues(_currentUserService.UserId, true);
                    // Any Id supplied by the caller is replaced, so each insert gets a fresh Guid.
                    model.Id = Guid.NewGuid();
                    await _context.BlogCategory.AddAsync(model.ConvertToDb());
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Message = string.Format(Messages.Inserted, "Brand Category");
                }
                else
                {
                    response.Status = false;
                    response.Message = string.Format(Messages.AlreadyExist, model.Name);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return response;
        }

        public async Task<ResponseStatus> UpdateAsync(BlogCategoryModel model)
        {
            var response = new ResponseStatus();

            try
            {
                // A row is not a duplicate of itself, because IsExist excludes its own Id.
                // Renaming "News" to a name held by another live row returns AlreadyExist and
                // nothing is saved.
                if (!IsExist(model.Name, model.Id.ToString()).Status)
                {
                    model.SetBasicValues(_currentUserService.UserId, false);
                    // The tracked entity is looked up without a Status filter, so a soft-deleted
                    // row can be updated, and its Status set from the model.
                    var resultQ = await _context.BlogCategory.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                    if (resultQ == null)
                    {
                        throw new Exception(Messages.NoRecordFound);
                    }
                    else
                    {
                        // Only DisplayOrder, Name, Status and the update audit values are copied
                        // onto the tracked entity. Other columns keep their stored values.
                        resultQ.DisplayOrder = model.DisplayOrder;
                        resultQ.Name = model.Name;
                        resultQ.Status = model.Status;
                        resultQ.UpdatedBy = model.UpdatedBy;
                        resultQ.UpdatedOn = model.UpdatedOn;
                        await _context.SaveChangesAsync();
                        response.Status = true;
                        response.Message = string.Format(Messages.Updated, "Brand Category");
                    }
                }
                else
                {
                    response.Status = false;
                    response.Message = string.Format(Messages.AlreadyExist, model.Name);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return response;
        }

        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var response = new ResponseStatus();
            try
            {
                var resultQ = await _context.BlogCategory.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (resultQ == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                else
                {
                    // Soft delete: the row stays in the table with Status -1, which hides it from
                    // the paged list, the dropdown and the duplicate check, but not from GetAsync.
                    resultQ.Status = -1;
                    resultQ.UpdatedBy = _currentUserService.UserId;
                    // The update audit is stamped here directly with UTC time, unlike save and
                    // update, which get their audit values from SetBasicValues.
                    resultQ.UpdatedOn = DateTime.UtcNow;
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Message = string.Format(Messages.Deleted, "Brand Category");
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return response;
        }

        private ResponseStatus IsExist(string name, string id)
        {
            var response = new ResponseStatus();
            // Matches rows with exactly this name, skipping the row with the given id and
            // soft-deleted rows.
            var result = _context.BlogCategory.Where(x => x.Name == name && x.Id != id && x.Status != -1);
            // The extra predicate makes a null or empty name count as not existing, so such a name
            // never triggers AlreadyExist. Status true means a duplicate was found.
            response.Status = result.Any(x => !string.IsNullOrEmpty(name) && x.Name.Equals(name));

            // Callers in this file read only Status, not this message.
            response.Message = response.Status ? Messages.Success : Messages.Error;

            return response;
        }


    }
}
