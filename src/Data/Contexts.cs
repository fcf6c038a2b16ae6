/*
 * Two EF Core contexts work over the same Identity table names. ApplicationDbContext serves
 * ASP.NET Core Identity with ApplicationUser and ApplicationRole under string keys.
 * FertiltyContext maps the content tables and reads the user, role and user-role tables through
 * plain entity classes. Its OnModelCreating supplies the keys and foreign keys that EF Core's
 * conventions can't find on their own.
 */
using FenteVex_Model.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace FenteVex_Data.Entity
{
    /// <summary>
    /// Identity's users and roles (schema in Database/schema.sql).
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser, ApplicationRole, string>
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }
    }

    /// <summary>
    /// The content tables, plus Identity's user and role tables read as plain entities.
    /// </summary>
    public class FertiltyContext : DbContext
    {
        public FertiltyContext(DbContextOptions<FertiltyContext> options) : base(options)
        {
        }

        public DbSet<AspNetUsers> AspNetUsers { get; set; }
        public DbSet<AspNetRoles> AspNetRoles { get; set; }
        public DbSet<AspNetUserRoles> AspNetUserRoles { get; set; }
        public DbSet<AdminAccess> AdminAccess { get; set; }
        public DbSet<BlogCategory> BlogCategory { get; set; }
        public DbSet<Blogs> Blogs { get; set; }
        public DbSet<AboutUs> AboutUs { get; set; }
        public DbSet<Cmsmanagement> Cmsmanagement { get; set; }
        public DbSet<ImageManagement> ImageManagement { get; set; }
        public DbSet<SliderMaster> SliderMaster { get; set; }
        public DbSet<SliderItems> SliderItems { get; set; }
        public DbSet<CmsTabManagement> CmsTabManagement { get; set; }
        public DbSet<CmsTabItems> CmsTabItems { get; set; }
        public DbSet<FaqCategory> FaqCategory { get; set; }
        public DbSet<FaqManagement> FaqManagement { get; set; }
        public DbSet<MenuMaster> MenuMaster { get; set; }
        public DbSet<CmsMenuManagement> CmsMenuManagement { get; set; }
        public DbSet<SiteSettings> SiteSettings { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // AspNetUserRoles has no Id property, so without this composite key model building
            // fails; the pair also keeps each user-role link unique.
            modelBuilder.Entity<AspNetUserRoles>().HasKey(e => new { e.UserId, e.RoleId });
            modelBuilder.Entity<AspNetUsers>().HasMany(e => e.AspNetUserRoles).WithOne().HasForeignKey(e => e.UserId);
            // CmsTabItems has no navigation back to its tab, so TabId is named here; otherwise EF
            // Core would add a shadow foreign key instead of using TabId.
            modelBuilder.Entity<CmsTabManagement>().HasMany(e => e.CmsTabItems).WithOne().HasForeignKey(e => e.TabId);
        }
    }
}
