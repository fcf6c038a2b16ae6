/*
 * Manages FAQ categories in the FaqCategory table: a filtered, sorted and paged list for a
 * data-table grid, a drop-down list of active categories, and create, read, update and soft delete
 * by id. Ids are Guids in the API but strings in the database, so each lookup compares against
 * id.ToString(). Save and update first call IsExist to refuse a name already used by another row
 * whose status is not -1. Delete only changes the status and audit fields and leaves the row in
 * place. Every public method catches its own exceptions, logs them and returns Status false with
 * the exception message instead of throwing.
 */
using System;
using Microsoft.Extensions.Logging;
using CybeVel.Contract;
using FenteVex_Data.Entity;
using Utility;
using CybeVel.Helper;
using FenteVex_Model.Models.Faq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

namespace CybeVel.Implementation
{
    public class FaqCategoryService : IFaqCategoryService
    {
        private readonly FertiltyContext _context;
        private readonly ILogger<FaqCategoryService> _logger;
        private readonly ICurrentUserService _currentUserService;
        public FaqCategoryService(ICurrentUserService currentUserService, FertiltyContext context, ILogger<FaqCategoryService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        public async Task<ResponseData<DataTableList<FaqCategoryListModel>>> GetListAsync(DTParameters dtParam)
        {
            var result = new ResponseData<DataTableList<FaqCategoryListModel>>();
            try
            {
                // Rows with status -1 are left out of both the grid and its counts.
                var source = _context.FaqCategory.Where(x => x.Status != -1);

                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The trimmed, lower-cased term is written back into dtParam.Search.Value, so
                    // the caller's parameter object is changed. The lower-casing only matches
                    // mixed-case names if the database comparison ignores case.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    source = source.Where(x => x.Name.Contains(dtParam.Search.Value));
                }
                // ToList runs the query here, so the sorting, counting and paging below happen in
                // memory over every matching row; AsQueryable only lets the helpers take an
                // IQueryable.
                var list = source.ToList().Select(x => new FaqCategoryListModel
                {
                    Id = x.Id,
                    Name = x.Name,
                    Status = (Status)x.Status,
                }).AsQueryable();

                var finalList = list.EntitySortByDatatableParam(dtParam, FieldSortingUtility.FaqCategoryFieldSort);
                // countTotal is taken after the search filter, so it counts the matching rows
                // rather than every category.
                var countTotal = finalList.Count();

                var pager = new PagedResult<FaqCategoryListModel>();
                // GetPaged receives a one-based page number: PageIndex 0 becomes page 1 and
                // PageIndex 2 becomes page 3, so both branches pass PageIndex + 1.
                pager = finalList.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);

                result.Data = new DataTableList<FaqCategoryListModel>
                {
                    draw = dtParam.Draw,
                    recordsFiltered = pager.RowCount,
                    recordsTotal = countTotal,
                    data = pager.Results.AsEnumerable()
                };
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception e)
            {
                result.Status = false;
                result.Message = e.Message;
                _logger.LogError(e, "Error Faq Category GetList");
            }
            return result;
        }

        public async Task<ResponseData<List<SelectListItem>>> GetListAsync()
        {
            var result = new ResponseData<List<SelectListItem>>();
            try
            {
                // Only Active categories are offered, with the string Id as the option value and
                // Name as its text.
                result.Data = await _context.FaqCategory.Where(w => w.Status == (short)Status.Active)
                    .Select(s => new SelectListItem { Text = s.Name, Value = s.Id })
                    .ToListAsync();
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

        public async Task<ResponseStatus> SaveAsync(FaqCategoryModel model)
        {
            var result = new ResponseStatus();
            try
            {
                // IsExist skips the row with the model's own Id; Status true means some other row
                // already uses this name.
                var isEmailExist = IsExist(model.Name, model.Id.ToString());
                if (!isEmailExist.Status)
                {
                    model.SetBasicValues(_currentUserService.UserId, true);
                    // A new Guid is assigned after the duplicate check and replaces any Id the
                    // caller sent.
                    model.Id = Guid.NewGuid();
                    var dbModel = model.ConvertToDb();
                    await _context.FaqCategory.AddAsync(dbModel);
                    await _context.SaveChangesAsync();
                    result.Status = true;
                    result.Message = string.Format(Messages.Inserted, "Faq Category");
                }
                else
                {
                    result.Status = false;
                    result.Message = string.Format(Messages.AlreadyExist, model.Name);
                }
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }

        public async Task<ResponseData<FaqCategoryModel>> GetAsync(Guid id)
        {
            var result = new ResponseData<FaqCategoryModel>();
            try
            {
                var dbResult = await _context.FaqCategory.FirstOrDefaultAsync(w => w.Id == id.ToString());
                // A missing row is turned into an exception, so the shared catch block logs it and
                // reports Messages.NoRecordFound with Status false.
                if (dbResult == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                result.Data = dbResult.ConvertToModel();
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

        public async Task<ResponseStatus> UpdateAsync(FaqCategoryModel model)
        {
            var result = new ResponseStatus();
            try
            {
                // Excluding the row's own Id lets an update keep its current name without failing
                // the duplicate check.
                var isEmailExist = IsExist(model.Name, model.Id.ToString());
                if (!isEmailExist.Status)
                {
                    // Audit fields are set on the model and copied onto the stored row below with
                    // Name, Status and DisplayOrder.
                    model.SetBasicValues(_currentUserService.UserId, false);
                    var dbResult = await _context.FaqCategory.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                    if (dbResult == null)
                    {
                        // As in GetAsync, a missing row ends in Status false with
                        // Messages.NoRecordFound.
                        throw new Exception(Messages.NoRecordFound);
                    }
                    dbResult.Name = model.Name;
                    dbResult.Status = (short)model.Status;
                    dbResult.DisplayOrder = model.DisplayOrder;
                    dbResult.UpdatedBy = model.UpdatedBy;
                    dbResult.UpdatedOn = model.UpdatedOn;
                    await _context.SaveChangesAsync();
                    result.Status = true;
                    result.Message = string.Format(Messages.Updated, "Faq Category");
                }
                else
                {
                    result.Status = false;
                    result.Message = string.Format(Messages.AlreadyExist, model.Name);
                }
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }

        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var result = new ResponseStatus();
            try
            {
                var dbResult = await _context.FaqCategory.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (dbResult == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                // This is a soft delete: the row stays, with the Deleted status and the current
                // user and UTC time as audit values. Nothing checks the current status, so
                // deleting the same id a second time also succeeds.
                dbResult.Status = (short)Status.Deleted;
                dbResult.UpdatedBy = _currentUserService.UserId;
                dbResult.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "Faq Category");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }

        #region Private methods
        /// <summary>
        /// Runs synchronously against the database even when called from async methods. Status true
        /// signals a duplicate: a non-empty name equal to name, on a row whose Id differs from id
        /// and whose status is not -1. A null or empty name never counts as a duplicate.
        /// </summary>
        private ResponseStatus IsExist(string name, string id)
        {
            var result = new ResponseStatus();
            var dbResult = _context.FaqCategory.Where(x => x.Name == name && x.Id != (id) && x.Status != -1);
            result.Status = dbResult.Any(x => !string.IsNullOrEmpty(name) && x.Name.Equals(name));
            // The message is Success when a duplicate was found; callers only read Status.
            result.Message = result.Status ? Messages.Success : Messages.Error;
            return result;
        }
        #endregion
    }
}
