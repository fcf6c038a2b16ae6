/*
 * Turns a DataTables-style request into a chained LINQ ordering for admin list queries.
 * EntitySortByDatatableParam first sorts the query by a constant key so that it becomes an
 * IOrderedQueryable. Then, for each requested order entry, it builds a string from the column's
 * data name, adding " DESC" when the entry is descending, and passes that string to a callback
 * supplied by the caller. Each per-model field sort method has the right signature for that
 * callback: it lowercases the string, matches it against a fixed list of column names and their
 * "desc" forms, and appends ThenBy or ThenByDescending on the matching property. A string that
 * none of them recognises leaves the query unchanged, so an unsupported column is ignored rather
 * than raising an error.
 */
using FenteVex_Model.Models;
using FenteVex_Model.Models.Blogs;
using FenteVex_Model.Models.CMS;
using FenteVex_Model.Models.CmsTab;
using FenteVex_Model.Models.Faq;
using FenteVex_Model.Models.Roles;
using FenteVex_Model.Models.SiteSettings;
using FenteVex_Model.Models.SliderMaster;
using System;
using System.Linq;
using Utility;
using ContentDisplay = Utility.SliderDisplayType;

namespace CybeVel.Helper
{
    /// <summary>
    /// Every member is static and works only on the query and strings passed in, so the class keeps
    /// no state between calls.
    /// </summary>
    public static class FieldSortingUtility
    {


        /// <summary>
        /// Entity Sort By Datatable Param
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="queryTable">queryTable</param>
        /// <param name="param">param</param>
        /// <param name="orderCall"></param>
        /// <returns></returns>
        public static IQueryable<TEntity> EntitySortByDatatableParam<TEntity>(
        this IQueryable<TEntity> queryTable,
        DTParameters param,
        Func<IOrderedQueryable<TEntity>, string, IOrderedQueryable<TEntity>> orderCall)
        {
            // Ordering by the constant 0 gives every row the same key, so this step does not
            // reorder anything by itself. It does produce an IOrderedQueryable, which the
            // callbacks need because ThenBy and ThenByDescending are only defined on an existing
            // ordering. As a result, the query returned is always ordered, even when no sort was
            // requested.
            var sortedTable = queryTable.AsQueryable().OrderBy(p => 0);

            // When the request carries no order entries, whether null or empty, the loop is
            // skipped. The query then comes back with only the constant key, and the final row
            // order is left to the data source.
            if (param.Order != null && param.Order.Length > 0)
            {
                // Entries are applied in the order they arrive, and each callback appends one more
                // ThenBy. The first entry is therefore the primary sort after the constant key,
                // and later entries only break ties. For example, orders on Name and then Status
                // give OrderBy(0).ThenBy(Name).ThenBy(Status).
                foreach (var order in param.Order)
                {
                    // order.Column is used as an index into param.Columns, so it must be inside
                    // that array's bounds or the indexer throws. Only a descending entry gets a
                    // suffix, taken from the enum member's name. With column data "Name" and Dir
                    // DESC, the string is "Name DESC", which the callbacks lower to "name desc".
                    // An ascending entry yields just "Name".
                    var orderBy = param.Columns[order.Column].Data +
                                  (order.Dir == DTOrderDir.DESC ? " " + order.Dir.ToString() : string.Empty);
                    // The callback receives the ordering built so far and must return it extended,
                    // not replaced. The field sort methods below fit this signature and return
                    // their input unchanged for names they do not know.
                    sortedTable = orderCall(sortedTable, orderBy);
                }
            }

            // Reassigning the parameter only changes the local variable, and the caller sees the
            // ordering through the return value. Because the return type is IQueryable, the caller
            // can go on to compose Where, Skip or Take.
            queryTable = sortedTable;
            return queryTable;
        }

        /// <summary>
        /// Site Settings Field Sort
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<SiteSettingsListModel> SiteSettingsFieldSort(IOrderedQueryable<SiteSettingsListModel> query, string sortOrder)
        {
            // A null or empty sort string skips every comparison and returns the query as given,
            // which is the same result an unmatched string produces.
            if (!string.IsNullOrEmpty(sortOrder))
            {
                // The input is lowercased and compared with lowercased names, so matching ignores
                // case. "SiteKey", "sitekey" and "SITEKEY" all select the ascending SiteKey
                // branch.
                sortOrder = sortOrder.ToLower();
                if ("SiteKey".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.SiteKey);
                }
                else if ("sitekey desc" == sortOrder)
                {
                    // This branch matches the string built from a DESC order entry once it is
                    // lowercased; for example, "SiteKey DESC" becomes "sitekey desc". The literal
                    // needs exactly one space before desc, which is the form
                    // EntitySortByDatatableParam builds.
                    return query.ThenByDescending(x => x.SiteKey);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    // Status is ordered by the property's own comparison, not by any display text
                    // the grid may show for it.
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            // Unrecognised column names fall through to this line, so a grid column not listed
            // above adds no sort key and keeps the ordering built from earlier entries.
            return query;
        }

        /// <summary>
        /// Role Field Sort
        /// </summary>
        /// <param name="query"></param>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        public static IOrderedQueryable<RoleListModel> RoleFieldSort(IOrderedQueryable<RoleListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                // Matching here works as in the other field sorts. Each branch returns at once, so
                // a single call appends at most one ThenBy, and a second sort column needs a
                // second call.
                sortOrder = sortOrder.ToLower();
                if ("Name".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Name);
                }
                else if ("name desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Name);
                }
                else if ("ShortDescription".ToLower() == sortOrder)
                {
                    // The grid column data must be "ShortDescription" in any case; a different
                    // column name for the same property would fall through unsorted.
                    return query.ThenBy(x => x.ShortDescription);
                }
                else if ("shortdescription desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.ShortDescription);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            // An unknown or empty name returns the ordering unchanged.
            return query;
        }

        /// <summary>
        /// User Field Sort
        /// </summary>
        /// <param name="query"></param>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        public static IOrderedQueryable<UserListModel> UserFieldSort(IOrderedQueryable<UserListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // FirstName and LastName are separate keys. Sorting by one does not add the other
                // as a tiebreaker, so rows with equal first names keep whatever order the earlier
                // keys left them in.
                if ("FirstName".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.FirstName);
                }
                else if ("firstname desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.FirstName);
                }
                else if ("LastName".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.LastName);
                }
                else if ("lastname desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.LastName);
                }
                else if ("Role".ToLower() == sortOrder)
                {
                    // The Role column sorts on the list model's Role property as it is, with no
                    // mapping applied.
                    return query.ThenBy(x => x.Role);
                }
                else if ("role desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Role);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }

        /// <summary>
        /// category field sort
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<BlogCategoryListModel> CategoryFieldSort(IOrderedQueryable<BlogCategoryListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // Name, UpdatedOn and Status are the only columns recognised for categories. Each
                // has an ascending form and a "desc" form, and the first match wins.
                if ("Name".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Name);
                }
                else if ("name desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Name);
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    // UpdatedOn is matched as "updatedon" after lowercasing, so grid column data
                    // of "UpdatedOn" in any case reaches this branch.
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }

        /// <summary>
        /// Blogs Field Sort
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<BlogListModel> BlogsFieldSort(IOrderedQueryable<BlogListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // Five columns are recognised for blogs. CategoryName and AuthorName sort on the
                // names carried by the list model itself.
                if ("CategoryName".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.CategoryName);
                }
                else if ("categoryname desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.CategoryName);
                }
                else if ("Title".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Title);
                }
                else if ("title desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Title);
                }
                else if ("AuthorName".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.AuthorName);
                }
                else if ("authorname desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.AuthorName);
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    // The UpdatedOn branches here behave exactly as in the other field sorts, so
                    // the same grid column name works across these list pages.
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }

        /// <summary>
        /// Adout us field soert
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<AboutUsListModel> AboutUsFieldSort(IOrderedQueryable<AboutUsListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // These branches match the About Us grid's Name, Designation, UpdatedOn and Status
                // columns. Any other name returns the query unchanged.
                if ("Name".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Name);
                }
                else if ("name desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Name);
                }
                else if ("Designation".ToLower() == sortOrder)
                {
                    // Designation sorts on the list model's property value directly.
                    return query.ThenBy(x => x.Designation);
                }
                else if ("designation desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Designation);
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }

        /// <summary>
        /// Cms field sort
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<CmsListModel> CmsUsFieldSort(IOrderedQueryable<CmsListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // PageTitle and SeoURL use column names that match their property names. PageType
                // is the exception handled below.
                if ("PageTitle".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.PageTitle);
                }
                else if ("pagetitle desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.PageTitle);
                }
                else if ("SeoURL".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.SeoURL);
                }
                else if ("seourl desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.SeoURL);
                }
                else if ("PageType".ToLower() == sortOrder)
                {
                    // The grid column name "PageType" maps to the Page property, so here the
                    // column data string and the property name differ. Renaming either side alone
                    // would stop this branch from matching.
                    return query.ThenBy(x => x.Page);
                }
                else if ("pagetype desc" == sortOrder)
                {
                    // The lambda parameter is named w here, but it plays the same role as x in the
                    // other branches.
                    return query.ThenByDescending(w => w.Page);
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }


        /// <summary>
        /// Slider Master field sort
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<SliderListModel> SliderMasterUsFieldSort(IOrderedQueryable<SliderListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // ReferencePageKey sorts on the stored key value, while ContentDisplay below sorts
                // on a derived label.
                if ("ReferencePageKey".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.ReferencePageKey);
                }
                else if ("referencepagekey desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.ReferencePageKey);
                }
                else if ("ContentDisplay".ToLower() == sortOrder)
                {
                    // This sorts by a label derived from ContentDisplay rather than by its numeric
                    // value, so rows come out in alphabetical label order: Content Slider, Counter
                    // Slider, Footer Slider, Header Slider, then Testimonials. Any value other
                    // than the four named members maps to "Testimonials". On the right of each
                    // comparison, ContentDisplay is the alias for Utility.SliderDisplayType, while
                    // e.ContentDisplay is the model's property. Both sides are cast to int before
                    // they are compared.
                    return query.ThenBy(e =>
                            ((int)e.ContentDisplay == (int)ContentDisplay.HeaderSlider ? "Header Slider" :
                            ((int)e.ContentDisplay == (int)ContentDisplay.FooterSlider ? "Footer Slider" :
                            ((int)e.ContentDisplay == (int)ContentDisplay.ContentSlider ? "Content Slider" :
                            ((int)e.ContentDisplay == (int)ContentDisplay.CounterSlider ? "Counter Slider" :
                            "Testimonials")))));
                }
                else if ("contentdisplay desc" == sortOrder)
                {
                    // This repeats the ascending label mapping. The two conditional chains must be
                    // edited together, or the descending order would stop being the exact reverse
                    // of the ascending one.
                    return query.ThenByDescending(e =>
                                ((int)e.ContentDisplay == (int)ContentDisplay.HeaderSlider ? "Header Slider" :
                                ((int)e.ContentDisplay == (int)ContentDisplay.FooterSlider ? "Footer Slider" :
                                ((int)e.ContentDisplay == (int)ContentDisplay.ContentSlider ? "Content Slider" :
                                ((int)e.ContentDisplay == (int)ContentDisplay.CounterSlider ? "Counter Slider" :
                                "Testimonials")))));
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    // UpdatedOn and Status here work as in the other field sorts, with no label
                    // mapping.
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }

        /// <summary>
        /// Cms Tab Sort
        /// </summary>
        /// <param name="query"></param>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        public static IOrderedQueryable<CmsTabListModel> CmsTabFieldSort(IOrderedQueryable<CmsTabListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // TabType is ordered by the property's own value rather than by a label, unlike
                // ContentDisplay in the slider sort.
                if ("TabType".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.TabType);
                }
                else if ("tabtype desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.TabType);
                }
                else if ("PageTitle".ToLower() == sortOrder)
                {
                    // The PageTitle column uses the same name as in the CMS page sort, so both
                    // grids can send the same column data string.
                    return query.ThenBy(x => x.PageTitle);
                }
                else if ("pagetitle desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.PageTitle);
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }


        /// <summary>
        /// Faq Field Sort
        /// </summary>
        /// <param name="query"></param>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        public static IOrderedQueryable<FaqListModel> FaqFieldSort(IOrderedQueryable<FaqListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // Five columns are recognised for FAQs: Question, FaqType, Category, UpdatedOn and
                // Status.
                if ("Question".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Question);
                }
                else if ("question desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Question);
                }
                else if ("FaqType".ToLower() == sortOrder)
                {
                    // FaqType is ordered by the property's own value, with no label mapping like
                    // the one used for slider display types.
                    return query.ThenBy(x => x.FaqType);
                }
                else if ("faqtype desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.FaqType);
                }
                else if ("Category".ToLower() == sortOrder)
                {
                    // Category sorts on the list model's Category property directly.
                    return query.ThenBy(x => x.Category);
                }
                else if ("category desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Category);
                }
                else if ("UpdatedOn".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.UpdatedOn);
                }
                else if ("updatedon desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.UpdatedOn);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }


        /// <summary>
        /// Cms Menu Sort
        /// </summary>
        /// <param name="query"></param>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        public static IOrderedQueryable<MenuListModel> CmsMenuFieldSort(IOrderedQueryable<MenuListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // Only CmsPage and Status are sortable for menus, so any other column leaves the
                // menu list in the order earlier keys gave it.
                if ("CmsPage".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.CmsPage);
                }
                else if ("cmspage desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.CmsPage);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            return query;
        }


        /// <summary>
        /// Faq category field sort
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <returns></returns>
        public static IOrderedQueryable<FaqCategoryListModel> FaqCategoryFieldSort(IOrderedQueryable<FaqCategoryListModel> query, string sortOrder)
        {
            if (!string.IsNullOrEmpty(sortOrder))
            {
                sortOrder = sortOrder.ToLower();
                // FAQ categories recognise only Name and Status. The matching rules are the same
                // as in the other field sorts: case is ignored, and a "desc" suffix needs exactly
                // one space.
                if ("Name".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Name);
                }
                else if ("name desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Name);
                }
                else if ("Status".ToLower() == sortOrder)
                {
                    return query.ThenBy(x => x.Status);
                }
                else if ("status desc" == sortOrder)
                {
                    return query.ThenByDescending(x => x.Status);
                }
            }
            // An unmatched, null or empty sort string returns the ordering unchanged.
            return query;
        }
    }
}
