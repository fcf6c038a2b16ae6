/*
 * Declares blog category operations. The parameterless GetListAsync returns SelectListItem entries
 * for dropdowns, and the DTParameters overload returns a paged table. Get, save, update and delete
 * work by Guid and report through ResponseStatus.
 */
using FenteVex_Model.Models.Blogs;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface IBlogCategoryService
    {
        Task<ResponseData<List<SelectListItem>>> GetListAsync();
        Task<ResponseData<DataTableList<BlogCategoryListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<BlogCategoryModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseStatus> SaveAsync(BlogCategoryModel model);
        Task<ResponseStatus> UpdateAsync(BlogCategoryModel model);
    }
}
