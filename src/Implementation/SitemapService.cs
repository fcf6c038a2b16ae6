/*
 * Builds the site's sitemap from two kinds of entries: static URLs read from a JSON file under the
 * web root, and URLs built from active About Us, CMS and blog records. The lists are merged, the
 * "home" entry gets top priority, and the combined list goes to the sitemap generator. Each reader
 * logs its own exceptions and returns what it has, normally an empty list, so a failing source
 * does not stop the others. GenerateSitemap logs any remaining error instead of throwing, so
 * callers get no failure signal.
 */
using FenteVex_Data.Entity;
using CybeVel.Contract;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SitemapCreator.Contract;
using SitemapCreator.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CybeVel.Implementation
{
    public class SitemapService : ISitemapService
    {
        private readonly ISitemapGeneratorService _sitemapGeneratorService;
        private readonly ILogger<SitemapService> _logger;
        private readonly FertiltyContext _context;
        private readonly IWebHostEnvironment _env;

        public SitemapService(ISitemapGeneratorService sitemapGeneratorService, ILogger<SitemapService> logger, FertiltyContext context, IWebHostEnvironment env)
        {
            _sitemapGeneratorService = sitemapGeneratorService;
            _logger = logger;
            _context = context;
            _env = env;
        }

        public async Task GenerateSitemap()
        {
            try
            {
                // Getting Static URL
                List<SitemapUrlModel> urls = GetStaticSiteUrls();
                // Entries are appended in a fixed order (static, About Us, CMS, blog), and
                // duplicates across sources are not removed.
                urls.AddRange(GetAboutusUrls());
                urls.AddRange(GetCmsUrls());
                urls.AddRange(GetBlogUrls());
                foreach (var item in urls)
                {
                    // Only a Location exactly equal to "home" is raised to 1.0. About Us and blog
                    // locations carry a prefix and cannot match, but a static entry or a CMS
                    // SeoUrl of "home" can.
                    if(item.Location == "home")
                    item.Priority = 1.0;
                }
                await _sitemapGeneratorService.CreateSitemapAsync(urls);
                _logger.LogInformation("Site map generated successfully.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error .");
            }
        }

        private List<SitemapUrlModel> GetStaticSiteUrls()
        {
            List<SitemapUrlModel> sitemapList = new List<SitemapUrlModel>();

            try
            {
                // The static list is read from json/sitemap.json under the web root.
                var sitemapFile = Path.Combine(_env.WebRootPath, "json", "sitemap.json");

                // If the file is missing, the empty list is returned and nothing is logged.
                if (File.Exists(sitemapFile))
                {
                    // With NullValueHandling.Ignore, null values in the JSON leave the model's
                    // defaults in place.
                    sitemapList = JsonConvert.DeserializeObject<List<SitemapUrlModel>>(File.ReadAllText(sitemapFile), new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    foreach (var url in sitemapList)
                    {
                        // Every entry from the file is marked HardCoded, whatever the JSON says.
                        url.UrlType = UrlType.HardCoded;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Reading Sitemap.json File");
            }

            return sitemapList;
        }


        private List<SitemapUrlModel> GetAboutusUrls()
        {
            List<SitemapUrlModel> data = new List<SitemapUrlModel>();
            try
            {
                // Distinct runs on the (Name, SeoUrl) pairs in the query, and the models are then
                // built in memory. TimeStamp is the generation time, not the record's own date.
                // For example, SeoUrl "team" becomes "about-us/team".
                data = _context.AboutUs.Where(x => x.Status == 1)
                  .Select(info => new { info.Name, info.SeoUrl })
                  .Distinct()
                  .ToList()
                  .Select(info => new SitemapUrlModel()
                  {
                      ChangeFrequency = X.Web.Sitemap.ChangeFrequency.Monthly,
                      UrlType = UrlType.Dynamic,
                      Priority = 0.9,
                      TimeStamp = DateTime.UtcNow,
                      Title = info.Name,
                      Location = "about-us/" + info.SeoUrl
                  })
                  .ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Reading About us");
            }
            return data;
        }
        private List<SitemapUrlModel> GetCmsUrls()
        {
            List<SitemapUrlModel> data = new List<SitemapUrlModel>();
            try
            {
                // CMS pages use the bare SeoUrl as their location, with no path prefix.
                data = _context.Cmsmanagement.Where(x => x.Status == 1)
                 .Select(info => new { info.Title, info.SeoUrl })
                 .Distinct()
                 .ToList()
                 .Select(info => new SitemapUrlModel()
                 {
                     ChangeFrequency = X.Web.Sitemap.ChangeFrequency.Monthly,
                     UrlType = UrlType.Dynamic,
                     Priority = 0.9,
                     TimeStamp = DateTime.UtcNow,
                     Title = info.Title,
                     Location = info.SeoUrl
                 })
                 .ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Reading Cms");
            }
            return data;
        }
        private List<SitemapUrlModel> GetBlogUrls()
        {
            List<SitemapUrlModel> data = new List<SitemapUrlModel>();
            try
            {
                // Blog posts get the "blog/" prefix, so SeoUrl "first-post" becomes
                // "blog/first-post".
                data = _context.Blogs.Where(x => x.Status == 1)
                 .Select(info => new { info.Title, info.SeoUrl })
                 .Distinct()
                 .ToList()
                 .Select(info => new SitemapUrlModel()
                 {
                     ChangeFrequency = X.Web.Sitemap.ChangeFrequency.Monthly,
                     UrlType = UrlType.Dynamic,
                     Priority = 0.9,
                     TimeStamp = DateTime.UtcNow,
                     Title = info.Title,
                     Location = "blog/" + info.SeoUrl
                 })
                 .ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Reading Blog");
            }
            return data;
        }
    }
}
