// Stand-in for the SitemapCreator library (not available): registers the sitemap writer.
using Microsoft.Extensions.DependencyInjection;
using SitemapCreator.Contract;
using SitemapCreator.Implementation;

namespace SitemapCreator.Config
{
    public static class SitemapServiceCollectionExtensions
    {
        public static IServiceCollection AddSitemapService(this IServiceCollection services, string webRootPath, string baseUrl)
        {
            services.AddSingleton<ISitemapGeneratorService>(new SitemapGeneratorService(webRootPath, baseUrl));
            return services;
        }
    }
}
