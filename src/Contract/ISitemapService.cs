/*
 * Declares a single asynchronous operation that generates the sitemap and returns no data.
 */
using System.Threading.Tasks;

namespace CybeVel.Contract
{
    public interface ISitemapService
    {
        Task GenerateSitemap();
    }
}
