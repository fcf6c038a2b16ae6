using FenteVex_Model.API;
using FenteVex_Model.Models.CMS;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;
using static FenteVex_Model.Enums;

namespace CybeVel.Contract
{
    /// <summary>
    /// Declares CMS page operations. Admin methods cover paged listing, dropdown lists of pages and
    /// of parent pages, and Guid-based get, save, update and delete. Public methods return the menu
    /// list and page data by SEO URL. They also return a filtered search through SearchFilterModel,
    /// returned as a ResponseDataList, and the sitemap entries as SitemapApiModel.
    /// </summary>
    public interface ICmsService
    {
        Task<ResponseData<DataTableList<CmsListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<List<SelectListItem>>> GetListAsync();
        Task<ResponseData<List<SelectListItem>>> GetParentPagesListAsync();
        Task<ResponseData<CmsModel>> GetAsync(Guid id);
        Task<ResponseStatus> SaveAsync(CmsModel model);
        Task<ResponseStatus> UpdateAsync(CmsModel model);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseData<List<CmsMenuListModel>>> GetMenuListAsync();
        Task<ResponseData<CmsApiModel>> GetCmsDataList(string seoUrl);
        Task<ResponseDataList<SearchListApiModel>> GetSearchAsync(SearchFilterModel filter);
        Task<ResponseData<List<SitemapApiModel>>> GetSitemapAsync();
    }
}
