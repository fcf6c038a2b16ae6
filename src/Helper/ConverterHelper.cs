/*
 * Translates between the web-facing model classes and the database entity classes for site
 * settings, blogs, about-us pages, CMS pages, sliders, CMS tabs, FAQs and menus, one pair of
 * extension methods per type. ConvertToDb builds a new entity from a model and ConvertToModel
 * builds a new model from an entity; neither changes its input or touches any shared state. Models
 * carry identifiers as Guid while entities store them as strings, so every ConvertToDb writes
 * Guid.ToString() and every ConvertToModel reads with Guid.Parse. Some ConvertToDb methods also
 * derive fields, such as SEO URLs, page keys and a post date, instead of copying them from the
 * model.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.Models;
using FenteVex_Model.Models.SiteSettings;
using System;

using BlogCategory = FenteVex_Data.Entity.BlogCategory;
using BlogCategoryModel = FenteVex_Model.Models.Blogs.BlogCategoryModel;
using BlogModel = FenteVex_Model.Models.Blogs.BlogModel;
using Blogs = FenteVex_Data.Entity.Blogs;
using Cmsmanagement = FenteVex_Data.Entity.Cmsmanagement;
using CmsModel = FenteVex_Model.Models.CMS.CmsModel;
using CmsTabModel = FenteVex_Model.Models.CmsTab.CmsTabModel;
using SliderMasterModel = FenteVex_Model.Models.SliderMaster.SliderMasterModel;
using SliderMaster = FenteVex_Data.Entity.SliderMaster;
using FaqManagement = FenteVex_Data.Entity.FaqManagement;
using FaqModel = FenteVex_Model.Models.Faq.FaqModel;
using FaqCategory = FenteVex_Data.Entity.FaqCategory;
using FaqCategoryModel = FenteVex_Model.Models.Faq.FaqCategoryModel;
using CmsMenuModel = FenteVex_Model.Models.CMS.CmsMenuModel;
using MenuMaster = FenteVex_Data.Entity.MenuMaster;


namespace CybeVel.Helper
{
    /// <summary>
    /// The overloads are told apart only by the static type of the receiver, so calling ConvertToDb
    /// on a model picks the matching entity type at compile time; a receiver of an unlisted type
    /// will not compile rather than fall back to a general overload.
    /// </summary>
    public static class ConverterHelper
    {
        /// <summary>
        /// Copies every site-setting field one to one; the only change is the Id, which becomes its
        /// default string form, for example a Guid prints as 36 lowercase hex digits with hyphens.
        /// </summary>
        public static SiteSettings ConvertToDb(this SiteSettingsModel model)
        {
            // A null receiver reaches this initializer as a null model, and the first property
            // read throws NullReferenceException; the same holds for every converter in this
            // class.
            return new SiteSettings()
            {
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                Id = model.Id.ToString(),
                SiteKey = model.SiteKey,
                Status = model.Status,
                UpdatedOn =  model.UpdatedOn,
                Value = model.Value,
                ContentType = model.ContentType,
            };
        }
        /// <summary>
        /// Reverses ConvertToDb field for field, so a model converted to an entity and back keeps
        /// the same Guid and values.
        /// </summary>
        public static SiteSettingsModel ConvertToModel(this SiteSettings entity)
        {
            // Guid.Parse throws ArgumentNullException when entity.Id is null and FormatException
            // when it is not a Guid string, so a stored row with an id written by other code in a
            // different shape fails here rather than yielding a model.
            return new SiteSettingsModel()
            {
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                Id = Guid.Parse(entity.Id),
                Status = entity.Status,
                CreatedOn = entity.CreatedOn,
                SiteKey = entity.SiteKey,
                Value = entity.Value,
                ContentType = entity.ContentType
            };
        }


        #region Blog 

        /// <summary>
        /// Category mapping is a plain copy of audit fields, name and DisplayOrder, plus the
        /// Guid-to-string Id conversion.
        /// </summary>
        public static BlogCategory ConvertToDb(this BlogCategoryModel model)
        {
            return new BlogCategory()
            {
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                DisplayOrder = model.DisplayOrder,
                Id = model.Id.ToString(),
                Name = model.Name,
                Status = model.Status,
                UpdatedOn = model.UpdatedOn

            };
        }
        /// <summary>
        /// Returns a category model whose Id is parsed back from the stored string, with the same
        /// failure on a malformed id as every other ConvertToModel.
        /// </summary>
        public static BlogCategoryModel ConvertToModel(this BlogCategory entity)
        {
            return new BlogCategoryModel()
            {
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                Id = Guid.Parse(entity.Id),
                Status = entity.Status,
                Name = entity.Name,
                CreatedOn = entity.CreatedOn,
                DisplayOrder = entity.DisplayOrder

            };
        }
        /// <summary>
        /// Besides copying fields, this derives two values: SeoUrl is rebuilt from the title on
        /// every conversion, and PostDate is set to the current UTC time.
        /// </summary>
        public static Blogs ConvertToDb(this BlogModel model)
        {
            // Because PostDate is taken from DateTime.UtcNow and not from the model, converting
            // the same model twice gives two entities with different post dates; a caller that
            // saves the result of an update replaces the stored post date with the time of the
            // save.
            return new Blogs()
            {
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                Id = model.Id.ToString(),
                DisplayOrder = model.DisplayOrder,
                Title = model.Title,
                AuthorName = model.AuthorName,
                BlogCategoryId = model.CategoryId.ToString(),
                Content = model.Content,
                MetaTitle = model.MetaTitle,
                MetaDescription = model.MetaDescription,
                OgTitle = model.OgTitle,
                OgDescription = model.OgDescription,
                TwitterTitle = model.TwitterTitle,
                TwitterDescription = model.TwitterDescription,
                PostDate = DateTime.UtcNow,
                IsFirstShow = model.IsFistShow,
                SeoUrl = Utility.FriendlyUrl.GetFriendlyTitle(model.Title, false, 80),
                Status = model.Status,
                UpdatedOn = model.UpdatedOn,
                HashTags = model.HashTags
            };
        }
        /// <summary>
        /// Builds a blog model from a stored post; PostDate is not copied back, so the model does
        /// not carry the date set by ConvertToDb.
        /// </summary>
        public static BlogModel ConvertToModel(this Blogs entity)
        {
            // Both Id and CategoryId go through Guid.Parse, so a post whose BlogCategoryId is null
            // or not in Guid form throws here even when its own Id is well formed.
            return new BlogModel()
            {
                CreatedBy = entity.CreatedBy,
                CreatedOn = entity.CreatedOn,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                Id = Guid.Parse(entity.Id),
                Title = entity.Title,
                AuthorName = entity.AuthorName,
                CategoryId = Guid.Parse(entity.BlogCategoryId),
                Content = entity.Content,
                MetaTitle = entity.MetaTitle,
                MetaDescription = entity.MetaDescription,
                OgTitle = entity.OgTitle,
                OgDescription = entity.OgDescription,
                TwitterTitle = entity.TwitterTitle,
                TwitterDescription = entity.TwitterDescription,
                Status = entity.Status,
                DisplayOrder = entity.DisplayOrder,
                SeoURL = entity.SeoUrl,
                IsFistShow = entity.IsFirstShow,
                HashTags = entity.HashTags
            };
        }


        #endregion
        
        #region About Us, Page Footers, Main Content, Popup Contents

        /// <summary>
        /// Maps an about-us entry to its entity, deriving SeoUrl from the person's Name rather than
        /// from the Title, unlike the blog and CMS converters.
        /// </summary>
        public static FenteVex_Data.Entity.AboutUs ConvertToDb(this AboutUsModel model)

        {
            // MemberId, PageFooter and PopupContent are copied as they are; only Id is converted
            // and only SeoUrl is computed.
            return new FenteVex_Data.Entity.AboutUs()
            {
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                DisplayOrder = model.DisplayOrder,
                Id = model.Id.ToString(),
                Title = model.Title,
                Name = model.Name,
                Designation = model.Designation,
                Description = model.Description,
                Address = model.Address,
                Phone = model.Phone,
                MemberId = model.MemberId,
                SeoUrl = Utility.FriendlyUrl.GetFriendlyTitle(model.Name, false, 80),
                Status = model.Status,
                UpdatedOn = model.UpdatedOn,
                MetaTitle = model.MetaTitle,
                MetaDescription = model.MetaDescription,
                PageFooter = model.PageFooter,
                PopupContent = model.PopupContent,
                OgTitle = model.OgTitle,
                OgDescription = model.OgDescription,
                TwitterTitle = model.TwitterTitle,
                TwitterDescription = model.TwitterDescription
            };
        }
        /// <summary>
        /// Reverses the about-us mapping and copies the stored SeoUrl into the model's SeoURL
        /// property, so the model shows the URL made from the Name at save time.
        /// </summary>
        public static AboutUsModel ConvertToModel(this FenteVex_Data.Entity.AboutUs entity)
        {
            // Guid.Parse on entity.Id is the only step that can fail; every other field is a
            // direct copy.
            return new AboutUsModel()
            {
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                Id = Guid.Parse(entity.Id),
                Title = entity.Title,
                Designation = entity.Designation,
                Name = entity.Name,
                Address = entity.Address,
                Phone = entity.Phone,
                Description = entity.Description,
                CreatedOn = entity.CreatedOn,
                Status = entity.Status,
                DisplayOrder = entity.DisplayOrder,
                SeoURL = entity.SeoUrl,
                MetaTitle = entity.MetaTitle,
                MetaDescription = entity.MetaDescription,
                MemberId = entity.MemberId,
                PageFooter = entity.PageFooter,
                PopupContent = entity.PopupContent,
                OgTitle = entity.OgTitle,
                OgDescription = entity.OgDescription,
                TwitterTitle = entity.TwitterTitle,
                TwitterDescription = entity.TwitterDescription

            };
        }
        /// <summary>
        /// Builds a CMS page entity and derives two fields from the title: PageKey through
        /// GetPageKeyByTitle and SeoUrl through GetFriendlyTitle.
        /// </summary>
        public static Cmsmanagement ConvertToDb(this CmsModel model)
        {
            // Neither PageKey nor SeoUrl is read from the model, so both are recomputed on each
            // conversion, and renaming a page's title also changes its stored key and URL.
            return new Cmsmanagement()
            {
                Id = model.Id.ToString(),
                MenuTitle = model.MenuTitle,
                MenuContent = model.MenuContent,
                Title = model.Title,
                PageKey = Utility.FriendlyUrl.GetPageKeyByTitle(model.Title),
                BannerContent = model.BannerContent,
                BannerFooterTitle = model.BannerFooterTitle,
                HowItWorksContent = model.HowItWorksContent,
                PageContent = model.PageContent,
                ReviewContent = model.ReviewContent,
                PageFooter = model.PageFooter,
                PageType = model.PageType,
                DisplayOrder = model.DisplayOrder,
                SeoUrl = Utility.FriendlyUrl.GetFriendlyTitle(model.Title, false, 80),
                Status = model.Status,
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                UpdatedOn = model.UpdatedOn,
                ShowInMobile = model.ShowInMobile,
                MetaTitle = model.MetaTitle,
                MetaDescription = model.MetaDescription,
                ShowInDesktop = model.ShowInDesktop,
                ReviewTitle = model.ReviewTitle,
                ShowOnHome = model.ShowOnHome,
                ParentPages = model.ParentPages,
                OgTitle = model.OgTitle,
                OgDescription = model.OgDescription,
                TwitterTitle = model.TwitterTitle,
                TwitterDescription = model.TwitterDescription
            };
        }
        /// <summary>
        /// Converts a stored CMS page back to a model; PageKey is not copied into the model, while
        /// SeoUrl is copied as stored.
        /// </summary>
        public static CmsModel ConvertToModel(this Cmsmanagement entity)
        {
            // All banner, review, page content, visibility flags and ParentPages pass through
            // unchanged; only Id needs parsing.
            return new CmsModel()
            {
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                Id = Guid.Parse(entity.Id),
                Title = entity.Title,
                MenuTitle = entity.MenuTitle,
                MenuContent = entity.MenuContent,
                BannerContent = entity.BannerContent,
                BannerFooterTitle = entity.BannerFooterTitle,
                HowItWorksContent = entity.HowItWorksContent,
                PageContent = entity.PageContent,
                PageFooter = entity.PageFooter,
                PageType = entity.PageType,
                ReviewContent = entity.ReviewContent,
                SeoUrl = entity.SeoUrl,
                DisplayOrder = entity.DisplayOrder,
                Status = entity.Status,
                ShowInMobile = entity.ShowInMobile,
                MetaTitle = entity.MetaTitle,
                MetaDescription = entity.MetaDescription,
                ShowInDesktop = entity.ShowInDesktop,
                ReviewTitle = entity.ReviewTitle,
                ShowOnHome = entity.ShowOnHome,
                ParentPages = entity.ParentPages,
                OgTitle = entity.OgTitle,
                OgDescription = entity.OgDescription,
                TwitterTitle = entity.TwitterTitle,
                TwitterDescription = entity.TwitterDescription
            };
        }
        #endregion
        #region Header Slider
        /// <summary>
        /// Slider headers are copied field for field, with ReferencePageKey stored as given rather
        /// than derived.
        /// </summary>
        public static SliderMaster ConvertToDb(this SliderMasterModel model)
        {
            // Only Id changes form here; DisplayType and SliderType keep whatever values the model
            // holds.
            return new SliderMaster()
            {
                Id = model.Id.ToString(),
                ReferencePageKey = model.ReferencePageKey,
                Header = model.Header,
                DisplayType = model.DisplayType,
                SliderType = model.SliderType,
                Status = model.Status,
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                UpdatedOn = model.UpdatedOn
            };
        }
        /// <summary>
        /// Rebuilds the slider model from its entity, parsing the string Id back into a Guid.
        /// </summary>
        public static SliderMasterModel ConvertToModel(this SliderMaster entity)
        {
            // A malformed or null entity.Id throws from Guid.Parse before the model is returned.
            return new SliderMasterModel()
            {
                Id = Guid.Parse(entity.Id),
                Status = entity.Status,
                ReferencePageKey = entity.ReferencePageKey,
                Header = entity.Header,
                DisplayType = entity.DisplayType,
                SliderType = entity.SliderType,
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                CreatedOn = entity.CreatedOn
            };
        }
        /// <summary>
        /// Besides its own Id, a CMS tab stores the id of its parent CMS page in CmsId, and both
        /// Guids become strings.
        /// </summary>
        public static CmsTabManagement ConvertToDb(this CmsTabModel model)
        {
            // CmsId is written in the same string form that CMS page ids are written by the
            // Cmsmanagement converter, so the two stored values compare equal for the same Guid.
            return new CmsTabManagement()
            {
                Id = model.Id.ToString(),
                Header = model.Header,
                CmsId = model.CmsId.ToString(),
                Status = model.Status,
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                UpdatedOn = model.UpdatedOn,
                TabType =  model.TabType
            };
        }
        /// <summary>
        /// Parses both the tab Id and CmsId, so a tab row whose stored parent id is not a Guid
        /// string cannot be loaded as a model.
        /// </summary>
        public static CmsTabModel ConvertToModel(this CmsTabManagement entity)
        {
            // Header, TabType, Status and the audit fields are direct copies.
            return new CmsTabModel()
            {
                Id = Guid.Parse(entity.Id),
                Status = entity.Status,
                CmsId = Guid.Parse(entity.CmsId),
                Header = entity.Header,
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                CreatedOn = entity.CreatedOn,
                TabType = entity.TabType
            };
        }
        #endregion
        #region Faq
        /// <summary>
        /// FAQ entries are copied as they are; Category and FaqType are passed through without
        /// lookup or conversion, only Id changes form.
        /// </summary>
        public static FaqManagement ConvertToDb(this FaqModel model)
        {
            // The entity's Id string comes from the model's Guid, so an entry saved and reloaded
            // keeps the same id.
            return new FaqManagement()
            {
                Id = model.Id.ToString(),
                Question = model.Question,
                Answer = model.Answer,
                Category = model.Category,
                FaqType = model.FaqType,
                Status = model.Status,
                CreatedBy = model.CreatedBy,
                UpdatedBy = model.UpdatedBy,
                CreatedOn = model.CreatedOn,
                UpdatedOn = model.UpdatedOn
            };
        }
        /// <summary>
        /// Reverses the FAQ mapping; Question and Answer are copied unchanged.
        /// </summary>
        public static FaqModel ConvertToModel(this FaqManagement entity)
        {
            // Guid.Parse on entity.Id is the only step here that can throw.
            return new FaqModel()
            {
                Id = Guid.Parse(entity.Id),
                Question = entity.Question,
                Answer = entity.Answer,
                Category = entity.Category,
                FaqType = entity.FaqType,
                Status = entity.Status,
                CreatedBy = entity.CreatedBy,
                UpdatedOn = entity.UpdatedOn,
                UpdatedBy = entity.UpdatedBy,
                CreatedOn = entity.CreatedOn
            };
        }
        /// <summary>
        /// FAQ categories carry name, display order, status and audit fields, all copied as they
        /// stand.
        /// </summary>
        public static FaqCategory ConvertToDb(this FaqCategoryModel model)
        {
            // Id is the one converted field, turned into its default Guid string.
            return new FaqCategory()
            {
                Id = model.Id.ToString(),
                Name = model.Name,
                DisplayOrder = model.DisplayOrder,
                Status = model.Status,
                CreatedBy = model.CreatedBy,
                CreatedOn = model.CreatedOn,
                UpdatedBy = model.UpdatedBy,
                UpdatedOn = model.UpdatedOn
            };
        }
        /// <summary>
        /// Rebuilds a FAQ category model, parsing the stored string Id back to a Guid.
        /// </summary>
        public static FaqCategoryModel ConvertToModel(this FaqCategory entity)
        {
            // A stored id in another Guid format that Guid.Parse accepts, such as one wrapped in
            // braces, still parses to the same Guid.
            return new FaqCategoryModel()
            {
                Id = Guid.Parse(entity.Id),
                Name = entity.Name,
                DisplayOrder = entity.DisplayOrder,
                Status = entity.Status,
                CreatedBy = entity.CreatedBy,
                CreatedOn = entity.CreatedOn,
                UpdatedBy = entity.UpdatedBy,
                UpdatedOn = entity.UpdatedOn
            };
        }

        #endregion
        #region Menu
        /// <summary>
        /// Menu entries carry only Id, CmsPage and Status; unlike the other converters there are no
        /// audit fields to copy.
        /// </summary>
        public static MenuMaster ConvertToDb(this CmsMenuModel model)
        {
            // CmsPage is copied as given, with no conversion or lookup against the CMS pages.
            return new MenuMaster()
            {
                Id = model.Id.ToString(),
                CmsPage = model.CmsPage,
                Status=model.Status
            };
        }
        /// <summary>
        /// Returns a menu model holding only the parsed Id, CmsPage and Status.
        /// </summary>
        public static CmsMenuModel ConvertToModel(this MenuMaster entity)
        {
            // As elsewhere, a null or malformed entity.Id makes Guid.Parse throw before the model
            // is built.
            return new CmsMenuModel()
            {
                Id = Guid.Parse(entity.Id),
                CmsPage = entity.CmsPage,
                Status = entity.Status
            };
        }

        #endregion
    }
}
