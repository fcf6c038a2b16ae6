/*
 * Declares CMS menu operations. The first GetListAsync serves the admin table through
 * DTParameters, while the parameterless GetListAsync and GetAllPages both return SelectListItem
 * lists for dropdowns. GetMenuListAsync and GetSitemapLinksAsync return the same CmsMenuListModel
 * list shape, one for navigation and one for sitemap links.
 */
using FenteVex_Model.API;
using FenteVex_Model.Models.CMS;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface ICmsMenuService
    {
        Task<ResponseData<DataTableList<MenuListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<List<SelectListItem>>> GetListAsync();
        Task<ResponseData<List<SelectListItem>>> GetAllPages();
        Task<ResponseData<CmsMenuModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseStatus> SaveAsync(CmsMenuModel model);
        Task<ResponseStatus> UpdateAsync(CmsMenuModel model);
        Task<ResponseData<List<CmsMenuListModel>>> GetMenuListAsync();
        Task<ResponseData<List<CmsMenuListModel>>> GetSitemapLinksAsync();
    }
}
