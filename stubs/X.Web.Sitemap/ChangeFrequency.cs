// Stand-in for the X.Web.Sitemap package (not served): only its ChangeFrequency enum is used.
namespace X.Web.Sitemap
{
    public enum ChangeFrequency
    {
        Always,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Yearly,
        Never
    }
}
