/*
 * Declares FAQ category operations. The parameterless GetListAsync returns dropdown items, and the
 * DTParameters overload returns a paged table. Get, save, update and delete work by Guid.
 */
using FenteVex_Model.Models.Faq;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    public interface IFaqCategoryService
    {
        Task<ResponseData<List<SelectListItem>>> GetListAsync();
        Task<ResponseData<DataTableList<FaqCategoryListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<FaqCategoryModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseStatus> SaveAsync(FaqCategoryModel model);
        Task<ResponseStatus> UpdateAsync(FaqCategoryModel model);
    }
}
