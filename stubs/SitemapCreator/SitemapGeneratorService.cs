// Stand-in for the SitemapCreator library (not available): writes a sitemaps.org urlset to
// {webRoot}/sitemap.xml with System.Xml.Linq.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using SitemapCreator.Contract;
using SitemapCreator.Models;

namespace SitemapCreator.Implementation
{
    internal sealed class SitemapGeneratorService : ISitemapGeneratorService
    {
        private static readonly XNamespace Ns = "http://www.sitemaps.org/schemas/sitemap/0.9";

        private readonly string _webRootPath;
        private readonly string _baseUrl;

        public SitemapGeneratorService(string webRootPath, string baseUrl)
        {
            _webRootPath = webRootPath;
            _baseUrl = (baseUrl ?? string.Empty).TrimEnd('/');
        }

        public async Task CreateSitemapAsync(List<SitemapUrlModel> urls)
        {
            XElement urlset = new XElement(Ns + "urlset");
            foreach (SitemapUrlModel url in urls ?? new List<SitemapUrlModel>())
            {
                urlset.Add(ToElement(url));
            }

            Directory.CreateDirectory(_webRootPath);
            string path = Path.Combine(_webRootPath, "sitemap.xml");
            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", null), urlset);
            using (FileStream stream = File.Create(path))
            {
                await document.SaveAsync(stream, SaveOptions.None, CancellationToken.None);
            }
        }

        private XElement ToElement(SitemapUrlModel url)
        {
            string location = (url.Location ?? string.Empty).TrimStart('/');
            XElement element = new XElement(Ns + "url", new XElement(Ns + "loc", _baseUrl + "/" + location));

            if (url.TimeStamp.HasValue)
            {
                element.Add(new XElement(Ns + "lastmod",
                    url.TimeStamp.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            }

            if (url.ChangeFrequency.HasValue)
            {
                element.Add(new XElement(Ns + "changefreq",
                    url.ChangeFrequency.Value.ToString().ToLowerInvariant()));
            }

            if (url.Priority.HasValue)
            {
                element.Add(new XElement(Ns + "priority",
                    url.Priority.Value.ToString("0.0", CultureInfo.InvariantCulture)));
            }

            return element;
        }
    }
}
