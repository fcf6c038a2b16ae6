/*
 * Declares site settings operations: paged listing and Guid-based editing. GetListByKeysAsync
 * returns the settings that match a list of key strings.
 */
using FenteVex_Model.API;
using FenteVex_Model.Models.SiteSettings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface ISiteSettingsService
    {
        Task<ResponseData<DataTableList<SiteSettingsListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<SiteSettingsModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseStatus> SaveAsync(SiteSettingsModel model);
        Task<ResponseStatus> UpdateAsync(SiteSettingsModel model);
        Task<ResponseData<List<SiteListModel>>> GetListByKeysAsync(List<string> key);
    }
}
