using FenteVex_Model.API;
using FenteVex_Model.Models.CmsTab;
using System;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    /// <summary>
    /// Declares CMS tab operations: paged admin listing and Guid-based editing, where SaveAsync
    /// returns the saved model. GetTabListAsync returns tab data for a CMS page whose id is passed
    /// as a string.
    /// </summary>
    public interface ICmsTabService
    {
        Task<ResponseData<DataTableList<CmsTabListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<CmsTabModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseData<CmsTabModel>> SaveAsync(CmsTabModel model);
        Task<ResponseStatus> UpdateAsync(CmsTabModel model);
        Task<ResponseData<TabApiModel>> GetTabListAsync(string cmsId);
    }
}
