using FenteVex_Model.Models.Roles;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    /// <summary>
    /// Declares role operations. Paged listing takes an isSuperAdmin flag, and RoleListAsync
    /// returns dropdown items. Delete is synchronous, takes a string id and an optional hard-delete
    /// flag that defaults to false, and GetAdminAccess lists access entries.
    /// </summary>
    public interface IRoleService
    {
        Task<ResponseData<DataTableList<RoleListModel>>> GetListAsync(DTParameters dtParam, bool isSuperAdmin);
        Task<ResponseData<List<SelectListItem>>> RoleListAsync();
        public ResponseStatus Delete(string id, bool isHardDelete = false);
        ResponseDataList<AdminAccessModel> GetAdminAccess();
    }
}
