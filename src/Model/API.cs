/*
 * Request and response shapes for the public site's API. The filter types carry a keyword and
 * paging that starts at page 1 with 10 items. The blog, about-us, slider, tab, FAQ, CMS, search,
 * sitemap and setting types flatten entity rows into string ids, bool flags and image URLs, and
 * nest child lists where a page needs them. The detail blog type extends the list type, so every
 * list field also appears on a detail.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;

namespace FenteVex_Model.API
{
    public class BlogFilterModel
    {
        public string SearchKeyword { get; set; }
        public string Category { get; set; }
        public string AuthorName { get; set; }
        /// <summary>
        /// Paging is one-based, so a request that omits paging gets the first page of 10.
        /// </summary>
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }

    public class SearchFilterModel
    {
        public string SearchKeyword { get; set; }
        public int PageNumber { get; set; } = 1;
        /// <summary>
        /// Same paging defaults as BlogFilterModel, without the category and author filters.
        /// </summary>
        public int PageSize { get; set; } = 10;
    }

    public class BlogListApiModel
    {
        public string Id { get; set; }
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string Title { get; set; }
        public DateTime PostDate { get; set; }
        public string SeoUrl { get; set; }
        public string Content { get; set; }
        public string AuthorName { get; set; }
        public string BannerUrl { get; set; }
    }

    /// <summary>
    /// Inherits every BlogListApiModel field, so a detail already carries its category, banner and
    /// post date, then adds SEO fields, neighbor links and more blogs.
    /// </summary>
    public class BlogDetailApiModel : BlogListApiModel
    {
        public int DisplayOrder { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        public string HashTags { get; set; }
        public string PreviousPageUrl { get; set; }
        public string NextPageUrl { get; set; }
        /// <summary>
        /// Related blogs use the lighter list shape, not the detail shape, so they carry no SEO
        /// fields or neighbor links of their own.
        /// </summary>
        public List<BlogListApiModel> MoreBlogList { get; set; }
    }

    public class BlogInitialModel
    {
        public BlogDetailApiModel BlogDetailApiModel { get; set; }
        /// <summary>
        /// SelectListItem comes from ASP.NET Core MVC's rendering namespace, which ties this model
        /// to that package.
        /// </summary>
        public List<SelectListItem> CategoryList { get; set; }
    }

    public class AboutUsApiModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        /// <summary>
        /// This field is Content here, where the AboutUs entity calls it Description.
        /// </summary>
        public string Content { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string MemberId { get; set; }
        /// <summary>
        /// DispalyOrder is the name callers see, and the entity's DisplayOrder maps onto it.
        /// </summary>
        public int DispalyOrder { get; set; }
        public string SeoUrl { get; set; }
        public string PopupContent { get; set; }
        public string PageFooter { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        /// <summary>
        /// The AboutUs entity has no image column, so this URL comes from outside that row.
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// Reuses the slide item shape, so an about-us page can carry slides with their image URLs.
        /// </summary>
        public List<SliderItemsApiModel> SlidesItems { get; set; }
    }

    public class AboutsUsDetailApiModel
    {
        public AboutUsApiModel Details { get; set; }
        public List<AboutUsApiModel> OtherAboutUs { get; set; }
    }

    public class SliderApiModel
    {
        public string Id { get; set; }
        public string Header { get; set; }
        /// <summary>
        /// DisplayType and SliderType stay raw shorts here, as in SliderMaster.
        /// </summary>
        public short DisplayType { get; set; }
        public short SliderType { get; set; }
        /// <summary>
        /// Holds the child rows of one slider, as the entity's SliderItems collection does.
        /// </summary>
        public List<SliderItemsApiModel> Slides { get; set; }
    }

    public class SliderItemsApiModel
    {
        public string Id { get; set; }
        public string Content { get; set; }
        public int DisaplyOrder { get; set; }
        public string SliderImageUrl { get; set; }
    }

    public class TabApiModel
    {
        public string Id { get; set; }
        public string Header { get; set; }
        public short TabType { get; set; }
        public List<TabItemApiModel> Tabs { get; set; }
    }

    public class TabItemApiModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int DisaplyOrder { get; set; }
    }

    /// <summary>
    /// One FAQ category with its questions; DisplayOrder orders the categories, not the items,
    /// which have no order field.
    /// </summary>
    public class FaqApiModel
    {
        public string Category { get; set; }
        public int DisplayOrder { get; set; }
        public List<FaqItemsApiModel> FaqItems { get; set; }
    }

    public class FaqItemsApiModel
    {
        public string Id { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        public short FaqType { get; set; }
    }

    public class CmsApiModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string MenuTitle { get; set; }
        public string MenuContent { get; set; }
        /// <summary>
        /// Bools here, while Cmsmanagement stores ShowInMobile and ShowInDesktop as shorts.
        /// </summary>
        public bool ShowOnMobile { get; set; }
        public bool ShowInDesktop { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string BannerContent { get; set; }
        public string BannerFooterTitle { get; set; }
        public string CheckPointsTabs { get; set; }
        public string HowItWorksContent { get; set; }
        public string PageContent { get; set; }
        public string PageKey { get; set; }
        public string PageFooter { get; set; }
        public string ReviewContent { get; set; }
        public string ReviewTitle { get; set; }
        public int DisplayOrder { get; set; }
        public string SectionDisplayOrder { get; set; }
        public string SeoUrl { get; set; }
        public short PageType { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        /// <summary>
        /// Neither URL is a Cmsmanagement column, so both come from outside the page row.
        /// </summary>
        public string BannerUrl { get; set; }
        public string ReviewUrl { get; set; }
    }

    /// <summary>
    /// One menu entry: a CMS page (CmsService) or a menu item (CmsMenuService).
    /// </summary>
    public class CmsMenuListModel
    {
        public string Id { get; set; }
        public string MenuId { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string SeoUrl { get; set; }
        public string Content { get; set; }
        public string PageKey { get; set; }
        public short PageType { get; set; }
        public bool ShowOnMobile { get; set; }
        public bool ShowOnDesktop { get; set; }
        public bool ShowOnHome { get; set; }
        /// <summary>
        /// ShowAtTheTop and ShowAtTheBottom stay shorts, but the show-on flags above are bools.
        /// </summary>
        public short ShowAtTheTop { get; set; }
        public short ShowAtTheBottom { get; set; }
        public int DisplayOrder { get; set; }
        public short NavigationUrl { get; set; }
        /// <summary>
        /// CategoryObj is a string, not a nested object.
        /// </summary>
        public string CategoryObj { get; set; }
    }

    public class SearchListApiModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// PageType lets one result list mix kinds of pages.
        /// </summary>
        public short PageType { get; set; }
        public string Content { get; set; }
    }

    public class SitemapApiModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string SeoURL { get; set; }
        /// <summary>
        /// PageType and ParentId let a flat list of pages describe a hierarchy by parent id.
        /// </summary>
        public short PageType { get; set; }
        public string ParentId { get; set; }
    }

    public class SiteListModel
    {
        public string Id { get; set; }
        public string SiteKey { get; set; }
        public string Value { get; set; }
    }
}
