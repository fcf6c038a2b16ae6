/*
 * Serves FAQ records from the FaqManagement table and their categories from FaqCategory: a
 * category dropdown, a paged and sorted admin grid, single fetch, insert, update, soft delete and
 * a grouped public listing. Each public method catches its own exceptions and reports the outcome
 * through a ResponseData or ResponseStatus, with Status false and the exception text as Message on
 * failure. Writes stamp the user id from ICurrentUserService and a UTC time. Deleting only sets
 * Status to Deleted, so the admin grid hides those rows and the public listing, which requires
 * Active, never returns them. Guid ids are compared against the string Id column via ToString.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.Faq;
using CybeVel.Contract;
using CybeVel.Helper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    public class FaqService : IFaqService
    {
        private readonly FertiltyContext _context;
        private readonly ILogger<FaqService> _logger;
        private readonly ICurrentUserService _currentUserService;
        public FaqService(ICurrentUserService currentUserService, FertiltyContext context, ILogger<FaqService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        /// <summary>
        /// Builds dropdown items for the categories that have at least one matching FAQ; on failure
        /// Data stays null and the exception is logged.
        /// </summary>
        public async Task<ResponseData<List<SelectListItem>>> GetListAsync()
        {
            ResponseData<List<SelectListItem>> result = new ResponseData<List<SelectListItem>>();
            try
            {
                // Only rows with Status 1 and FaqType 1 contribute, and Distinct collapses
                // duplicate category values so each appears once. Value is the raw Category column
                // (the category Id) and Text is that category's name.
                result.Data = await _context.FaqManagement.Where(w => w.Status == 1 && w.FaqType == 1).Join(_context.FaqCategory, f => f.Category, c => c.Id, (f, c) => new SelectListItem { Text = c.Name, Value = f.Category }).Distinct().ToListAsync();
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception exe)
            {
                result.Status = false;
                result.Message = exe.Message;
                _logger.LogError(exe, exe.Message);
            }
            return result;
        }
        /// <summary>
        /// Feeds a DataTables grid: filters out deleted rows, applies the search box, sorts and
        /// pages in memory, then swaps category ids for names on the returned page only.
        /// </summary>
        public async Task<ResponseData<DataTableList<FaqListModel>>> GetListAsync(DTParameters dtParam)
        {
            ResponseData<DataTableList<FaqListModel>> result = new ResponseData<DataTableList<FaqListModel>>();
            try
            {
                var resultList = _context.FaqManagement.Where(x => x.Status != Convert.ToInt16(Status.Deleted));

                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The comparison is exact and case-sensitive against the enum member name, so
                    // "Faq" filters by type while "faq" falls through to the text search below.
                    if (dtParam.Search.Value == FaqType.Application.ToString())
                    {
                        // Parsing the string that just matched the member name yields that same
                        // member; the cast to short matches the column's type.
                        short faqenum = (short)(FaqType)Enum.Parse(typeof(FaqType), dtParam.Search.Value);
                        resultList = resultList.Where(x => x.FaqType.Equals(faqenum));
                    }
                    else if (dtParam.Search.Value == FaqType.Faq.ToString())
                    {
                        short faqenum = (short)(FaqType)Enum.Parse(typeof(FaqType), dtParam.Search.Value);
                        resultList = resultList.Where(x => x.FaqType.Equals(faqenum));
                    }
                    else
                    {
                        // This overwrites the caller's Search.Value with the trimmed, lowercased
                        // text, so the change is visible on dtParam after the call.
                        dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                        resultList = resultList.Where(x => x.Question.Contains(dtParam.Search.Value) || _context.FaqCategory.Where(a => a.Id == x.Category).Any(a => a.Name.Contains(dtParam.Search.Value)));
                    }
                }

                // ToList pulls every filtered row from the database, so the sorting, counting and
                // paging that follow all run in memory over the full filtered set.
                var questlist = resultList.ToList().Select(x => new FaqListModel
                {
                    Id = x.Id,
                    Question = x.Question,
                    FaqType = (FaqType)x.FaqType,
                    Category = x.Category,
                    UpdatedOn = x.UpdatedOn,
                    Status = (Status)x.Status
                });

                var list = questlist.AsQueryable().EntitySortByDatatableParam(dtParam, FieldSortingUtility.FaqFieldSort);
                // The count of all filtered rows before paging, reported below as recordsTotal.
                var dtOutput = list.Count();
                var dtInput = new PagedResult<FaqListModel>();

                // Both branches pass PageIndex plus one: 0 becomes 1, 2 becomes 3.
                dtInput = list.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);

                // One category query per row on the current page; a row whose Category matches no
                // category keeps the raw id.
                foreach (var item in dtInput.Results)
                {
                    var updateCat = _context.FaqCategory.FirstOrDefault(c => c.Id == item.Category);
                    if (updateCat != null)
                    {
                        item.Category = updateCat != null ? updateCat.Name : string.Empty;
                    }
                }
                // Draw is echoed back unchanged; recordsFiltered comes from the paged result's
                // RowCount.
                result.Data = new DataTableList<FaqListModel>
                {
                    draw = dtParam.Draw,
                    recordsFiltered = dtInput.RowCount,
                    recordsTotal = dtOutput,
                    data = dtInput.Results.AsEnumerable(),
                };
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception exe)
            {
                result.Status = false;
                result.Message = exe.Message;
                _logger.LogError(exe, "Error FAQ GetList");
            }
            return result;
        }

        /// <summary>
        /// A missing id is thrown as NoRecordFound and caught here, so the caller gets Status false
        /// with that message rather than an exception.
        /// </summary>
        public async Task<ResponseData<FaqModel>> GetAsync(Guid id)
        {
            ResponseData<FaqModel> result = new ResponseData<FaqModel>();
            try
            {
                var model = await _context.FaqManagement.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (model == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                result.Data = model.ConvertToModel();

                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception exe)
            {
                result.Status = false;
                result.Message = exe.Message;
                _logger.LogError(exe, exe.Message);
            }
            return result;
        }
        /// <summary>
        /// Always inserts a new row. The result object is a ResponseData&lt;FaqModel&gt; returned
        /// as ResponseStatus, and its Data is never set.
        /// </summary>
        public async Task<ResponseStatus> SaveAsync(FaqModel model)
        {
            ResponseData<FaqModel> result = new ResponseData<FaqModel>();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, true);
                // Any Id already on the model is replaced, so saving the same model twice creates
                // two rows.
                model.Id = Guid.NewGuid();
                FaqManagement entity = model.ConvertToDb();
                await _context.FaqManagement.AddAsync(entity);
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Inserted, "FAQ");
            }
            catch (Exception exe)
            {
                result.Status = false;
                result.Message = exe.Message;
                _logger.LogError(exe, exe.Message);
            }
            return result;
        }
        /// <summary>
        /// Copies the editable fields onto the tracked entity and saves it. Status is taken from
        /// the model, so an update can also mark a row Deleted or restore a deleted one.
        /// </summary>
        public async Task<ResponseStatus> UpdateAsync(FaqModel model)
        {
            ResponseStatus result = new ResponseStatus();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, false);
                var entity = await _context.FaqManagement.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                entity.Question = model.Question;
                entity.Answer = model.Answer;
                entity.Category = model.Category;
                entity.FaqType = model.FaqType;
                entity.Status = model.Status;
                // The audit fields are written here directly, from the current user and UTC now,
                // not read back from the model.
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Updated, "FAQ");
            }
            catch (Exception exe)
            {
                result.Status = false;
                result.Message = exe.Message;
                _logger.LogError(exe, exe.Message);
            }
            return result;
        }
        /// <summary>
        /// Soft delete: the row stays in the table with its Status set to Deleted, so GetAsync and
        /// UpdateAsync can still find it by id.
        /// </summary>
        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            ResponseStatus result = new ResponseStatus();
            try
            {
                var entity = await _context.FaqManagement.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                entity.Status = Convert.ToInt16(Status.Deleted);
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "FAQ");
            }
            catch (Exception exe)
            {
                result.Status = false;
                result.Message = exe.Message;
                _logger.LogError(exe, exe.Message);
            }
            return result;
        }


        /// <summary>
        /// Returns active FAQs of one type as groups. For FaqType.Faq they are grouped by category
        /// and ordered by the category's DisplayOrder. For any other type they are grouped under
        /// the lowercased first letter of the question and ordered by that letter.
        /// </summary>
        public async Task<ResponseData<List<FaqApiModel>>> GetFaqList(short faqType)
        {
            ResponseData<List<FaqApiModel>> result = new ResponseData<List<FaqApiModel>>();
            try
            {
                if (Convert.ToInt16(FaqType.Faq) == faqType)
                {
                    // The inner join against active categories drops FAQs whose category is
                    // inactive or absent.
                    var faqData = await _context.FaqManagement.Where(w => w.Status == Convert.ToInt16(Status.Active) && w.FaqType == faqType).Join(_context.FaqCategory.Where(w => w.Status == Convert.ToInt16(Status.Active)),
                      data => data.Category,
                      cat => cat.Id,
                      (data, cat) => new
                      {
                          Category = cat.Name,
                          data.Answer,
                          FaqType = faqType,
                          data.Question,
                          DisaplyOrder = cat.DisplayOrder,
                          Id = data.Id
                      }).ToListAsync();
                    // Grouping runs in memory after ToListAsync. The key pairs name and display
                    // order, so two categories with the same name but different orders become
                    // separate groups.
                    result.Data = faqData.GroupBy(s => new { s.Category, s.DisaplyOrder }).Select(s => new FaqApiModel
                    {
                        Category = s.Key.Category,
                        FaqItems = s.Select(y => new FaqItemsApiModel { Answer = y.Answer, FaqType = y.FaqType, Question = y.Question, Id = y.Id }).ToList(),
                        DisplayOrder = s.Key.DisaplyOrder
                    }).OrderBy(w => w.DisplayOrder).ToList();
                }
                else
                {
                    result.Data = new List<FaqApiModel>();
                    // Blank or whitespace-only questions are excluded so that Substring(0, 1) on
                    // the next line always has a character to take.
                    var alphadata = await _context.FaqManagement.Where(w => w.Status == Convert.ToInt16(Status.Active) && w.FaqType == faqType).Where(w => !string.IsNullOrWhiteSpace(w.Question)).ToListAsync();
                    // For example, the questions "Apple", "about" and "Bank" yield the keys "a"
                    // and "b", and "a" collects both "Apple" and "about".
                    var filterData = alphadata.Select(s => s.Question.Substring(0, 1).ToLower()).Distinct();
                    foreach (var item in filterData)
                    {
                        // DisplayOrder is left unset for these letter groups; their order comes
                        // from the sort below.
                        result.Data.Add(new FaqApiModel
                        {
                            Category = item,
                            FaqItems = alphadata.Where(w => w.Question.ToLower().StartsWith(item))
                                  .Select(y => new FaqItemsApiModel { Answer = y.Answer, FaqType = y.FaqType, Question = y.Question, Id = y.Id }).ToList()
                        });
                    }
                    // Sorts the groups alphabetically by their letter key.
                    result.Data = result.Data.OrderBy(s => s.Category).ToList();
                }
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception exe)
            {
                // Unlike the other methods, this catch block does not log the exception; the
                // caller sees it only through Message.
                result.Status = false;
                result.Message = exe.Message;
            }
            return result;
        }
    }
}
