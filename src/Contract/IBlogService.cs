/*
 * Declares blog operations for admin and public use. Admin methods page through DTParameters and
 * edit by Guid. SaveAsync returns the saved BlogModel, while UpdateAsync returns only a status.
 * Public methods filter lists with BlogFilterModel, load initial page data, and fetch details by
 * SEO URL.
 */
using FenteVex_Model.API;
using FenteVex_Model.Models.Blogs;
using System;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface IBlogService
    {
        Task<ResponseData<DataTableList<BlogListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<BlogModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseData<BlogModel>> SaveAsync(BlogModel model);
        Task<ResponseStatus> UpdateAsync(BlogModel model);
        Task<ResponseDataList<BlogListApiModel>> GetListAsync(BlogFilterModel filter);
        Task<ResponseData<BlogInitialModel>> GetInitialAsync();
        Task<ResponseData<BlogDetailApiModel>> GetDetailsAsync(string seoUrl);
    }
}
