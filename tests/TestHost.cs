/*
 * Builds service providers the same way the web project's startup does and supplies helpers the
 * test classes share. Build returns a provider with its own temporary web root and merged
 * settings. Get and WebRoot lazily share one such provider across all tests. Grid, NotFound,
 * Unique and Image build the request objects and assertions the tests reuse. Tests run one at a
 * time for the whole assembly, since they share one database and one provider.
 */
using CybeVel.Config;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CybeVel.Tests
{
    /// <summary>
    /// The host's part, as a web project does it: settings, AddService with the web host
    /// environment, then a scope per test. The database is the one scripts/db.sh prepares.
    /// </summary>
    public static class TestHost
    {
        /// <summary>
        /// The CYBEVEL_DB environment variable overrides the local default.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("CYBEVEL_DB")
            ?? "server=localhost;port=3306;database=cybevel;user=cybevel;password=cybevel";

        public static IServiceProvider Build(Dictionary<string, string> extraSettings = null, Action<IServiceCollection> beforeAddService = null)
        {
            // Each build gets a new temporary folder as content and web root, so files such as
            // sitemap.xml written by different providers never collide.
            var webRoot = Path.Combine(Path.GetTempPath(), "cybevel-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(webRoot);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = webRoot, WebRootPath = webRoot });
            var settings = new Dictionary<string, string>
            {
                ["AppSettings:ConnectionString"] = ConnectionString,
                ["AppSettings:ClientAppBaseUrl"] = "http://localhost:5000",
                ["AppSettings:UserName"] = "admin@example.com",
                ["AppSettings:Password"] = "Admin@12345"
            };
            // Extra settings overwrite the defaults key by key; for example, passing
            // AppSettings:UserName replaces the default user name and keeps the default password.
            foreach (var pair in extraSettings ?? new Dictionary<string, string>())
            {
                settings[pair.Key] = pair.Value;
            }
            builder.Configuration.AddInMemoryCollection(settings);
            // Binds the AppSettings and Logger sections to options before AddService runs.
            builder.Services.Configure<AppSettings>(builder.Configuration.GetSection("AppSettings"));
            builder.Services.Configure<Logger>(builder.Configuration.GetSection("Logger"));
            // Runs before AddService so a test can add its own registrations ahead of
            // AddService's.
            beforeAddService?.Invoke(builder.Services);
            builder.Services.AddService(builder.Environment);
            // The app is built but never started; only its service provider is returned.
            return builder.Build().Services;
        }

        /// <summary>
        /// Built on first use by Get or WebRoot and then kept for the rest of the test run.
        /// </summary>
        private static IServiceProvider shared;

        /// <summary>
        /// A new scope of one shared host: a fresh DbContext for each call.
        /// </summary>
        public static T Get<T>()
        {
            // ??= builds the shared provider only on the first call.
            shared ??= Build();
            return shared.CreateScope().ServiceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// Uses the same shared provider as Get, so a sitemap service resolved through Get writes
        /// into this folder.
        /// </summary>
        public static string WebRoot => (shared ??= Build()).GetRequiredService<Microsoft.AspNetCore.Hosting.IWebHostEnvironment>().WebRootPath;

        /// <summary>
        /// Each result failed with Messages.NoRecordFound.
        /// </summary>
        public static void NotFound(params ResponseStatus[] results)
        {
            // Status and message are compared as one tuple, so a failure shows both.
            Assert.All(results, r => Assert.Equal((false, Messages.NoRecordFound), (r.Status, r.Message)));
        }

        /// <summary>
        /// The ten hex digits make each result unique; the space separates them from the prefix, so
        /// an empty prefix gives a result that starts with a space.
        /// </summary>
        public static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// A data table request: search text, page index (zero-based), page length and sorts.
        /// </summary>
        public static DTParameters Grid(string search = null, int pageIndex = 0, int length = 10, params (string column, DTOrderDir dir)[] order)
        {
            var columns = new List<DTColumn>();
            var orders = new List<DTOrder>();
            // Each sort adds a column and an order that points at it by index; for example,
            // ("Status", DESC), ("Name", DESC) gives columns [Status, Name] and orders [{0, DESC},
            // {1, DESC}].
            foreach (var (column, dir) in order)
            {
                // columns.Count is read before the column is added, so it equals the new column's
                // index.
                orders.Add(new DTOrder { Column = columns.Count, Dir = dir });
                columns.Add(new DTColumn { Data = column });
            }
            return new DTParameters
            {
                Draw = 1,
                Search = new DTSearch { Value = search },
                PageIndex = pageIndex,
                Length = length,
                Columns = columns.ToArray(),
                Order = orders.ToArray()
            };
        }

        /// <summary>
        /// A small PNG, posted as a form file.
        /// </summary>
        public static IFormFile Image(string name = "banner.png")
        {
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGP4z8AARAwQCgAf7gP9i18U1AAAAABJRU5ErkJggg==");
            // FormFile keeps its content type in Headers, so Headers must exist before ContentType
            // is set.
            return new FormFile(new MemoryStream(png), 0, png.Length, "file", name)
            {
                Headers = new HeaderDictionary(),
                ContentType = "image/png"
            };
        }
    }
}
