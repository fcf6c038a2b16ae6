/*
 * Declares user operations. UpsertAsync returns ResponseData directly, not a Task, so callers do
 * not await it.
 */
using FenteVex_Model.Models;
using System;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface IUserService
    {
        Task<ResponseData<DataTableList<UserListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<UserModel>> GetAsync(Guid id);
        ResponseData<UserModel> UpsertAsync(UserModel model);
        Task<ResponseStatus> DeleteAsync(Guid id);
    }
}
