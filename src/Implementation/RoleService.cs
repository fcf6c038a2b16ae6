/*
 * Manages the identity roles and admin access data used by the admin area. GetListAsync reads the
 * roles table directly through the EF context, then searches, sorts and pages it for an Ajax data
 * table. Delete looks the role up through RoleManager and either removes it or marks it deleted.
 * GetAdminAccess and RoleListAsync return active rows for menus and dropdowns. GetListAsync and
 * RoleListAsync turn exceptions into a failed response and log them, while Delete and
 * GetAdminAccess let exceptions reach their caller.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.Models.Roles;
using CybeVel.Contract;
using CybeVel.Helper;
using FenteVex_Model.Identity;
using Utility;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace CybeVel.Implementation
{
    public class RoleService : IRoleService
    {
        private FertiltyContext _context;
        private readonly ILogger<RoleService> _logger;
        private readonly RoleManager<ApplicationRole> _roleManager;

        public RoleService(FertiltyContext context, RoleManager<ApplicationRole> roleManager, ILogger<RoleService> logger)
        {
            _context = context;
            _roleManager = roleManager;
            _logger = logger;
        }

        /// <summary>
        /// Getting Roles List for Ajax data table
        /// </summary>
        /// <param name="dtParam">Ajax data table request parameters</param>
        /// <returns>filtered Roles</returns>
        public async Task<ResponseData<DataTableList<RoleListModel>>> GetListAsync(DTParameters dtParam, bool isSuperAdmin)
        {
            // Setting return response.
            ResponseData<DataTableList<RoleListModel>> response = new ResponseData<DataTableList<RoleListModel>>();

            try
            {
                // Getting roles from DB.
                var query = _context.AspNetRoles.Where(x => x.Status != -1);

                // Filtering data table request with search token.
                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The trimmed, lowercased term is written back into dtParam.Search.Value, so
                    // the caller's parameter object is changed as well as the query.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    query = query.Where(x => x.Name.Contains(dtParam.Search.Value));
                }

                // query.ToList() loads every matching role into memory first, so sorting by the
                // data table's column and direction and the paging below run in memory, not in the
                // database.
                var sourceData = FieldSortingUtility.EntitySortByDatatableParam(
                                        query.ToList()
                                        .Select(x => new RoleListModel
                                        {
                                            Id = x.Id,
                                            Name = x.Name,
                                            ShortDescription = x.ShortDescription,
                                            Status = (Status)(int)x.Status,
                                        }).AsQueryable(),
                                    dtParam, FieldSortingUtility.RoleFieldSort);

                // This count is taken after the search filter, so recordsTotal reflects the
                // filtered set, not every role in the table.
                var totalRecord = sourceData.Count();

                var result = new PagedResult<RoleListModel>();
                // The data table sends a zero-based page index and GetPaged is called with that
                // index plus one; for example PageIndex 2 with Length 10 becomes GetPaged(3, 10).
                result = sourceData.GetPaged(dtParam.PageIndex == 0 ? 1 : (dtParam.PageIndex + 1), dtParam.Length);

                response.Data = new DataTableList<RoleListModel>
                {
                    draw = (dtParam.Draw),
                    recordsFiltered = (long)(result.RowCount),
                    recordsTotal = (long)(totalRecord),
                    data = (result.Results.AsEnumerable())
                };

                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                // Any failure while querying, sorting or paging ends here, and the exception
                // message is returned to the caller.
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Roles GetList");
            }

            return response;
        }

        /// <summary>
        /// Delete single role.
        /// #Do not handle exception here. Exception will be catch on caller method.
        /// </summary>
        /// <param name="id">RoleId</param>
        /// <returns></returns>
        public ResponseStatus Delete(string id, bool isHardDelete = false)
        {
            var response = new ResponseStatus { Status = false };

            IdentityResult _result;
            // Each RoleManager call blocks on .Result instead of being awaited.
            var _role = _roleManager.FindByIdAsync(id).Result;
            // An unknown id returns the generic error message and makes no change.
            if (_role == null)
            {
                response.Status = false;
                response.Message = Messages.Error;
                return response;
            }

            // A hard delete removes the role through RoleManager. The default soft delete keeps
            // the row, sets its Status to Deleted, stamps UpdatedOn in UTC and saves it with
            // UpdateAsync.
            if (isHardDelete == true)
            {
                _result = _roleManager.DeleteAsync(_role).Result;
            }
            else
            {
                _role.Status = Convert.ToInt16((int)Status.Deleted);
                _role.UpdatedOn = DateTime.UtcNow;
                _result = _roleManager.UpdateAsync(_role).Result;
            }

            if (_result.Succeeded)
            {
                response.Status = true;
                response.Message = Messages.Success;
            }
            else
            {
                response.Status = false;
                // Identity errors are joined into one message, for example "error one, error two".
                response.Message = string.Join(", ", _result.Errors.Select(x => x.Description));
            }

            return response;
        }

        public ResponseDataList<AdminAccessModel> GetAdminAccess()
        {
            var response = new ResponseDataList<AdminAccessModel>();

            // Only active entries are returned, in ascending DisplayOrder.
            var data = _context.AdminAccess.Where(x => x.Status == (int)Status.Active).OrderBy(o => o.DisplayOrder).ToList();

            if (data != null)
            {
                response.Data = data.ToType<IEnumerable<AdminAccessModel>>();
                response.Status = true;
            }
            else
            {
                response.Data = null;
                response.Message = "No data found";
                response.Status = false;
            }

            return response;
        }

        public async Task<ResponseData<List<SelectListItem>>> RoleListAsync()
        {
            ResponseData<List<SelectListItem>> result = new ResponseData<List<SelectListItem>>();
            try
            {
                // Text and Value are both the role name, so a form posts back the name, not the
                // role Id. Only active roles are listed here, unlike GetListAsync, which shows
                // every status except -1.
                result.Data = await _context.AspNetRoles
                    .Where(w => w.Status == (short)Status.Active)
                    .Select(s => new SelectListItem()
                    {
                        Text = s.Name,
                        Value = s.Name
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
    }
}
