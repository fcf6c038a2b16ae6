/*
 * View models for the back office. Most edit models inherit BaseModel, use a Guid Id and, where a
 * page has pictures, take IFormFile uploads next to a URL string. Each list model is one grid row
 * with a string Id and a Utility enum for status or type. Ids, flags and multi-value fields change
 * type between these models and the entities, for example Guid against string and List<string>
 * against one string, so mapping has to convert them.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using Utility;

namespace FenteVex_Model.Models
{
    /// <summary>
    /// Holds only Active; the list models write Utility.Status in full, so they never bind to this
    /// enum.
    /// </summary>
    public enum Status
    {
        Active = 1
    }

    public class AboutUsModel : BaseModel
    {
        /// <summary>
        /// A Guid, while AuditEntity.Id is a string, so saving and loading convert between them.
        /// </summary>
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string MemberId { get; set; }
        public string SeoURL { get; set; }
        public int DisplayOrder { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string PageFooter { get; set; }
        public string PopupContent { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        /// <summary>
        /// A list here, but stored in the AboutUs entity as one string.
        /// </summary>
        public List<string> ShowOnPage { get; set; }
        /// <summary>
        /// IFormFile binds only from a multipart form post, so from other request bodies it stays
        /// null; BannerURL and BannerName are plain strings beside it.
        /// </summary>
        public IFormFile BannerImage { get; set; }
        public string BannerURL { get; set; }
        public string BannerName { get; set; }
    }

    /// <summary>
    /// A grid row with a string Id and a nullable UpdatedOn that stays null for rows never edited.
    /// </summary>
    public class AboutUsListModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// An enum, while the entity stores a short, so a short column has to be cast to fill it.
        /// </summary>
        public Utility.Status Status { get; set; }
    }

    public class UserModel
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Password is a plain string on the model, and UserModel is the only one of these types
        /// that carries one.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// One role name per user here, while the AspNetUsers entity holds a collection of role
        /// links.
        /// </summary>
        public string Role { get; set; }
        /// <summary>
        /// A short here but Utility.Status in UserListModel.
        /// </summary>
        public short Status { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }

    public class UserListModel
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Role { get; set; }
        public Utility.Status Status { get; set; }
    }
}

namespace FenteVex_Model.Models.DashboardModel
{
    /// <summary>
    /// Percentage is an int, so a share that isn't whole can't be held exactly: 3 inactive of 8 is
    /// 37.5 percent, which this field can't store.
    /// </summary>
    public class DashboardModel
    {
        public int Active { get; set; }
        public int InActive { get; set; }
        public int Percentage { get; set; }
    }
}

namespace FenteVex_Model.Models.Roles
{
    /// <summary>
    /// A grid row for a role, whose status comes from AspNetRoles.Status, a short.
    /// </summary>
    public class RoleListModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public Utility.Status Status { get; set; }
    }

    /// <summary>
    /// Has no status field, unlike the AdminAccess entity it mirrors.
    /// </summary>
    public class AdminAccessModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }
}

namespace FenteVex_Model.Models.SiteSettings
{
    using System;
    using Utility;

    /// <summary>
    /// SiteKey and Value form one key-value setting, and ContentType is a plain string beside them.
    /// </summary>
    public class SiteSettingsModel : BaseModel
    {
        public Guid Id { get; set; }
        public string SiteKey { get; set; }
        public string Value { get; set; }
        public string ContentType { get; set; }
    }

    public class SiteSettingsListModel
    {
        public string Id { get; set; }
        public string SiteKey { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }
}

namespace FenteVex_Model.Models.Blogs
{
    using Microsoft.AspNetCore.Http;
    using System;
    using Utility;

    public class BlogCategoryModel : BaseModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class BlogCategoryListModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }

    public class BlogModel : BaseModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string AuthorName { get; set; }
        /// <summary>
        /// A Guid, while the Blogs entity links its category through the string BlogCategoryId.
        /// </summary>
        public Guid CategoryId { get; set; }
        public string Content { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        public int DisplayOrder { get; set; }
        public string SeoURL { get; set; }
        /// <summary>
        /// IsFistShow matches the short type of Blogs.IsFirstShow.
        /// </summary>
        public short IsFistShow { get; set; }
        public string HashTags { get; set; }
        public IFormFile BannerImage { get; set; }
        public string BannerURL { get; set; }
        public string BannerName { get; set; }
    }

    public class BlogListModel
    {
        public string Id { get; set; }
        /// <summary>
        /// Carries the category's name, where BlogModel carries its Guid id.
        /// </summary>
        public string CategoryName { get; set; }
        public string Title { get; set; }
        public string AuthorName { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }
}

namespace FenteVex_Model.Models.CMS
{
    using Microsoft.AspNetCore.Http;
    using System;
    using System.Collections.Generic;
    using Utility;

    public class CmsModel : BaseModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string MenuTitle { get; set; }
        public string MenuContent { get; set; }
        public string BannerContent { get; set; }
        public string BannerFooterTitle { get; set; }
        public string HowItWorksContent { get; set; }
        public string PageContent { get; set; }
        public string ReviewContent { get; set; }
        public string ReviewTitle { get; set; }
        public string PageFooter { get; set; }
        public short PageType { get; set; }
        public int DisplayOrder { get; set; }
        public string SeoUrl { get; set; }
        public short ShowInMobile { get; set; }
        public short ShowInDesktop { get; set; }
        public short ShowOnHome { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string ParentPages { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        /// <summary>
        /// A list here but stored in Cmsmanagement as one string; CmsModel has no CheckPointsTabs
        /// field.
        /// </summary>
        public List<string> SectionDisplayOrder { get; set; }
        /// <summary>
        /// Two separate uploads, each with its own URL string.
        /// </summary>
        public IFormFile BannerImage { get; set; }
        public IFormFile ReviewImage { get; set; }
        public string BannerImageUrl { get; set; }
        public string ReviewImageUrl { get; set; }
    }

    public class CmsListModel
    {
        public string Id { get; set; }
        public string SeoURL { get; set; }
        public string PageTitle { get; set; }
        /// <summary>
        /// Typed as the CmsPageType enum, while the entity stores PageType as a short.
        /// </summary>
        public CmsPageType PageType { get; set; }
        public string Page { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }

    public class CmsMenuModel : BaseModel
    {
        public Guid Id { get; set; }
        public string CmsPage { get; set; }
        /// <summary>
        /// Starts as an empty list, not null, so a new model can take items at once.
        /// </summary>
        public List<MenuItems> MenuItems { get; set; } = new List<MenuItems>();
    }

    public class MenuItems
    {
        public Guid Id { get; set; }
        public string MenuHeading { get; set; }
        public string Content { get; set; }
        public string MenuTitle { get; set; }
        public string Page { get; set; }
        /// <summary>
        /// Non-nullable, while CmsMenuManagement.NavigationUrl is short?.
        /// </summary>
        public short NavigationUrl { get; set; }
        public string SeoUrl { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// A short flag, the same type the entity stores.
        /// </summary>
        public short IncludeInSitemap { get; set; }
    }

    public class MenuListModel
    {
        public string Id { get; set; }
        public string CmsPage { get; set; }
        public Utility.Status Status { get; set; }
    }
}

namespace FenteVex_Model.Models.CmsTab
{
    using System;
    using System.Collections.Generic;
    using Utility;

    public class CmsTabModel : BaseModel
    {
        public Guid Id { get; set; }
        public string Header { get; set; }
        /// <summary>
        /// A Guid pointing at the CMS page, where the entity's CmsId is a string.
        /// </summary>
        public Guid CmsId { get; set; }
        public short TabType { get; set; }
        public List<TabListItems> CmsTabItems { get; set; } = new List<TabListItems>();
    }

    public class TabListItems
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Non-nullable, while CmsTabItems.DisplayOrder is int?, so a null order can't come through
        /// unchanged.
        /// </summary>
        public int DisplayOrder { get; set; }
    }

    public class CmsTabListModel
    {
        public string Id { get; set; }
        /// <summary>
        /// TabType is an enum here, but the entity stores it as a short.
        /// </summary>
        public TabType TabType { get; set; }
        public string PageTitle { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }
}

namespace FenteVex_Model.Models.Faq
{
    using System;
    using Utility;

    public class FaqModel : BaseModel
    {
        public Guid Id { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        /// <summary>
        /// A plain string, matching FaqManagement.Category, with no link to FaqCategory.
        /// </summary>
        public string Category { get; set; }
        public short FaqType { get; set; }
    }

    public class FaqListModel
    {
        public string Id { get; set; }
        public string Question { get; set; }
        /// <summary>
        /// The FaqType enum here, but a short in FaqModel and in the entity.
        /// </summary>
        public FaqType FaqType { get; set; }
        public string Category { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }

    public class FaqCategoryModel : BaseModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class FaqCategoryListModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Utility.Status Status { get; set; }
    }
}

namespace FenteVex_Model.Models.SliderMaster
{
    using Microsoft.AspNetCore.Http;
    using System;
    using System.Collections.Generic;
    using Utility;

    public class SliderMasterModel : BaseModel
    {
        public Guid Id { get; set; }
        public string ReferencePageKey { get; set; }
        public string Header { get; set; }
        public short DisplayType { get; set; }
        public short SliderType { get; set; }
        /// <summary>
        /// Starts as an empty list, like the other child lists here.
        /// </summary>
        public List<SliderListItems> SliderItems { get; set; } = new List<SliderListItems>();
    }

    public class SliderListItems
    {
        public Guid Id { get; set; }
        public string Content { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// Each slide has its own upload and URL.
        /// </summary>
        public IFormFile SliderItemsImage { get; set; }
        public string SlideItemsImageUrl { get; set; }
    }

    public class SliderListModel
    {
        public string Id { get; set; }
        public string ReferencePageKey { get; set; }
        /// <summary>
        /// Typed as the SliderDisplayType enum, while SliderMaster has no column of this name and
        /// holds DisplayType as a short.
        /// </summary>
        public SliderDisplayType ContentDisplay { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Utility.Status Status { get; set; }
    }
}
