// Stand-in for the SitemapCreator library (not available): one sitemap entry, also read from sitemap.json.
using System;
using X.Web.Sitemap;

namespace SitemapCreator.Models
{
    public class SitemapUrlModel
    {
        // Path relative to the base URL, e.g. "about-us/team".
        public string Location { get; set; }

        public string Title { get; set; }

        public DateTime? TimeStamp { get; set; }

        public double? Priority { get; set; }

        public ChangeFrequency? ChangeFrequency { get; set; }

        public UrlType UrlType { get; set; }
    }

    public enum UrlType
    {
        HardCoded,
        Dynamic
    }
}
