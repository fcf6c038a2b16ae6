/*
 * Runs the CMS page, menu and tab services against the database context from TestHost, checking
 * service responses and stored rows. Pages are built with the Page helper and saved with SavePage,
 * which reads the row back by title. About-us and blog rows are written straight into the context
 * by SeedAboutAndBlog, so pickers, search and the sitemap have entries of each kind. Images are
 * checked through ImageManagement rows, where ItemType 2 is the banner and ItemType 3 is the
 * review image. Each test works under a TestHost.Unique prefix, and InOrder checks relative
 * positions in lists that also hold other tests' rows.
 */
using CybeVel.Contract;
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.CMS;
using FenteVex_Model.Models.CmsTab;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;
using Xunit;
using static CybeVel.Tests.TestHost;

namespace CybeVel.Tests
{
    /// <summary>
    /// Covers admin grids and pickers, public menu, page, search and sitemap queries, and the
    /// reconciling of child items when a menu or tab is updated.
    /// </summary>
    public class CmsTests
    {
        // Job 13: grid, pickers, save (SEO URL, page key, "-new", sections, images), get, update, delete.
        [Fact]
        public async Task PagesAdminGridPickersSaveGetUpdateDelete()
        {
            var cms = TestHost.Get<ICmsService>();
            var w = TestHost.Unique("cmsadm");
            // Only spaces are replaced, so the expected slugs below depend on the prefix itself
            // already being in the form the service produces.
            var seo = w.Replace(' ', '-');
            var model = Page(w + " Alpha", (short)CmsPageType.CUSTOM, images: true);
            model.SectionDisplayOrder = new List<string> { "intro", "faq" };
            var a = await SavePage(model);
            var b = await SavePage(Page(w + " Beta"));
            var c = await SavePage(Page(w + " Alpha?"));
            // The page key is the slug with hyphens turned into underscores, and the section list
            // is stored as one comma-joined string.
            Assert.Equal((seo + "-alpha", seo.Replace('-', '_') + "_alpha", "intro,faq"), (a.SeoUrl, a.PageKey, a.SectionDisplayOrder));
            // "Alpha?" produces the same slug as "Alpha", so the later save gets "-new" added
            // instead of failing.
            Assert.Equal(seo + "-alpha-new", c.SeoUrl);

            var grid = (await cms.GetListAsync(TestHost.Grid(w, 0, 10, ("PageTitle", DTOrderDir.DESC)))).Data;
            Assert.Equal(new[] { b.Id, c.Id, a.Id }, grid.data.Select(x => x.Id));
            // The Page column shows "Custom" for the CUSTOM type and "0" for the default type 0.
            Assert.Equal(new[] { "0", "0", "Custom" }, grid.data.Select(x => x.Page));
            Assert.Equal(3, grid.recordsTotal);
            // Searching by the slug finds both Alpha pages, so the grid search also covers the SEO
            // URL.
            Assert.Equal(new[] { a.Id, c.Id }, (await cms.GetListAsync(TestHost.Grid(seo + "-alpha", 0, 10, ("SeoURL", DTOrderDir.ASC)))).Data.data.Select(x => x.Id));
            // Sorted ascending by title (Alpha, Alpha?, Beta), page index 1 of size 2 leaves only
            // Beta.
            Assert.Equal(b.Id, (await cms.GetListAsync(TestHost.Grid(w, 1, 2, ("PageTitle", DTOrderDir.ASC)))).Data.data.Single().Id);

            var (aboutId, _) = SeedAboutAndBlog(w + " about", w + " blog", w);
            var picker = (await cms.GetListAsync()).Data;
            int At(string id) => picker.FindIndex(x => x.Value == id);
            // Picker entries for about-us rows are labelled "AboutUs - " plus the name.
            Assert.Equal("AboutUs - " + w + " about", picker[At(aboutId)].Text);
            // Every CMS page comes before the about-us entry in the picker.
            Assert.All(new[] { a.Id, b.Id, c.Id }, id => Assert.InRange(At(id), 0, At(aboutId) - 1));
            var parents = (await cms.GetParentPagesListAsync()).Data.Select(x => x.Value).ToHashSet();
            Assert.Subset(parents, new HashSet<string> { a.Id, b.Id, c.Id });
            // The parent-page list holds CMS pages but not about-us rows.
            Assert.DoesNotContain(aboutId, parents);

            var got = (await cms.GetAsync(Guid.Parse(a.Id))).Data;
            var images = Images(a.Id);
            Assert.Equal(new[] { "intro", "faq" }, got.SectionDisplayOrder);
            Assert.Equal(images.Single(i => i.ItemType == 2).Url, got.BannerImageUrl);
            Assert.Equal(images.Single(i => i.ItemType == 3).Url, got.ReviewImageUrl);

            var clash = (await cms.GetAsync(Guid.Parse(b.Id))).Data;
            clash.SeoUrl = a.SeoUrl.ToUpper();
            Assert.Equal("Same SEO Url is exist, please change SEO Url", (await cms.UpdateAsync(clash)).Message);
            Assert.Equal(seo + "-beta", Row(b.Id).SeoUrl);

            got.Title = w + " Renamed";
            // Only a new banner is sent, so only the ItemType 2 image is replaced. The review
            // image must stay active with the same Url.
            got.BannerImage = TestHost.Image();
            Assert.True((await cms.UpdateAsync(got)).Status);
            Assert.Equal(w + " Renamed", Row(a.Id).Title);
            var after = Images(a.Id);
            Assert.Equal(-1, after.Single(i => i.Id == images.Single(x => x.ItemType == 2).Id).Status);
            Assert.Single(after, i => i.ItemType == 2 && i.Status == 1);
            Assert.Single(after, i => i.ItemType == 3 && i.Status == 1 && i.Url == got.ReviewImageUrl);

            Assert.True((await cms.DeleteAsync(Guid.Parse(a.Id))).Status);
            Assert.Equal(-1, Row(a.Id).Status);
            Assert.All(Images(a.Id), i => Assert.Equal(-1, i.Status));
            // After the soft delete, only c and b are left in the grid, in ascending title order.
            Assert.Equal(new[] { c.Id, b.Id }, (await cms.GetListAsync(TestHost.Grid(w, 0, 10, ("PageTitle", DTOrderDir.ASC)))).Data.data.Select(x => x.Id));

            var unknown = Guid.NewGuid();
            NotFound(await cms.GetAsync(unknown));
            NotFound(await cms.UpdateAsync(new CmsModel { Id = unknown }));
            NotFound(await cms.DeleteAsync(unknown));
        }

        // Job 14: menu list, page by SEO URL in any case, search across pages, about-us and blogs, sitemap.
        [Fact]
        public async Task PublicMenuPageSearchAndSitemap()
        {
            var cms = TestHost.Get<ICmsService>();
            var w = TestHost.Unique("cmspub");
            var key = w.Replace(" ", "");
            // Display order 2 with images, and the key in MetaTitle. Page 1 carries the key in
            // MetaDescription instead, so search must look at both meta fields.
            var m3 = Page(w + " 3", order: 2, images: true);
            m3.MetaTitle = key;
            m3.ParentPages = "parent-" + key;
            var p3 = await SavePage(m3);
            var m1 = Page(w + " 1", order: 1);
            m1.MetaDescription = "about " + key;
            var p1 = await SavePage(m1);
            var custom = await SavePage(Page(w + " 5", (short)CmsPageType.CUSTOM));
            // The about and blog titles are numbered 2 and 4 next to the pages numbered 1, 3 and
            // 5. The search order asserted below follows these numbers across the three kinds of
            // rows.
            var (aboutId, blogId) = SeedAboutAndBlog(w + " 2", w + " 4", key);

            var menu = (await cms.GetMenuListAsync()).Data.Select(x => x.Id).ToList();
            // Page 1 has display order 1 and page 3 has order 2, so the menu lists page 1 first.
            // The CUSTOM page is left out of the menu.
            InOrder(menu.IndexOf(p1.Id), menu.IndexOf(p3.Id));
            Assert.DoesNotContain(custom.Id, menu);

            var page = await cms.GetCmsDataList(p3.SeoUrl.ToUpper());
            var images = Images(p3.Id);
            Assert.Equal(p3.Id, page.Data.Id);
            // The public URLs are checked with EndsWith because they carry a prefix in front of
            // the stored image Url.
            Assert.EndsWith(images.Single(i => i.ItemType == 2).Url, page.Data.BannerUrl);
            Assert.EndsWith(images.Single(i => i.ItemType == 3).Url, page.Data.ReviewUrl);
            var none = await cms.GetCmsDataList(p3.SeoUrl + "-missing");
            // An unknown SEO URL still reports success but with null Data, unlike the blog details
            // lookup.
            Assert.True(none.Status);
            Assert.Null(none.Data);

            var first = await cms.GetSearchAsync(new SearchFilterModel { SearchKeyword = key, PageNumber = 1, PageSize = 3 });
            Assert.Equal(4, first.SearchCount);
            Assert.Equal(new[] { p1.Id, aboutId, p3.Id }, first.Data.Select(x => x.Id));
            // PageType marks where a search hit comes from: 1 for a CMS page, 2 for about-us and 3
            // for a blog.
            Assert.Equal(new short[] { 1, 2, 1 }, first.Data.Select(x => x.PageType));
            var second = await cms.GetSearchAsync(new SearchFilterModel { SearchKeyword = key, PageNumber = 2, PageSize = 3 });
            Assert.Equal((blogId, (short)3), (second.Data.Single().Id, second.Data.Single().PageType));
            // A keyword of only whitespace counts as no search: the response fails with
            // NoRecordFound, a count of 0 and null Data.
            var blank = await cms.GetSearchAsync(new SearchFilterModel { SearchKeyword = " " });
            Assert.Equal((false, Messages.NoRecordFound, 0), (blank.Status, blank.Message, blank.SearchCount));
            Assert.Null(blank.Data);

            var map = (await cms.GetSitemapAsync()).Data;
            int At(string id) => map.FindIndex(x => x.Id == id);
            // In the sitemap, CMS pages come before about-us, which comes before blogs.
            InOrder(At(custom.Id), At(aboutId), At(blogId));
            InOrder(At(p3.Id), At(aboutId));
            // The page's ParentPages value is returned as ParentId.
            Assert.Equal("parent-" + key, map[At(p3.Id)].ParentId);
            Assert.Equal(new short[] { 2, 3 }, new[] { map[At(aboutId)].PageType, map[At(blogId)].PageType });
        }

        // Inactive pages: in the grid, hidden elsewhere, no SEO clash on save or update; update keeps what it is not given.
        [Fact]
        public async Task InactivePagesAndPartialUpdates()
        {
            var cms = TestHost.Get<ICmsService>();
            var w = TestHost.Unique("cmsoff");
            var off = Page(w);
            off.Status = 0;
            var inactive = await SavePage(off);
            // The "!" adds nothing to the slug, so this page gets the inactive page's URL
            // unchanged: inactive rows do not cause a clash.
            var model = Page(w + "!");
            model.BannerImage = TestHost.Image();
            model.SectionDisplayOrder = new List<string> { "faq" };
            var active = await SavePage(model);
            Assert.Equal(inactive.SeoUrl, active.SeoUrl);

            var grid = (await cms.GetListAsync(TestHost.Grid(w, 0, 10, ("Status", DTOrderDir.ASC)))).Data.data.ToList();
            // Sorting by Status ascending puts the inactive page first. The grid shows inactive
            // rows that the picker and menu leave out.
            Assert.Equal(new[] { (inactive.Id, Utility.Status.InActive), (active.Id, Utility.Status.Active) }, grid.Select(x => (x.Id, x.Status)));
            Assert.DoesNotContain((await cms.GetListAsync()).Data, x => x.Value == inactive.Id);
            Assert.DoesNotContain((await cms.GetMenuListAsync()).Data, x => x.Id == inactive.Id);
            // The URL shared by the two pages resolves to the active one.
            Assert.Equal(active.Id, (await cms.GetCmsDataList(inactive.SeoUrl)).Data.Id);
            var stored = (await cms.GetAsync(Guid.Parse(inactive.Id))).Data;
            // The coalescing chain passes only if all three values are null: no sections and no
            // banner or review image were given for the inactive page.
            Assert.Null(stored.SectionDisplayOrder ?? (object)stored.BannerImageUrl ?? stored.ReviewImageUrl);

            var edit = (await cms.GetAsync(Guid.Parse(active.Id))).Data;
            var banner = edit.BannerImageUrl;
            edit.SectionDisplayOrder = null;
            edit.ReviewImage = TestHost.Image("review.png");
            Assert.True((await cms.UpdateAsync(edit)).Status);
            Assert.Equal("faq", Row(active.Id).SectionDisplayOrder);
            var images = Images(active.Id);
            // Two image rows in total means adding the review image did not replace or duplicate
            // the banner.
            Assert.Equal(2, images.Count);
            Assert.Single(images, i => i.ItemType == 2 && i.Status == 1 && i.Url == banner);
            Assert.Single(images, i => i.ItemType == 3 && i.Status == 1);
        }

        // Job 15: menu grid, page dropdown, all-pages picker, save/get/update (items reconciled)/delete.
        [Fact]
        public async Task MenusAdminGridPickersSaveGetUpdateDelete()
        {
            var menus = TestHost.Get<ICmsMenuService>();
            var w = TestHost.Unique("menuadm");
            var x = await SavePage(Page(w + " X"));
            var y = await SavePage(Page(w + " Y"));
            var hiddenModel = Page(w + " Z");
            // ShowInDesktop 0 keeps this page out of the menu page dropdown.
            hiddenModel.ShowInDesktop = 0;
            var hidden = await SavePage(hiddenModel);
            var (aboutId, blogId) = SeedAboutAndBlog(w + " about", w + " blog", w);
            Assert.True((await menus.SaveAsync(new CmsMenuModel { CmsPage = x.Id, Status = 1, MenuItems = { Item("two", 2), Item("one", 1) } })).Status);
            Assert.True((await menus.SaveAsync(new CmsMenuModel { CmsPage = y.Id, Status = 1, MenuItems = { Item("only", 1) } })).Status);
            var mx = Db().MenuMaster.Single(m => m.CmsPage == x.Id).Id;
            var my = Db().MenuMaster.Single(m => m.CmsPage == y.Id).Id;

            // The upper-case search still matches, and the CmsPage column holds the page title,
            // not its Id.
            var grid = (await menus.GetListAsync(TestHost.Grid(w.ToUpper(), 0, 10, ("CmsPage", DTOrderDir.DESC)))).Data;
            Assert.Equal(new[] { (my, w + " Y"), (mx, w + " X") }, grid.data.Select(g => (g.Id, g.CmsPage)));
            var dropdown = (await menus.GetListAsync()).Data.Select(d => d.Value).ToList();
            Assert.Contains(x.Id, dropdown);
            Assert.DoesNotContain(hidden.Id, dropdown);
            var all = (await menus.GetAllPages()).Data;
            int At(string text) => all.FindIndex(i => i.Text == text);
            // The all-pages list labels each source: "CMS - ", "About Us - " and "Blog - ", in
            // that order. The Z page is listed here even though it is hidden from the dropdown.
            InOrder(At("CMS - " + w + " Z"), At("About Us - " + w + " about"), At("Blog - " + w + " blog"));

            var got = (await menus.GetAsync(Guid.Parse(mx))).Data;
            Assert.Equal(new[] { "one", "two" }, got.MenuItems.Select(i => i.MenuTitle));
            var kept = got.MenuItems[1];
            kept.MenuTitle = "two+";
            // The update sends the kept item, edited by Id, plus a new item without an Id, and
            // leaves "one" out.
            got.MenuItems = new List<MenuItems> { kept, Item("three", 3) };
            Assert.True((await menus.UpdateAsync(got)).Status);
            var rows = Db().CmsMenuManagement.Where(i => i.MenuId == mx).ToList();
            // The item left out is soft-deleted to -1, the new one is added, and the edited one
            // keeps its row. Ordinal sorting makes the expected order fixed.
            Assert.Equal(new[] { "one:-1", "three:1", "two+:1" }, rows.Select(r => r.MenuTitle + ":" + r.Status).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Contains(rows, r => r.Id == kept.Id.ToString() && r.MenuTitle == "two+");

            Assert.True((await menus.DeleteAsync(Guid.Parse(mx))).Status);
            Assert.Equal(-1, Db().MenuMaster.Single(m => m.Id == mx).Status);
            Assert.All(Db().CmsMenuManagement.Where(i => i.MenuId == mx), r => Assert.Equal(-1, r.Status));
            Assert.Equal(new[] { my }, (await menus.GetListAsync(TestHost.Grid(w))).Data.data.Select(g => g.Id));

            var unknown = Guid.NewGuid();
            NotFound(await menus.GetAsync(unknown));
            NotFound(await menus.UpdateAsync(new CmsMenuModel { Id = unknown }));
            NotFound(await menus.DeleteAsync(unknown));
        }

        // Job 16: items flagged for a bar, by display order; sitemap items by SEO URL.
        [Fact]
        public async Task MenuBarsAndSitemapLinks()
        {
            var menus = TestHost.Get<ICmsMenuService>();
            var w = TestHost.Unique("menupub");
            var s = w.Replace(' ', '-');
            var page = await SavePage(Page(w));
            // The Item helper does not set the top and bottom bar flags, so they are written
            // straight into the stored rows below.
            Assert.True((await menus.SaveAsync(new CmsMenuModel { CmsPage = page.Id, Status = 1, MenuItems = { Item("top", 2, 1, s + "-a"), Item("bottom", 1, 1, s + "-b"), Item("none", 0, 0, s + "-c") } })).Status);
            var db = Db();
            var menuId = db.MenuMaster.Single(m => m.CmsPage == page.Id).Id;
            var items = db.CmsMenuManagement.Where(i => i.MenuId == menuId).ToDictionary(i => i.MenuTitle);
            (items["top"].ShowAtTheTop, items["top"].ShowAtTheBottom) = (1, 0);
            (items["bottom"].ShowAtTheTop, items["bottom"].ShowAtTheBottom) = (0, 1);
            (items["none"].ShowAtTheTop, items["none"].ShowAtTheBottom) = (0, 0);
            db.SaveChanges();

            var bar = (await menus.GetMenuListAsync()).Data;
            int At(string id) => bar.FindIndex(b => b.MenuId == id);
            // The bar is sorted by display order, so "bottom" (order 1) comes before "top" (order
            // 2). "none" has neither flag and is left out.
            InOrder(At(items["bottom"].Id), At(items["top"].Id));
            Assert.Equal(-1, At(items["none"].Id));
            // The last value is NavigationUrl, which the Item helper sets to 1.
            Assert.Equal(((short)1, (short)0, (short)1), (bar[At(items["top"].Id)].ShowAtTheTop, bar[At(items["top"].Id)].ShowAtTheBottom, bar[At(items["top"].Id)].NavigationUrl));

            var links = (await menus.GetSitemapLinksAsync()).Data.Select(l => l.SeoUrl).ToList();
            // Sitemap links follow the SEO URL, not display order: "-a" has order 2 but still
            // comes first. "-c" has IncludeInSitemap 0 and is left out.
            InOrder(links.IndexOf(s + "-a"), links.IndexOf(s + "-b"));
            Assert.DoesNotContain(s + "-c", links);
        }

        // Job 17: tab grid (by page title, by tab type), save/get/update (items reconciled)/delete, tabs of a page.
        [Fact]
        public async Task TabsGridSaveGetUpdateDeleteAndPageTabs()
        {
            var tabs = TestHost.Get<ICmsTabService>();
            var w = TestHost.Unique("tabs");
            var p = await SavePage(Page(w + " P"));
            var q = await SavePage(Page(w + " Q"));
            Assert.True((await tabs.SaveAsync(new CmsTabModel { Header = w + " static", CmsId = Guid.Parse(p.Id), TabType = (short)TabType.Static, Status = 1, CmsTabItems = { Tab("x", 2), Tab("y", 1) } })).Status);
            Assert.True((await tabs.SaveAsync(new CmsTabModel { Header = w + " acc", CmsId = Guid.Parse(q.Id), TabType = (short)TabType.Accordion, Status = 1, CmsTabItems = { Tab("only", 1) } })).Status);
            var t1 = Db().CmsTabManagement.Single(t => t.Header == w + " static").Id;
            var t2 = Db().CmsTabManagement.Single(t => t.Header == w + " acc").Id;

            var grid = (await tabs.GetListAsync(TestHost.Grid(w, 0, 10, ("PageTitle", DTOrderDir.DESC)))).Data.data;
            Assert.Equal(new[] { (t2, w + " Q"), (t1, w + " P") }, grid.Select(g => (g.Id, g.PageTitle)));
            // A search for "Accordion" matches by tab type. Sorting by UpdatedOn descending puts
            // the most recently saved accordion, t2, first.
            var accordions = (await tabs.GetListAsync(TestHost.Grid("Accordion", 0, 10, ("UpdatedOn", DTOrderDir.DESC)))).Data.data.ToList();
            Assert.Equal(t2, accordions[0].Id);
            Assert.All(accordions, g => Assert.Equal(TabType.Accordion, g.TabType));

            var got = (await tabs.GetAsync(Guid.Parse(t1))).Data;
            // GetAsync returns the items in display order: y (1) before x (2).
            Assert.Equal(new[] { "y", "x" }, got.CmsTabItems.Select(i => i.Title));
            var kept = got.CmsTabItems[1];
            kept.Title = "x+";
            // Order 3 moves the kept item after the new "z" (order 1) in the page's tab list
            // checked below.
            kept.DisplayOrder = 3;
            got.CmsTabItems = new List<TabListItems> { kept, Tab("z", 1) };
            Assert.True((await tabs.UpdateAsync(got)).Status);
            var rows = Db().CmsTabItems.Where(i => i.TabId == t1).ToList();
            // The item left out, "y", is soft-deleted to -1, while "x+" keeps its row and "z" is
            // added.
            Assert.Equal(new[] { "x+:1", "y:-1", "z:1" }, rows.Select(r => r.Title + ":" + r.Status).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Contains(rows, r => r.Id == kept.Id.ToString() && r.Title == "x+");

            var shown = (await tabs.GetTabListAsync(p.Id)).Data;
            Assert.Equal((t1, w + " static"), (shown.Id, shown.Header));
            // Only active items are shown, ordered by display order.
            Assert.Equal(new[] { "z", "x+" }, shown.Tabs.Select(i => i.Title));

            Assert.True((await tabs.DeleteAsync(Guid.Parse(t1))).Status);
            Assert.Equal(-1, Db().CmsTabManagement.Single(t => t.Id == t1).Status);
            Assert.All(Db().CmsTabItems.Where(i => i.TabId == t1), r => Assert.Equal(-1, r.Status));
            // Once the page's only tab is deleted, the page lookup returns null Data.
            Assert.Null((await tabs.GetTabListAsync(p.Id)).Data);

            var unknown = Guid.NewGuid();
            NotFound(await tabs.GetAsync(unknown));
            NotFound(await tabs.UpdateAsync(new CmsTabModel { Id = unknown }));
            NotFound(await tabs.DeleteAsync(unknown));
        }

        private static FertiltyContext Db() => TestHost.Get<FertiltyContext>();

        private static Cmsmanagement Row(string id) => Db().Cmsmanagement.Single(x => x.Id == id);

        private static List<ImageManagement> Images(string id) => Db().ImageManagement.Where(i => i.ReferenceId == id).ToList();

        /// <summary>
        /// Builds an active page shown on desktop and mobile, with type 0 and order 1 by default.
        /// When images is true, it attaches both a banner and a review image from TestHost.Image.
        /// </summary>
        private static CmsModel Page(string title, short type = 0, int order = 1, bool images = false) => new CmsModel
        {
            Title = title, MenuTitle = title, PageType = type, DisplayOrder = order, Status = 1, ShowInDesktop = 1, ShowInMobile = 1,
            BannerImage = images ? TestHost.Image() : null, ReviewImage = images ? TestHost.Image("review.png") : null
        };

        /// <summary>
        /// Asserts that the save succeeded, then reads the row back with Single on the title, so
        /// titles must be unique in the database.
        /// </summary>
        private static async Task<Cmsmanagement> SavePage(CmsModel model)
        {
            Assert.True((await TestHost.Get<ICmsService>().SaveAsync(model)).Status);
            return Db().Cmsmanagement.Single(x => x.Title == model.Title);
        }

        /// <summary>
        /// Writes an active category, about-us row and blog straight through the context, bypassing
        /// the services. Their SEO URLs are the names with spaces turned into hyphens. meta goes
        /// into the about MetaTitle and the blog MetaDescription so keyword search can find both.
        /// </summary>
        private static (string aboutId, string blogId) SeedAboutAndBlog(string aboutName, string blogTitle, string meta)
        {
            var db = Db();
            var category = new BlogCategory { Id = Guid.NewGuid().ToString(), Name = blogTitle, Status = 1 };
            var about = new AboutUs { Id = Guid.NewGuid().ToString(), Name = aboutName, SeoUrl = aboutName.Replace(' ', '-'), MetaTitle = meta, Status = 1 };
            var blog = new Blogs { Id = Guid.NewGuid().ToString(), Title = blogTitle, BlogCategoryId = category.Id, SeoUrl = blogTitle.Replace(' ', '-'), MetaDescription = meta, PostDate = DateTime.UtcNow, Status = 1 };
            db.AddRange(category, about, blog);
            db.SaveChanges();
            return (about.Id, blog.Id);
        }

        /// <summary>
        /// NavigationUrl is always 1 and IncludeInSitemap defaults to 0, so an item reaches the
        /// sitemap only when sitemap is 1.
        /// </summary>
        private static MenuItems Item(string title, int order, short sitemap = 0, string seo = null) =>
            new MenuItems { MenuTitle = title, MenuHeading = title, Page = "page", NavigationUrl = 1, DisplayOrder = order, IncludeInSitemap = sitemap, SeoUrl = seo };

        private static TabListItems Tab(string title, int order) => new TabListItems { Title = title, Content = title, DisplayOrder = order };

        /// <summary>
        /// Only the first position is checked against -1 directly. Later positions must be strictly
        /// greater than the one before, so they can never be -1 either. For example, (2, -1) fails
        /// the order check.
        /// </summary>
        private static void InOrder(params int[] positions)
        {
            Assert.True(positions[0] >= 0, "missing: " + string.Join(",", positions));
            for (var i = 1; i < positions.Length; i++)
            {
                Assert.True(positions[i - 1] < positions[i], "out of order: " + string.Join(",", positions));
            }
        }
    }
}
