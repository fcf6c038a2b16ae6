/*
 * Manages site menus held as one MenuMaster row per menu, with child CmsMenuManagement rows for
 * its items, and builds dropdown, grid, navigation and sitemap data from the CMS tables. Create
 * and update first stage the parent through the shared context, then SaveMenuItemsAsync stages the
 * child rows, and the caller then commits everything with a single SaveChangesAsync. Deletion and
 * item removal are soft: they set Status to -1, and the read queries skip those rows by checking
 * Status. Every public method catches exceptions itself and returns Status false with the
 * exception message instead of throwing.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.Models.CMS;
using CybeVel.Contract;
using CybeVel.Helper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;
using Microsoft.AspNetCore.Mvc.Rendering;
using FenteVex_Model.API;
using Newtonsoft.Json;

namespace CybeVel.Implementation
{
    public class CmsMenuService : ICmsMenuService
    {
        /// <summary>
        /// Each method uses this same context, so rows that SaveMenuItemsAsync stages or changes
        /// are written by the calling method's SaveChangesAsync.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<CmsMenuService> _logger;
        private readonly ICurrentUserService _currentUserService;
        public CmsMenuService(ICurrentUserService currentUserService, FertiltyContext context, ILogger<CmsMenuService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }
        /// <summary>
        /// Contains no await, so it runs synchronously and returns an already completed task.
        /// </summary>
        public async Task<ResponseData<DataTableList<MenuListModel>>> GetListAsync(DTParameters dtParam)
        {
            ResponseData<DataTableList<MenuListModel>> result = new ResponseData<DataTableList<MenuListModel>>();
            try
            {
                // ToList pulls the non-deleted menus into memory, so the join to Cmsmanagement
                // runs in memory; it is an inner join, so a menu whose CmsPage matches no CMS Id
                // is left out of the grid.
                var list = (from menu in _context.MenuMaster.Where(x => x.Status != -1).ToList()
                            join cms in _context.Cmsmanagement on menu.CmsPage equals cms.Id
                            select new MenuListModel
                            {
                                Id = menu.Id,
                                CmsPage = cms.Title,
                                Status = (Status)menu.Status
                            }).ToList().AsQueryable();
                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The trimmed, lower-cased term is written back into dtParam.Search.Value, so
                    // the caller sees the changed value after the call.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    list = list.Where(x => x.CmsPage.ToLower().Contains(dtParam.Search.Value));
                }
                list = list.EntitySortByDatatableParam(dtParam, FieldSortingUtility.CmsMenuFieldSort);
                // The count is taken after the search filter, so recordsTotal is the number of
                // matches, not the number of all menus.
                var totalcount = list.Count();
                PagedResult<MenuListModel> pageResult = new PagedResult<MenuListModel>();
                // Converts the zero-based DataTables index to a one-based page for GetPaged: index
                // 0 gives page 1 and index 2 gives page 3, so the ternary gives the same result as
                // PageIndex + 1.
                pageResult = list.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);
                result.Data = new DataTableList<MenuListModel>()
                {
                    draw = dtParam.Draw,
                    recordsFiltered = pageResult.RowCount,
                    recordsTotal = totalcount,
                    data = pageResult.Results.AsEnumerable()
                };
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, "Error Menu GetList");
            }
            return result;
        }
        public async Task<ResponseData<List<SelectListItem>>> GetListAsync()
        {
            ResponseData<List<SelectListItem>> result = new ResponseData<List<SelectListItem>>();
            try
            {
                // Only active CMS pages with ShowInDesktop not 0 are offered; the page Id becomes
                // the item Value, which SelectListItem requires to be a string.
                result.Data = await _context.Cmsmanagement.Where(w => w.Status == 1 & w.ShowInDesktop != 0).Select(s => new SelectListItem()
                {
                    Text = s.Title,
                    Value = s.Id
                }).ToListAsync();
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        public async Task<ResponseData<List<SelectListItem>>> GetAllPages()
        {
            ResponseData<List<SelectListItem>> result = new ResponseData<List<SelectListItem>>();
            try
            {
                // Builds one combined page picker from three tables, each prefixed with its
                // source, e.g. "Blog - Welcome". The queries are awaited one after another on the
                // shared context, and the order is CMS pages, then About Us, then blogs.
                result.Data = await _context.Cmsmanagement.Where(w => w.Status == 1).Select(s => new SelectListItem()
                {
                    Text = $"CMS - {s.Title}",
                    Value = s.Id
                }).ToListAsync();
                result.Data.AddRange(
                    await _context.AboutUs.Where(w => w.Status == 1).Select(s =>
                    new SelectListItem() { Text = $"About Us - {s.Name}", Value = s.Id }).ToListAsync()
                    );
                result.Data.AddRange(
                    await _context.Blogs.Where(w => w.Status == 1).Select(s =>
                    new SelectListItem() { Text = $"Blog - {s.Title}", Value = s.Id }).ToListAsync()
                    );
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        public async Task<ResponseStatus> SaveAsync(CmsMenuModel model)
        {
            // The ResponseData is returned as the method's ResponseStatus, so Data is never sent
            // back and only Status and Message matter.
            ResponseData<CmsMenuModel> result = new ResponseData<CmsMenuModel>();
            try
            {
                // A new Guid is set before conversion because SaveMenuItemsAsync copies entity.Id
                // into each child's MenuId.
                model.Id = Guid.NewGuid();
                var entity = model.ConvertToDb();
                await _context.AddAsync(entity);
                await SaveMenuItemsAsync(entity, model.MenuItems);
                // The one save writes the parent and all its new children together; if
                // SaveMenuItemsAsync throws first, nothing is saved.
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Inserted, "Menu management");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        public async Task<ResponseData<CmsMenuModel>> GetAsync(Guid id)
        {
            ResponseData<CmsMenuModel> result = new ResponseData<CmsMenuModel>();
            try
            {
                // Ids are stored as strings, so the Guid is compared in its default ToString form,
                // the same form that Guid.NewGuid().ToString() uses when rows are created.
                var entity = await _context.MenuMaster.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                result.Data = entity.ConvertToModel();
                // Loads only active items, in DisplayOrder order. Guid.Parse, NavigationUrl.Value
                // and DisplayOrder.Value throw on a non-Guid Id or a null column, and the catch
                // below turns that into Status false.
                foreach (var item in await _context.CmsMenuManagement.OrderBy(w => w.DisplayOrder).Where(w => w.Status == 1 && w.MenuId == id.ToString()).ToListAsync())
                {
                    result.Data.MenuItems.Add(new MenuItems()
                    {
                        Id = Guid.Parse(item.Id),
                        MenuHeading = item.MenuHeading,
                        Content = item.Content,
                        MenuTitle = item.MenuTitle,
                        Page = item.Page,
                        NavigationUrl = item.NavigationUrl.Value,
                        SeoUrl = item.SeoUrl,
                        DisplayOrder = item.DisplayOrder.Value,
                        IncludeInSitemap = item.IncludeInSitemap
                    });
                }
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        public async Task<ResponseStatus> UpdateAsync(CmsMenuModel model)
        {
            ResponseData<CmsMenuModel> result = new ResponseData<CmsMenuModel>();
            try
            {
                model.SetBasicValues(_currentUserService.UserId, false);
                var entity = await _context.MenuMaster.FirstOrDefaultAsync(w => w.Id == model.Id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                // Only CmsPage and Status are copied onto the parent row. The item list is then
                // reconciled against the stored items by SaveMenuItemsAsync.
                entity.CmsPage = model.CmsPage;
                entity.Status = model.Status;
                await SaveMenuItemsAsync(entity, model.MenuItems, true);
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Updated, "Menu management");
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
                var entity = await _context.MenuMaster.FirstOrDefaultAsync(w => w.Id == id.ToString());
                if (entity == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                // Soft-deletes every child row of the menu, whatever its current status, and
                // stamps each with the current user and time. The parent's Status is set to -1 in
                // the same save.
                foreach (var item in await _context.CmsMenuManagement.Where(w => w.MenuId == id.ToString()).ToListAsync())
                {
                    item.Status = -1;
                    item.UpdatedBy = _currentUserService.UserId;
                    item.UpdatedOn = DateTime.UtcNow;
                }
                entity.Status = -1;
                await _context.SaveChangesAsync();
                result.Status = true;
                result.Message = string.Format(Messages.Deleted, "Menu management");
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Stages changes on the context without saving; the caller commits them. A null modelList
        /// throws in the foreach, and the caller's catch reports it.
        /// </summary>
        private async Task SaveMenuItemsAsync(MenuMaster entity, List<MenuItems> modelList, Boolean isUpdate = false)
        {
            List<CmsMenuManagement> entities = new List<CmsMenuManagement>();
            var dt = DateTime.UtcNow;
            // On update the stored items are reconciled with the incoming list by Id. Example:
            // stored active items A and B and incoming A plus a new X leave A active with the new
            // values, B soft-deleted and X inserted.
            if (isUpdate)
            {
                // Only rows with Status 1 are loaded, so an incoming Id that matches an already
                // deleted row produces a new row instead of reviving the old one.
                var oldMenus = await _context.CmsMenuManagement.Where(i => i.MenuId == entity.Id
              && i.Status == 1).ToListAsync();
                // Every active item is first marked deleted. Items that are still in the model are
                // set back to 1 below, so only the ones left out stay at -1.
                foreach (var item in oldMenus)
                {
                    item.Status = -1;
                    item.UpdatedBy = _currentUserService.UserId;
                    item.UpdatedOn = DateTime.UtcNow;
                }
                foreach (var model in modelList)
                {
                    // Parses each stored Id for the comparison, so a stored Id that is not a Guid
                    // throws here.
                    var oldMenu = oldMenus.FirstOrDefault(w => Guid.Parse(w.Id) == model.Id);
                    if (oldMenu != null)
                    {
                        oldMenu.MenuHeading = model.MenuHeading;
                        oldMenu.Content = model.Content;
                        oldMenu.MenuTitle = model.MenuTitle;
                        oldMenu.Page = model.Page;
                        oldMenu.NavigationUrl = model.NavigationUrl;
                        oldMenu.SeoUrl = model.SeoUrl;
                        oldMenu.DisplayOrder = model.DisplayOrder;
                        oldMenu.IncludeInSitemap = model.IncludeInSitemap;
                        oldMenu.Status = 1;
                        oldMenu.UpdatedBy = _currentUserService.UserId;
                        // The shared dt overwrites the UpdatedOn set by the marking loop above, so
                        // revived items carry the same timestamp as newly added ones.
                        oldMenu.UpdatedOn = dt;
                    }
                    else
                    {
                        // An item with no stored match gets a fresh Guid, and the model's own Id
                        // is not used.
                        var childMenu = new CmsMenuManagement()
                        {
                            Id = Guid.NewGuid().ToString(),
                            MenuId = entity.Id,
                            MenuHeading = model.MenuHeading,
                            Content = model.Content,
                            MenuTitle = model.MenuTitle,
                            Page = model.Page,
                            NavigationUrl = model.NavigationUrl,
                            SeoUrl = model.SeoUrl,
                            DisplayOrder = model.DisplayOrder,
                            IncludeInSitemap = model.IncludeInSitemap,
                            Status = 1,
                            CreatedBy = _currentUserService.UserId,
                            CreatedOn = dt,
                            UpdatedBy = _currentUserService.UserId,
                            UpdatedOn = dt
                        };
                        entities.Add(childMenu);
                    }
                    await _context.AddRangeAsync(entities);
                }
            }
            else
            {

                // On create every incoming item becomes a new active row tied to the parent
                // through MenuId, and all of them share the timestamp dt.
                foreach (var item in modelList)
                {
                    var childMenu = new CmsMenuManagement()
                    {
                        Id = Guid.NewGuid().ToString(),
                        MenuId = entity.Id,
                        MenuHeading = item.MenuHeading,
                        Content = item.Content,
                        MenuTitle = item.MenuTitle,
                        Page = item.Page,
                        NavigationUrl = item.NavigationUrl,
                        SeoUrl = item.SeoUrl,
                        DisplayOrder = item.DisplayOrder,
                        IncludeInSitemap = item.IncludeInSitemap,
                        Status = 1,
                        CreatedBy = _currentUserService.UserId,
                        CreatedOn = dt,
                        UpdatedBy = _currentUserService.UserId,
                        UpdatedOn = dt
                    };
                    entities.Add(childMenu);
                }
                await _context.AddRangeAsync(entities);
            }
        }
        public async Task<ResponseData<List<CmsMenuListModel>>> GetMenuListAsync()
        {
            var result = new ResponseData<List<CmsMenuListModel>>();
            try
            {
                // Selects active items that belong to a menu and are flagged for the top or bottom
                // bar, sorted by DisplayOrder. The item's own Id is put into MenuId, and Page is
                // put into CategoryObj.
                result.Data = await _context.CmsMenuManagement.Where(w => w.Status == 1 && w.MenuId != null && (w.ShowAtTheBottom == 1 || w.ShowAtTheTop == 1)).Select(w => new CmsMenuListModel
                {
                    MenuId = w.Id,
                    Name = w.MenuTitle,
                    ShowAtTheBottom = w.ShowAtTheBottom.Value,
                    ShowAtTheTop = w.ShowAtTheTop.Value,
                    DisplayOrder = w.DisplayOrder.Value,
                    NavigationUrl = w.NavigationUrl.Value,
                    CategoryObj = w.Page,
                }).OrderBy(o => o.DisplayOrder).ToListAsync();
                // The result is serialized before Status and Message are set, so the logged JSON
                // shows the item data with those two fields still at their defaults.
                _logger.LogWarning(JsonConvert.SerializeObject(result));
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
        public async Task<ResponseData<List<CmsMenuListModel>>> GetSitemapLinksAsync()
        {
            var result = new ResponseData<List<CmsMenuListModel>>();
            try
            {
                // Returns active menu items flagged IncludeInSitemap == 1, with only Name and
                // SeoUrl filled in and sorted by SeoUrl so the sitemap order stays stable.
                result.Data = await _context.CmsMenuManagement.Where(w => w.MenuId != null && w.Status == 1
                && w.IncludeInSitemap == 1).Select(w => new CmsMenuListModel
                {
                    Name = w.MenuTitle,
                    SeoUrl = w.SeoUrl,
                }).OrderBy(o => o.SeoUrl).ToListAsync();
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
    }
}
