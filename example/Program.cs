// The host's part, as the web project does it: settings, logging, the services, the first
// admin; then a few calls through DI.
using CybeVel.Config;
using CybeVel.Contract;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Linq;
using Utility;

var builder = WebApplication.CreateBuilder(args);
// Binds the AppSettings configuration section to the options type of the same name, and the next
// line does the same for the Logger section.
builder.Services.Configure<AppSettings>(builder.Configuration.GetSection("AppSettings"));
builder.Services.Configure<Logger>(builder.Configuration.GetSection("Logger"));
builder.Services.AddLogService();
builder.Services.AddService(builder.Environment);
var app = builder.Build();
// Seeding takes the built provider and the configuration, so it has to follow Build.
app.Services.SeedSuperUser(builder.Configuration);

// Through using var, the scope lives until the end of the program, so every service resolved below
// shares this one scope.
using var scope = app.Services.CreateScope();
var roles = await scope.ServiceProvider.GetRequiredService<IRoleService>().RoleListAsync();
Console.WriteLine("Roles: " + string.Join(", ", roles.Data.Select(r => r.Text)));

// Only Length is set, so PageIndex and Draw stay 0, and Columns, Order and Search stay null.
var users = await scope.ServiceProvider.GetRequiredService<IUserService>().GetListAsync(new DTParameters { Length = 10 });
Console.WriteLine("Users: " + string.Join(", ", users.Data.data.Select(u => $"{u.Role} ({u.Status})")));

var blogs = await scope.ServiceProvider.GetRequiredService<IDashboardService>().GetBlogsListAsync();
Console.WriteLine($"Blogs: {blogs.Data.Active} active, {blogs.Data.InActive} inactive, {blogs.Data.Percentage}% inactive");

await scope.ServiceProvider.GetRequiredService<ISitemapService>().GenerateSitemap();
Console.WriteLine(File.ReadAllText(Path.Combine(builder.Environment.WebRootPath, "sitemap.xml")));
