/*
 * Manages CMS tab headers and their child tab items through the EF Core context, serving the admin
 * grid, editing of a single record and a lookup by CMS page. Every public method catches all
 * exceptions and reports them through the Status and Message of the response it returns, logging
 * the error instead of throwing. Deletion is soft: rows get Status -1, active rows carry Status 1,
 * and the reads filter on these values. Save and update stage the header and its items through
 * SaveTabItemsAsync, then commit both with one SaveChangesAsync call, stamping audit fields with
 * the current user's id.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.CmsTab;
using CybeVel.Contract;
using CybeVel.Helper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    public class CmsTabService : ICmsTabService
    {
        /// <summary>
        /// Shared EF Core context; changes staged by SaveTabItemsAsync are written only when the
        /// calling public method saves.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<CmsTabService> _logger;
        /// <summary>
        /// Source of the user id written into CreatedBy and UpdatedBy.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;

        public CmsTabService(ICurrentUserService currentUserService, FertiltyContext context, ILogger<CmsTabService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        public async Task<ResponseData<DataTableList<CmsTabListModel>>> GetListAsync(DTParameters dtParam)
        {
            var response = new ResponseData<DataTableList<CmsTabListModel>>();
            try
            {
                // Soft-deleted headers (Status -1) are excluded; Include loads the linked CMS page
                // so its Title can be searched and projected.
                var queryEntity = _context.CmsTabManagement.Include(w => w.Cms).Where(x => x.Status != -1);

                #region SEARCH
                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The search box doubles as a type filter: a value exactly equal to an enum
                    // name, case-sensitive, such as "Static", filters on the stored short code;
                    // anything else becomes a title search.
                    if (dtParam.Search.Value == TabType.Static.ToString())
                    {
                        short tabEnum = (short)(TabType)Enum.Parse(typeof(TabType), dtParam.Search.Value);
                        queryEntity = queryEntity.Where(x => x.TabType.Equals(tabEnum));

                    }
                    else if (dtParam.Search.Value == TabType.Accordion.ToString())
                    {
                        short tabEnum = (short)(TabType)Enum.Parse(typeof(TabType), dtParam.Search.Value);
                        queryEntity = queryEntity.Where(x => x.TabType.Equals(tabEnum));
                    }
                    else
                    {
                        // The trimmed, lower-cased text is written back into dtParam and then
                        // used, so "  About " searches titles for "about".
                        dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                        queryEntity = queryEntity.Where(x => x.Cms.Title.Contains(dtParam.Search.Value));
                    }

                }

                #endregion

                // ToList runs the query here, so sorting, counting and paging below all happen in
                // memory over every matching row.
                var list = queryEntity.ToList().Select(x =>
                {
                    return new CmsTabListModel
                    {
                        Id = x.Id,
                        TabType = (TabType)x.TabType,
                        PageTitle = x.Cms.Title,
                        UpdatedOn = x.UpdatedOn,
                        Status = (Status)x.Status
                    };
                });

                #region Sorting

                // The DataTables column request is mapped to a sort through the CmsTab field-sort
                // table.
                var result = list.AsQueryable().EntitySortByDatatableParam(dtParam, FieldSortingUtility.CmsTabFieldSort);

                #endregion

                #region counts
                var totalFilter = result.Count();

                #endregion

                #region paging
                PagedResult<CmsTabListModel> pagedResult = new PagedResult<CmsTabListModel>();
                // Converts the grid's page index to the number passed to GetPaged: index 0 gives 1
                // and index 2 gives 3.
                int pageIndex = dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1;

                pagedResult = result.GetPaged(pageIndex, dtParam.Length);
                #endregion

                // draw is echoed back unchanged so the grid can match this reply to its request.
                response.Data = new DataTableList<CmsTabListModel>
                {
                    draw = dtParam.Draw,
                    recordsFiltered = pagedResult.RowCount,
                    recordsTotal = totalFilter,
                    data = pagedResult.Results.AsEnumerable()
                };
                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Tab GetList");
            }

            return response;
        }

        public async Task<ResponseData<CmsTabModel>> GetAsync(Guid id)
        {
            var response = new ResponseData<CmsTabModel>();

            try
            {
                // Ids are stored as strings, so the Guid is compared through its ToString form.
                var entity = await _context.CmsTabManagement.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    // Thrown so that the catch below turns it into a failed response carrying the
                    // not-found message.
                    throw new Exception(Messages.NoRecordFound);
                }

                response.Data = entity.ConvertToModel();

                // Only active items are returned, ordered by DisplayOrder; an item with a null
                // DisplayOrder or an Id that is not a GUID makes the mapping below throw, and the
                // whole call fails.
                var tabItems = await _context.CmsTabItems.OrderBy(w => w.DisplayOrder).Where(w => w.Status == 1 && w.TabId == id.ToString()).ToListAsync();

                foreach (var item in tabItems)
                {
                    response.Data.CmsTabItems.Add(new TabListItems
                    {
                        Content = item.Content,
                        Id = Guid.Parse(item.Id),
                        Title = item.Title,
                        DisplayOrder = item.DisplayOrder.Value,
                    });
                }

                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return response;
        }

        public async Task<ResponseData<CmsTabModel>> SaveAsync(CmsTabModel model)
        {
            ResponseData<CmsTabModel> result = new ResponseData<CmsTabModel>();
            try
            {
                model.SetBasicValues(_currentUserService.UserId);
                // The id is assigned before ConvertToDb so that the header entity and the TabId of
                // every new item share it.
                model.Id = Guid.NewGuid();
                var entity = model.ConvertToDb();

                await _context.CmsTabManagement.AddAsync(entity);

                // Items are only staged here; the next line commits header and items together, so
                // a failure leaves neither saved.
                await SaveTabItemsAsync(entity, model.CmsTabItems);

                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Inserted, "Tab management");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }

        public async Task<ResponseStatus> UpdateAsync(CmsTabModel model)
        {
            ResponseStatus result = new ResponseStatus();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, false);

                CmsTabManagement entity = await _context.CmsTabManagement.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                // Only Header, CmsId and Status are copied from the model; TabType and the
                // creation fields keep their stored values.
                entity.Header = model.Header;
                entity.CmsId = model.CmsId.ToString();

                entity.Status = (short)model.Status;
                // Audit fields are set before SaveTabItemsAsync because the update path copies
                // UpdatedBy and UpdatedOn from this entity onto the items.
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;

                await SaveTabItemsAsync(entity, model.CmsTabItems, true);

                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Updated, "Tab management");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }

            return result;
        }

        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            ResponseStatus result = new ResponseStatus();
            try
            {
                var entity = await _context.CmsTabManagement.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }

                // Every item of the tab is marked deleted whatever its current status, then the
                // header; one SaveChangesAsync writes them all.
                var oldTabs = await _context.CmsTabItems.Where(w => w.TabId == id.ToString()).ToListAsync();
                foreach (var item in oldTabs)
                {
                    item.Status = -1;
                    item.UpdatedBy = _currentUserService.UserId;
                    item.UpdatedOn = DateTime.UtcNow;
                }
                entity.Status = -1;
                entity.UpdatedBy = _currentUserService.UserId;
                entity.UpdatedOn = DateTime.UtcNow;
                await _context.SaveChangesAsync();

                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "Tab management");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }

        #region Private

        /// <summary>
        /// Stages tab items for a header without saving. On insert each model item becomes a new
        /// active row. On update all currently active items are first marked -1, then each incoming
        /// item whose Id matches one of them is revived with its new title, content and order;
        /// stored items missing from the incoming list stay deleted, and unmatched incoming items
        /// are created with a fresh id. Example: stored A and B with incoming A and C leaves A
        /// updated, B deleted and C new.
        /// </summary>
        private async Task SaveTabItemsAsync(CmsTabManagement entity, List<TabListItems> modelList, bool isUpdate = false)
        {
            List<CmsTabItems> entities = new List<CmsTabItems>();


            if (isUpdate)
            {
                var oldTabs = await _context.CmsTabItems.Where(i => i.TabId == entity.Id && i.Status == 1).ToListAsync();
                foreach (var item in oldTabs)
                {
                    item.Status = -1;
                    item.UpdatedBy = entity.UpdatedBy;
                    item.UpdatedOn = entity.UpdatedOn;
                }

                foreach (TabListItems model in modelList)
                {
                    // Stored ids are parsed to Guid for the comparison; a stored id that is not a
                    // GUID string throws.
                    var old = oldTabs.FirstOrDefault(w => Guid.Parse(w.Id) == model.Id);
                    if (old != null)
                    {
                        old.Content = model.Content;
                        old.Title = model.Title;
                        old.Status = 1;
                        old.DisplayOrder = model.DisplayOrder;
                        old.UpdatedBy = entity.UpdatedBy;
                        old.UpdatedOn = entity.UpdatedOn;
                    }
                    else
                    {
                        // The model's own Id is not used for a new row; a fresh Guid is generated
                        // instead.
                        var tabItem = new CmsTabItems
                        {
                            Id = Guid.NewGuid().ToString(),
                            TabId = entity.Id,
                            Title = model.Title,
                            Content = model.Content,
                            DisplayOrder = model.DisplayOrder,
                            Status = 1,
                            CreatedBy = _currentUserService.UserId,
                            CreatedOn = DateTime.UtcNow,
                            UpdatedBy = _currentUserService.UserId,
                            UpdatedOn = DateTime.UtcNow
                        };

                        entities.Add(tabItem);
                    }
                    await _context.CmsTabItems.AddRangeAsync(entities);
                }
            }
            else
            {
                foreach (TabListItems model in modelList)
                {
                    var tabItem = new CmsTabItems
                    {
                        Id = Guid.NewGuid().ToString(),
                        TabId = entity.Id,
                        Title = model.Title,
                        Content = model.Content,
                        DisplayOrder = model.DisplayOrder,
                        Status = 1,
                        CreatedBy = _currentUserService.UserId,
                        CreatedOn = DateTime.UtcNow,
                        UpdatedBy = _currentUserService.UserId,
                        UpdatedOn = DateTime.UtcNow
                    };

                    entities.Add(tabItem);
                }
                await _context.CmsTabItems.AddRangeAsync(entities);
            }
        }



        /// <summary>
        /// Returns the active tab header for a CMS page with its active items sorted by
        /// DisplayOrder, with the projection done inside the database query.
        /// </summary>
        public async Task<ResponseData<TabApiModel>> GetTabListAsync(string cmsId)
        {
            var response = new ResponseData<TabApiModel>();

            try
            {
                var queryEntity = _context.CmsTabManagement.Include(i => i.CmsTabItems).Where(w => w.CmsId == cmsId && w.Status == 1);

                var entity = queryEntity.Select(s => new TabApiModel
                {
                    Id = s.Id,
                    Header = s.Header,
                    TabType = s.TabType,
                    Tabs = s.CmsTabItems.Where(w => w.Status == 1).OrderBy(w => w.DisplayOrder).Select(y => new TabItemApiModel
                    {
                        Content = y.Content,
                        Title = y.Title,
                        DisaplyOrder = y.DisplayOrder.Value,
                        Id = y.Id,
                    }).ToList()
                });

                // When the page has no active header, Data is null but Status is still true.
                response.Data = await entity.FirstOrDefaultAsync();

                response.Status = true;
                response.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Message = ex.Message;
                _logger.LogError(ex, "Error Tab GetList");
            }
            return response;
        }

        #endregion
    }
}
