using FenteVex_Model.Models.DashboardModel;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Contract
{
    /// <summary>
    /// Supplies dashboard data. Each of the three methods returns the same DashboardModel type, one
    /// for blogs, one for CMS pages and one for About Us.
    /// </summary>
    public interface IDashboardService
    {
        Task<ResponseData<DashboardModel>> GetBlogsListAsync();
        Task<ResponseData<DashboardModel>> GetCmsAsync();
        Task<ResponseData<DashboardModel>> GetAboutUsAsync();
    }
}
