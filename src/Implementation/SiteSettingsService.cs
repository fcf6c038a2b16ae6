/*
 * Create, read, update, soft-delete and list operations for site settings key/value records stored
 * through the Entity Framework context. Each public method catches every exception and turns it
 * into a response whose Status is false and whose Message is the exception text. A missing record
 * is raised as an exception so that it takes this same path. A Status of -1 marks a deleted row,
 * and the list and duplicate-key queries skip such rows. Save and Update call the private IsExist
 * check first, so a SiteKey stays unique among rows that are not deleted.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.SiteSettings;
using CybeVel.Contract;
using CybeVel.Helper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    public class SiteSettingsService : ISiteSettingsService
    {
        private readonly ICurrentUserService _currentUserService;
        /// <summary>
        /// Ids are stored as strings in this context, so every lookup compares against the Guid's
        /// ToString form.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<SiteSettingsService> _logger;

        public SiteSettingsService(ICurrentUserService currentUserService, FertiltyContext context, ILogger<SiteSettingsService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        public async Task<ResponseData<SiteSettingsModel>> GetAsync(Guid id)
        {
            var result = new ResponseData<SiteSettingsModel>();
            try
            {
                // No Status filter here, so a soft-deleted row is still returned by its id.
                var x = await _context.SiteSettings.FirstOrDefaultAsync(w => w.Id == id.ToString());


                if (x is null) { throw new Exception(Messages.NoRecordFound); }

                result.Data = ConverterHelper.ConvertToModel(x);
                result.Status = true;
                result.Message = Messages.Success;

            }
            catch (Exception e)
            {
                result.Status = false;
                result.Message = e.Message;
                _logger.LogError(e, e.Message, Array.Empty<object>());
            }
            return result;
        }

        public async Task<ResponseData<DataTableList<SiteSettingsListModel>>> GetListAsync(DTParameters dtParam)
        {
            var result = new ResponseData<DataTableList<SiteSettingsListModel>>();
            try
            {
                // Rows with Status -1 have been soft-deleted by DeleteAsync and are left out of
                // the grid.
                var query = _context.SiteSettings.Where(x => x.Status != -1);

                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // This writes the trimmed, lower-cased text back into dtParam.Search.Value, so
                    // the caller's object is changed as well. The filter below matches this form
                    // against SiteKey as a substring.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();

                    query = query.Where(x => x.SiteKey.Contains(dtParam.Search.Value));
                }
                // ToList loads every matching row into memory, so the sorting and paging that
                // follow run on the in-memory projection rather than in the database.
                var projectList = query.ToList().
                    Select(x =>
                    new SiteSettingsListModel
                    {
                        Id = x.Id,
                        Status = (Status)x.Status,
                        SiteKey = x.SiteKey,
                        UpdatedOn = x.UpdatedOn
                    }).AsQueryable();

                var propertyInfo = FieldSortingUtility.EntitySortByDatatableParam(projectList, dtParam, FieldSortingUtility.SiteSettingsFieldSort);
                // This count is taken after the search filter and before paging, and it is sent to
                // the grid as recordsTotal.
                var totalCount = propertyInfo.Count();

                var filterPaging = new PagedResult<SiteSettingsListModel>();
                // The grid sends a zero-based page index and GetPaged is given that index plus
                // one. For example, 0 becomes 1 and 2 becomes 3.
                filterPaging = propertyInfo.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);

                result.Data = new DataTableList<SiteSettingsListModel>()
                {
                    draw = dtParam.Draw,
                    recordsFiltered = filterPaging.RowCount,
                    recordsTotal = totalCount,
                    data = filterPaging.Results.AsEnumerable()
                };
                result.Status = true;
                result.Message = Messages.Success;

            }
            catch (Exception e)
            {
                result.Status = false;
                result.Message = e.Message;
                _logger.LogError(e, "Error Site Settings GetList", Array.Empty<object>());
            }
            return result;
        }

        public async Task<ResponseStatus> SaveAsync(SiteSettingsModel model)
        {
            var result = new ResponseStatus();
            try
            {
                // The model's Id is passed before a new Guid is assigned, so any non-deleted row
                // that already holds this key counts as a duplicate.
                if (!IsExist(model.SiteKey, model.Id.ToString()).Status)
                {
                    model.SetBasicValues(_currentUserService.UserId, true);

                    // The new Guid is assigned after the duplicate check and after SetBasicValues,
                    // so the stored row always gets a fresh id.
                    model.Id = Guid.NewGuid();

                    var entity = ConverterHelper.ConvertToDb(model);
                    await _context.SiteSettings.AddAsync(entity);

                    await _context.SaveChangesAsync();
                    result.Status = true;
                    result.Message = string.Format(Messages.Inserted, "Site Settings");
                }

                else
                {
                    result.Status = false;
                    result.Message = string.Format(Messages.AlreadyExist, model.SiteKey);
                }
            }
            catch (Exception e)
            {
                result.Status = false;
                result.Message = e.Message;
                _logger.LogError(e, e.Message, Array.Empty<object>());
            }
            return result;
        }

        public async Task<ResponseStatus> UpdateAsync(SiteSettingsModel model)
        {
            var result = new ResponseStatus();
            try
            {
                // The record's own id is excluded from the check, so saving a row with its own key
                // again is not treated as a clash.
                if (!IsExist(model.SiteKey, model.Id.ToString()).Status)
                {
                    model.SetBasicValues(_currentUserService.UserId, false);

                    var x = await _context.SiteSettings.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());


                    if (x is null) { throw new Exception(Messages.NoRecordFound); }

                    // Only Value, ContentType, Status and the audit fields are copied onto the
                    // tracked entity. SiteKey and the other columns keep their stored values.
                    x.Value = model.Value;
                    x.ContentType = model.ContentType;
                    x.Status = model.Status;
                    x.UpdatedBy = _currentUserService.UserId;
                    x.UpdatedOn = DateTime.UtcNow;

                    await _context.SaveChangesAsync();
                    result.Status = true;
                    result.Message = string.Format(Messages.Updated, "Site Settings");
                }

                else
                {
                    result.Status = false;
                    result.Message = string.Format(Messages.AlreadyExist, model.SiteKey);
                }

            }
            catch (Exception e)
            {
                result.Status = false;
                result.Message = e.Message;
                _logger.LogError(e, e.Message, Array.Empty<object>());
            }
            return result;
        }

        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var result = new ResponseStatus();
            try
            {
                var x = await _context.SiteSettings.FirstOrDefaultAsync(w => w.Id == id.ToString());

                if (x is null) { throw new Exception(Messages.NoRecordFound); }

                // This is a soft delete: the row stays in the table. Because the duplicate check
                // and GetListAsync skip it, its key can be used again by a new record.
                x.Status = -1;
                x.UpdatedBy = _currentUserService.UserId;
                x.UpdatedOn = DateTime.UtcNow;

                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "Site Settings");

            }
            catch (Exception e)
            {
                result.Status = false;
                result.Message = e.Message;
                _logger.LogError(e, e.Message, Array.Empty<object>());
            }
            return result;
        }

        /// <summary>
        /// Status is true when another non-deleted row, with a different id, already uses this key.
        /// Callers read only Status.
        /// </summary>
        private ResponseStatus IsExist(string key, string id)
        {
            var result = new ResponseStatus();
            var query = _context.SiteSettings.Where(x => x.SiteKey == key && x.Id != id && x.Status != -1);

            // A null or empty key makes every row fail this predicate, so Status is false and the
            // key is never reported as a duplicate.
            result.Status = query.Any(x => !string.IsNullOrEmpty(key) && x.SiteKey.Equals(key));
            result.Message = result.Status ? Messages.Success : Messages.Error;

            return result;
        }

        public async Task<ResponseData<List<SiteListModel>>> GetListByKeysAsync(List<string> keys)
        {
            var response = new ResponseData<List<SiteListModel>>();
            try
            {
                // Only rows with Status exactly 1 are returned. Inactive and deleted rows are left
                // out, and an empty keys list gives an empty result list.
                var query = _context.SiteSettings.Where(w => keys.Any(y => w.SiteKey == y) && w.Status == 1);
                response.Data = await query.Select(s => new SiteListModel
                {
                    Id = s.Id,
                    SiteKey = s.SiteKey,
                    Value = s.Value
                }).ToListAsync();
                response.Status = true;
                response.Message = Messages.Success;

            }
            catch (Exception e)
            {
                response.Status = false;
                response.Message = e.Message;
                _logger.LogError(e, "Error Site GetList", Array.Empty<object>());
            }
            return response;
        }
    }
}
