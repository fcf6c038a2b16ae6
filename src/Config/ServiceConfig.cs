/*
 * Registers the application's services with the container. These include two scoped EF Core MySQL
 * contexts that share the AppSettings connection string, ASP.NET Core Identity stored through
 * ApplicationDbContext, and the sign-in cookie. They also include the file uploader and sitemap
 * helpers, plus the scoped content services. AddService calls RegisterCommonServices, which can
 * also be called on its own to register only the content layer. Both methods read
 * IOptions<AppSettings>, so those options must be configured before either runs. SeedSuperUser
 * runs later against the built provider. It creates the SuperUser role, and then a first account
 * from the AppSettings UserName and Password keys.
 */
using FenteVex_Data.Entity;
using FenteVex_Model;
using FenteVex_Model.Identity;
using CybeVel.Contract;
using CybeVel.Helper;
using CybeVel.Implementation;
using FileUploader;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.UI.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using SitemapCreator.Config;
using Utility;

namespace CybeVel.Config
{
    public static class ServiceConfig
    {
        public static void AddService(this IServiceCollection services, IWebHostEnvironment webHostEnvironment)
        {
            // A temporary provider is built only to read AppSettings. The using declaration
            // disposes it when the method returns.
            using var provider = services.BuildServiceProvider();
            var settings = provider.GetService<IOptions<AppSettings>>().Value;
            #region Database
            // Both the context and its options are scoped, so each request gets its own
            // ApplicationDbContext.
            services.AddDbContext<ApplicationDbContext>(options =>
                    options.UseMySQL(settings.ConnectionString),
                    ServiceLifetime.Scoped, ServiceLifetime.Scoped);
            #endregion
            #region Register Common Services
            services.RegisterCommonServices(webHostEnvironment);
            #endregion
            #region Identity Config
            // Identity keeps users and roles in ApplicationDbContext, so that context must be
            // registered before this point. The default token providers supply tokens for flows
            // such as password reset and email confirmation.
            services.AddDefaultIdentity<ApplicationUser>()
                .AddRoles<ApplicationRole>()
                .AddEntityFrameworkStores<ApplicationDbContext>()
                .AddDefaultTokenProviders();
            #endregion
            #region Authentication config
            // With sliding expiration, the 365-day cookie is reissued when a request arrives after
            // more than half its lifetime has passed, so an active user stays signed in. Requests
            // that need sign-in are redirected to LoginPath.
            services.ConfigureApplicationCookie(options =>
            {
                options.Cookie.Name = "FertiltyCMS";
                options.ExpireTimeSpan = System.TimeSpan.FromDays(365);
                options.SlidingExpiration = true;
                options.LoginPath = "/Account/login";
            });
            #endregion

            // Marking the TempData cookie essential lets it be written even when a cookie consent
            // policy has not been accepted. Without this, TempData values would not survive a
            // redirect.
            services.Configure<CookieTempDataProviderOptions>(options =>
            {
                options.Cookie.IsEssential = true;
            });
            // Identity-related services are registered here, not in RegisterCommonServices, so a
            // caller that only registers common services does not get them.
            services.AddScoped<IRoleService, RoleService>();
            services.AddScoped<IUserService, UserService>();
            services.AddScoped<EmailSender.IEmailService, EmailSender.Smtp.SmtpEmailService>();
        }

        /// <summary>
        /// Builds its own temporary provider to read AppSettings, so it works when called without
        /// AddService. The file uploader and sitemap service are both rooted at WebRootPath, and
        /// the sitemap service also receives ClientAppBaseUrl.
        /// </summary>
        public static void RegisterCommonServices(this IServiceCollection services, IWebHostEnvironment webHostEnvironment)
        {
            using var provider = services.BuildServiceProvider();
            var settings = provider.GetService<IOptions<AppSettings>>().Value;
            #region Database
            // FertiltyContext uses the same connection string as ApplicationDbContext, so both
            // contexts point at one database.
            services.AddDbContext<FertiltyContext>(options =>
                    options.UseMySQL(settings.ConnectionString),
                    ServiceLifetime.Scoped, ServiceLifetime.Scoped);
            #endregion
            #region File Uploader
            services.AddFileUploader(webHostEnvironment.WebRootPath);
            #endregion
            #region Sitemap Creator
            services.AddSitemapService(webHostEnvironment.WebRootPath, settings.ClientAppBaseUrl);
            #endregion
            #region Service Registration
            // Scoped lifetime gives one instance per request, the same lifetime as both contexts.
            services.AddScoped<ISiteSettingsService, SiteSettingsService>();
            services.AddScoped<ICurrentUserService, CurrentUserService>();
            services.AddScoped<IBlogCategoryService, BlogCategoryService>();
            services.AddScoped<IBlogService, BlogService>();
            services.AddScoped<IAboutUsService, AboutUsService>();
            services.AddScoped<ICmsService, CmsService>();
            services.AddScoped<ISliderMasterService, SliderMasterService>();
            services.AddScoped<ICmsTabService, CmsTabService>();
            services.AddScoped<IFaqService, FaqService>();
            services.AddScoped<IDashboardService, DashboardService>();
            services.AddScoped<ICmsMenuService,CmsMenuService>();
            services.AddScoped<IFaqCategoryService, FaqCategoryService>();
            services.AddScoped<ISitemapService, SitemapService>();
            #endregion
        }

        public static void SeedSuperUser(this System.IServiceProvider serviceProvider, IConfiguration Configuration)
        {
            // A single timestamp is shared by the role and the user, so their CreatedOn and
            // UpdatedOn values match.
            var utcNow = System.DateTime.Now;
            // RoleManager and UserManager are resolved inside a scope because they depend on the
            // scoped ApplicationDbContext.
            using var scope = serviceProvider.GetRequiredService<IServiceScopeFactory>().CreateScope();
            var RoleManager = scope.ServiceProvider.GetRequiredService<RoleManager<ApplicationRole>>();
            var UserManager = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            // If the SuperUser role already exists, nothing is done, even when the configured user
            // is missing.
            if (!RoleManager.RoleExistsAsync("SuperUser").Result)
            {
                var role = new ApplicationRole
                {
                    Name = "SuperUser",
                    Status = (short)Enums.Status.Active,
                    NormalizedName = "SuperUser",
                    CreatedOn = utcNow,
                    UpdatedOn = utcNow,
                    ShortDescription="Super Admin"

                };
                var result = RoleManager.CreateAsync(role).Result;
                // The user is attempted only when the role was created successfully.
                if (result.Succeeded)
                {
                    var user = new ApplicationUser
                    {
                        UserName = Configuration.GetSection("AppSettings")["UserName"],
                        Email = Configuration.GetSection("AppSettings")["UserName"],
                        EmailConfirmed = true,
                        PhoneNumberConfirmed = true,
                        Status = (short)Enums.Status.Active,
                        CreatedOn = utcNow,
                        UpdatedOn = utcNow
                    };
                    var _user = UserManager.FindByEmailAsync(Configuration.GetSection("AppSettings")["UserName"]).Result;
                    // An existing account with the configured email is left unchanged and is not
                    // added to the role.
                    if (_user == null)
                    {
                        var createPowerUser = UserManager.CreateAsync(user, Configuration.GetSection("AppSettings")["Password"]).Result;
                        // CreateAsync hashes the configured password and applies Identity's
                        // password rules. If it fails, no role is assigned and no error is raised.
                        if (createPowerUser.Succeeded)
                        {
                            var assigned = UserManager.AddToRoleAsync(user, role.Name).Result;
                        }
                    }
                }
            }
        }
    }
}
