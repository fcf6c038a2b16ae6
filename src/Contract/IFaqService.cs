using FenteVex_Model.API;
using FenteVex_Model.Models.Faq;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    /// <summary>
    /// Declares FAQ operations: paged admin listing, a dropdown list, and Guid-based get, save,
    /// update and delete. GetFaqList returns public FAQ entries selected by a short faqType value
    /// and wrapped as FaqApiModel.
    /// </summary>
    public interface IFaqService
    {
        Task<ResponseData<DataTableList<FaqListModel>>> GetListAsync(DTParameters dtParam);
        Task<ResponseData<List<SelectListItem>>> GetListAsync();
        Task<ResponseData<FaqModel>> GetAsync(Guid id);
        Task<ResponseStatus> DeleteAsync(Guid id);
        Task<ResponseStatus> SaveAsync(FaqModel model);
        Task<ResponseStatus> UpdateAsync(FaqModel model);
        Task<ResponseData<List<FaqApiModel>>> GetFaqList(short faqType);
    }
}
