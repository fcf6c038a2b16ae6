/*
 * Numeric codes for record status and for page, search, image, FAQ, tab and slider kinds, compared
 * or stored as short values such as (short)Status.Deleted. CUSTOM carries a Display name that
 * GetDisplayName reads.
 */
using System.ComponentModel.DataAnnotations;

namespace Utility
{
    public enum Status
    {
        Deleted = -1,
        /// <summary>
        /// Delete and IActive are aliases with the same values as Deleted and InActive, so either
        /// name compares equal.
        /// </summary>
        Delete = Deleted,
        InActive = 0,
        IActive = InActive,
        Active = 1
    }

    public enum CmsPageType
    {
        [Display(Name = "Custom")]
        CUSTOM = 1
    }

    public enum SearchType
    {
        CMS = 1,
        AboutUs = 2,
        Blog = 3
    }

    public enum ImageItemTypeEnum
    {
        Blog = 1
    }

    public enum ImageItemType
    {
        CMS = 2,
        CmsReview = 3
    }

    public enum ImageType
    {
        Aboutus = 4,
        SliderItem = 5
    }

    public enum AboutshowOnPage
    {
        Other = 1
    }

    public enum TabType
    {
        Static = 1,
        Accordion = 2
    }

    public enum FaqType
    {
        Faq = 1,
        Application = 2
    }

    public enum SliderType
    {
        Image = 1
    }

    public enum SliderDisplayType
    {
        HeaderSlider = 1,
        FooterSlider = 2,
        ContentSlider = 3,
        CounterSlider = 4,
        Testimonial = 5
    }
}
