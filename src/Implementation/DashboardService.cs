/*
 * Builds status summaries for the dashboard. For each of three tables (blogs, CMS pages and
 * about-us entries), it counts rows with the Active status, rows with the IActive status and all
 * rows. It then turns the share of IActive rows into a whole-number percentage. All three methods
 * follow the same pattern over one database context and run their count queries one after another.
 * None of them throws: any failure is logged and becomes a ResponseData with Status false and the
 * exception message.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.Models.DashboardModel;
using CybeVel.Contract;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    public class DashboardService : IDashboardService
    {
        private readonly FertiltyContext _context;
        private readonly ILogger<IDashboardService> _logger;
        private readonly ICurrentUserService _currentUserService;

        public DashboardService(ICurrentUserService currentUserService,FertiltyContext context, ILogger<IDashboardService> logger)
        {
            _context = context;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        public async Task<ResponseData<DashboardModel>> GetBlogsListAsync()
        {
            var result = new ResponseData<DashboardModel>();
            try
            {
                result.Data = new DashboardModel();
                result.Data.Active = await _context.Blogs.Where(w => w.Status == (short)Status.Active).CountAsync();
                result.Data.InActive = await _context.Blogs.Where(w => w.Status == (short)Status.IActive).CountAsync();
                // The total counts every row whatever its status, so rows in any other state lower
                // the percentage without showing up in Active or InActive.
                int add= await _context.Blogs.CountAsync();
                // Zero rows give 0 instead of dividing by zero. Otherwise the cast to double keeps
                // the fraction: 1 IActive row out of 3 gives 100 / 3 = 33.33, which rounds to 33.
                result.Data.Percentage = add == 0 ? 0 : (int)Math.Round((double)(100 * result.Data.InActive) / add);
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                // Data may already hold a partly filled model when a later count fails, so callers
                // should check Status before reading it.
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, "Error Blog List");
            }
            return result;
        }

        public async Task<ResponseData<DashboardModel>> GetCmsAsync()
        {
            var result = new ResponseData<DashboardModel>();
            try
            {
                result.Data = new DashboardModel();
                result.Data.Active = await _context.Cmsmanagement.Where(w => w.Status == (short)Status.Active).CountAsync();
                result.Data.InActive = await _context.Cmsmanagement.Where(w => w.Status == (short)Status.IActive).CountAsync();
                // This is the same calculation as for blogs, run over the CMS management table.
                int add = await _context.Cmsmanagement.CountAsync();
                result.Data.Percentage = add == 0 ? 0 : (int)Math.Round((double)(100 * result.Data.InActive) / add);
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, "Error Cms Management List");
            }
            return result;
        }

        public async Task<ResponseData<DashboardModel>> GetAboutUsAsync()
        {
            var result = new ResponseData<DashboardModel>();
            try
            {
                result.Data = new DashboardModel();
                result.Data.Active = await _context.AboutUs.Where(w => w.Status == (short)Status.Active).CountAsync();
                result.Data.InActive = await _context.AboutUs.Where(w => w.Status == (short)Status.IActive).CountAsync();
                int abt = await _context.AboutUs.CountAsync();
                // Only the table and the log text differ from the other two methods; for example,
                // 2 IActive rows out of 4 give 50.
                result.Data.Percentage = abt == 0 ? 0 : (int)Math.Round((double)(100 * result.Data.InActive) / abt);
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, "Error About Us List");
            }
            return result;
        }
    }
}
