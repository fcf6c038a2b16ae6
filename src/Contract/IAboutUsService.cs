/*
 * Declares About Us content operations. Admin screens use DataTables-style paging through
 * DTParameters, plus get, save, update and delete by Guid. Public reads go by SEO URL, or list by
 * an optional page type, and return API models. Results come wrapped in ResponseData,
 * ResponseDataList or ResponseStatus.
 */
using FenteVex_Model.API;
using FenteVex_Model.Models;
using System;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface IAboutUsService
    {
        Task<ResponseData<DataTableList<AboutUsListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<AboutUsModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseStatus> SaveAsync(AboutUsModel model);
        Task<ResponseStatus> UpdateAsync(AboutUsModel model);
        Task<ResponseData<AboutsUsDetailApiModel>> GetAsync(string seoUrl);
        Task<ResponseDataList<AboutUsApiModel>> GetListAsync(short? pageType);
    }
}
