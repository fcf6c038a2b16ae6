using FenteVex_Model.API;
using FenteVex_Model.Models.SliderMaster;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    /// <summary>
    /// Sliders: admin CRUD and public slider lists for a page.
    /// </summary>
    public interface ISliderMasterService
    {
        Task<ResponseData<DataTableList<SliderListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<SliderMasterModel>> GetAsync(Guid id);
        Task<ResponseStatus> SaveAsync(SliderMasterModel model);
        Task<ResponseStatus> UpdateAsync(SliderMasterModel model);
        Task<ResponseStatus> DeleteAsync(Guid id);
        /// <summary>
        /// The page id is passed as a string, not a Guid.
        /// </summary>
        Task<ResponseData<List<SliderApiModel>>> GetSliderListAsync(string cmsId);
    }
}
