/*
 * Entity classes that FertiltyContext maps to tables. Most content types inherit AuditEntity's
 * string Id, short Status and nullable created and updated stamps; AspNetUsers, AspNetRoles,
 * AdminAccess and MenuMaster declare their own fields instead. Flags and statuses are stored as
 * short. A parent-child link is either a navigation that EF Core pairs with a matching foreign key
 * property or a bare string id with no navigation.
 */
using System;
using System.Collections.Generic;

namespace FenteVex_Data.Entity
{
    /// <summary>
    /// The status values the content tables store, under the name BlogService gives them.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// A stored short cast to this enum keeps its number: (Status)1 is Active, while a value
        /// such as 2 casts without error but matches neither name.
        /// </summary>
        InActive = 0,
        Active = 1
    }

    /// <summary>
    /// The class is abstract and has no DbSet, so its properties become columns of each derived
    /// table, and Id is the key by EF Core's naming convention.
    /// </summary>
    public abstract class AuditEntity
    {
        public string Id { get; set; }
        public short Status { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// These are nullable, so a row that was never stamped holds null rather than a default
        /// date.
        /// </summary>
        public DateTime? CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }

    /// <summary>
    /// Identity's user table, read and soft-deleted here beside UserManager.
    /// </summary>
    public class AspNetUsers
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string NormalizedUserName { get; set; }
        public string Email { get; set; }
        public string NormalizedEmail { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public short Status { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// This is tied to AspNetUserRoles.UserId in FertiltyContext.OnModelCreating, and it stays
        /// null unless the query includes it.
        /// </summary>
        public ICollection<AspNetUserRoles> AspNetUserRoles { get; set; }
    }

    public class AspNetRoles
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public short Status { get; set; }
    }

    /// <summary>
    /// A join row with no Id; its key is the UserId and RoleId pair set in FertiltyContext.
    /// </summary>
    public class AspNetUserRoles
    {
        public string UserId { get; set; }
        public string RoleId { get; set; }
        /// <summary>
        /// EF Core pairs this navigation with RoleId by convention: the navigation name plus the
        /// key name.
        /// </summary>
        public AspNetRoles Role { get; set; }
    }

    /// <summary>
    /// An area of the back office that roles can be given.
    /// </summary>
    public class AdminAccess
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
        public short Status { get; set; }
    }

    public class BlogCategory : AuditEntity
    {
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class Blogs : AuditEntity
    {
        public string Title { get; set; }
        public string AuthorName { get; set; }
        /// <summary>
        /// The same naming convention pairs this with the BlogCategory navigation, so a blog row
        /// points at one category.
        /// </summary>
        public string BlogCategoryId { get; set; }
        public BlogCategory BlogCategory { get; set; }
        public string Content { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
        /// <summary>
        /// Not nullable, unlike the audit stamps, so every blog row carries a post date.
        /// </summary>
        public DateTime PostDate { get; set; }
        public short IsFirstShow { get; set; }
        public string SeoUrl { get; set; }
        public int DisplayOrder { get; set; }
        public string HashTags { get; set; }
    }

    public class AboutUs : AuditEntity
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string MemberId { get; set; }
        public string SeoUrl { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// Held as one string, while AboutUsModel carries the same field as List&lt;string&gt;, so
        /// mapping between them has to convert it.
        /// </summary>
        public string ShowOnPage { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string PageFooter { get; set; }
        public string PopupContent { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
    }

    public class Cmsmanagement : AuditEntity
    {
        public string Title { get; set; }
        public string PageKey { get; set; }
        public string MenuTitle { get; set; }
        public string MenuContent { get; set; }
        public string BannerContent { get; set; }
        public string BannerFooterTitle { get; set; }
        public string CheckPointsTabs { get; set; }
        public string HowItWorksContent { get; set; }
        public string PageContent { get; set; }
        public string ReviewContent { get; set; }
        public string ReviewTitle { get; set; }
        public string PageFooter { get; set; }
        public short PageType { get; set; }
        public int DisplayOrder { get; set; }
        public string SeoUrl { get; set; }
        /// <summary>
        /// Stored as one string, while CmsModel has it as List&lt;string&gt;.
        /// </summary>
        public string SectionDisplayOrder { get; set; }
        /// <summary>
        /// The show flags are shorts here but bools in CmsApiModel and CmsMenuListModel.
        /// </summary>
        public short ShowInMobile { get; set; }
        public short ShowInDesktop { get; set; }
        public short ShowOnHome { get; set; }
        public string ParentPages { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string OgTitle { get; set; }
        public string OgDescription { get; set; }
        public string TwitterTitle { get; set; }
        public string TwitterDescription { get; set; }
    }

    /// <summary>
    /// A stored image; ItemType tells what kind of record ReferenceId points at.
    /// </summary>
    public class ImageManagement : AuditEntity
    {
        /// <summary>
        /// A plain string with no navigation, so EF Core models no relationship; which table it
        /// refers to depends on ItemType.
        /// </summary>
        public string ReferenceId { get; set; }
        public short ItemType { get; set; }
        public string Name { get; set; }
        public string FileType { get; set; }
        public string Url { get; set; }
    }

    public class SliderMaster : AuditEntity
    {
        public string ReferencePageKey { get; set; }
        public string Header { get; set; }
        public short DisplayType { get; set; }
        public short SliderType { get; set; }
        /// <summary>
        /// Convention pairs this with SliderItems.SliderMasterId and its SliderMaster navigation.
        /// </summary>
        public ICollection<SliderItems> SliderItems { get; set; }
    }

    public class SliderItems : AuditEntity
    {
        public string SliderMasterId { get; set; }
        public SliderMaster SliderMaster { get; set; }
        public string Content { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class CmsTabManagement : AuditEntity
    {
        public string Header { get; set; }
        /// <summary>
        /// CmsId together with the Cms navigation forms a convention foreign key to Cmsmanagement.
        /// </summary>
        public string CmsId { get; set; }
        public Cmsmanagement Cms { get; set; }
        public short TabType { get; set; }
        public ICollection<CmsTabItems> CmsTabItems { get; set; }
    }

    public class CmsTabItems : AuditEntity
    {
        public string TabId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Nullable here but int in TabListItems and TabItemApiModel, so a null order needs a value
        /// when mapped.
        /// </summary>
        public int? DisplayOrder { get; set; }
    }

    public class FaqCategory : AuditEntity
    {
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class FaqManagement : AuditEntity
    {
        public string Question { get; set; }
        public string Answer { get; set; }
        /// <summary>
        /// A plain string, not a foreign key: nothing in the model ties it to FaqCategory.
        /// </summary>
        public string Category { get; set; }
        public short FaqType { get; set; }
    }

    public class MenuMaster
    {
        public string Id { get; set; }
        public string CmsPage { get; set; }
        public short Status { get; set; }
    }

    public class CmsMenuManagement : AuditEntity
    {
        /// <summary>
        /// A bare string with no navigation, so no relationship to MenuMaster is modeled.
        /// </summary>
        public string MenuId { get; set; }
        public string MenuHeading { get; set; }
        public string MenuTitle { get; set; }
        public string Content { get; set; }
        public string Page { get; set; }
        /// <summary>
        /// These are nullable shorts, while CmsMenuListModel and MenuItems use non-nullable ones,
        /// so null has to become a value on the way out.
        /// </summary>
        public short? NavigationUrl { get; set; }
        public string SeoUrl { get; set; }
        public int? DisplayOrder { get; set; }
        public short IncludeInSitemap { get; set; }
        public short? ShowAtTheTop { get; set; }
        public short? ShowAtTheBottom { get; set; }
    }

    public class SiteSettings : AuditEntity
    {
        public string SiteKey { get; set; }
        public string Value { get; set; }
        public string ContentType { get; set; }
    }
}
