// Stand-in for the SitemapCreator library (not available): the sitemap writer contract.
using System.Collections.Generic;
using System.Threading.Tasks;
using SitemapCreator.Models;

namespace SitemapCreator.Contract
{
    public interface ISitemapGeneratorService
    {
        // Writes sitemap.xml into the web root, one <url> per entry.
        Task CreateSitemapAsync(List<SitemapUrlModel> urls);
    }
}
