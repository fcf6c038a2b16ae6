/*
 * Exercises the FAQ category, FAQ and site-setting services, plus the dashboard tiles and the
 * sitemap generator, against the shared test database. Each test tags its rows with a random word
 * from TestHost.Unique and filters every grid, dropdown or list by that word, so rows left by
 * earlier runs or other tests do not disturb counts. Before an update is read back, the service is
 * resolved again through TestHost.Get, so the value comes from a new scope and DbContext and not
 * from a tracked entity. Deletes are checked as soft deletes by reading Status -1 straight from
 * the context.
 */
using CybeVel.Contract;
using FenteVex_Data.Entity;
using FenteVex_Model.Models.Faq;
using FenteVex_Model.Models.SiteSettings;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Utility;
using Xunit;
using static CybeVel.Tests.TestHost;

namespace CybeVel.Tests
{
    public class FaqSettingsTests
    {
        /// <summary>
        /// Entity ids are strings, so rows built directly on the context get a fresh GUID string;
        /// DashboardSitemapTests reuses this helper.
        /// </summary>
        internal static string G() => Guid.NewGuid().ToString();

        /// <summary>
        /// Single throws unless exactly one row matches, which the unique word in each name
        /// ensures; the string id is parsed because the service methods take a Guid.
        /// </summary>
        private static Guid IdOf<T>(IQueryable<T> rows) where T : AuditEntity => Guid.Parse(rows.Single().Id);

        [Fact] // Job 19: save, grid (search, sort, page), active-only dropdown, get, update, soft delete; duplicate names and unknown ids refused
        public async Task FaqCategoryLifecycle()
        {
            var word = TestHost.Unique("fcat");
            var svc = TestHost.Get<IFaqCategoryService>();
            // Categories a and b are active (1) and c is inactive (0); all three must save.
            foreach (var (n, s) in new[] { ("a", 1), ("b", 1), ("c", 0) })
                Assert.True((await svc.SaveAsync(new FaqCategoryModel { Name = $"{word} {n}", Status = (short)s, DisplayOrder = 1 })).Status);
            // A second category with the same name as a is refused.
            Assert.False((await svc.SaveAsync(new FaqCategoryModel { Name = word + " a", Status = 1 })).Status);

            // Sorted by name descending, the three rows are c, b, a; page index 1 with length 2
            // skips c and b and leaves only a, while recordsTotal still counts all three matches,
            // the inactive c included.
            var page = (await svc.GetListAsync(TestHost.Grid(word, 1, 2, ("Name", DTOrderDir.DESC)))).Data;
            Assert.Equal(3, page.recordsTotal);
            Assert.Equal(new[] { word + " a" }, page.data.Select(x => x.Name));
            // The parameterless overload is the dropdown: it keeps the active b and leaves out the
            // inactive c.
            var dropdown = (await svc.GetListAsync()).Data.Select(x => x.Text).ToList();
            Assert.Contains(word + " b", dropdown);
            Assert.DoesNotContain(word + " c", dropdown);

            var db = TestHost.Get<FertiltyContext>();
            var a = IdOf(db.FaqCategory.Where(x => x.Name == word + " a"));
            var b = IdOf(db.FaqCategory.Where(x => x.Name == word + " b"));
            Assert.Equal(word + " a", (await svc.GetAsync(a)).Data.Name);
            // Renaming b to a name that a already holds is refused.
            Assert.False((await svc.UpdateAsync(new FaqCategoryModel { Id = b, Name = word + " a", Status = 1 })).Status);
            Assert.True((await svc.UpdateAsync(new FaqCategoryModel { Id = b, Name = word + " d", Status = 0, DisplayOrder = 7 })).Status);
            // A service from a new scope reads the update back from the database.
            var got = (await TestHost.Get<IFaqCategoryService>().GetAsync(b)).Data;
            Assert.Equal((word + " d", (short)0, 7), (got.Name, got.Status, got.DisplayOrder));

            // Deleting a keeps the row and sets its Status to -1, as the next line checks.
            Assert.True((await svc.DeleteAsync(a)).Status);
            Assert.Equal(-1, TestHost.Get<FertiltyContext>().FaqCategory.Single(x => x.Id == a.ToString()).Status);
            // Deleted rows drop out of the grid.
            Assert.DoesNotContain(word + " a", (await svc.GetListAsync(TestHost.Grid(word))).Data.data.Select(x => x.Name));
            // A soft-deleted name no longer blocks a new category with the same name.
            Assert.True((await svc.SaveAsync(new FaqCategoryModel { Name = word + " a", Status = 1 })).Status);
            var unknown = new FaqCategoryModel { Id = Guid.NewGuid(), Name = TestHost.Unique("x") };
            // An id with no row makes get, update and delete each fail with NoRecordFound.
            NotFound(await svc.GetAsync(unknown.Id), await svc.UpdateAsync(unknown), await svc.DeleteAsync(unknown.Id));
        }

        [Fact] // Job 20: grid by text (question or category name) and by type name, ids shown as names, dropdown of active Faq-type categories, CRUD
        public async Task FaqGridDropdownAndCrud()
        {
            var word = TestHost.Unique("faq");
            var db = TestHost.Get<FertiltyContext>();
            // catA's name lacks the word while catB's holds it, so a FAQ in catB is found by its
            // category name alone.
            var catA = new FaqCategory { Id = G(), Name = TestHost.Unique("cat"), Status = 1 };
            var catB = new FaqCategory { Id = G(), Name = word + " cat", Status = 1 };
            db.FaqCategory.AddRange(catA, catB);
            await db.SaveChangesAsync();
            var svc = TestHost.Get<IFaqService>();
            // stray is a category id with no row behind it.
            var stray = G();
            // one and three are active type-1 questions in catA; four is inactive and points at
            // the stray id.
            foreach (var (q, cat, type, status) in new[] { ("one", catA.Id, 1, 1), ("three", catA.Id, 1, 1), ("four", stray, 1, 0) })
                Assert.True((await svc.SaveAsync(new FaqModel { Question = $"{word} {q}", Answer = "x", Category = cat, FaqType = (short)type, Status = (short)status })).Status);
            // This question lacks the word and starts with "zz", so it sorts after the others; the
            // grid finds it only through catB's name.
            var other = "zz " + G();
            await svc.SaveAsync(new FaqModel { Question = other, Category = catB.Id, FaqType = 2, Status = 1 });

            // Ascending by question, the matches are four, one, three, then the catB question; the
            // inactive four is still listed.
            var grid = (await svc.GetListAsync(TestHost.Grid(word, 0, 10, ("Question", DTOrderDir.ASC)))).Data;
            Assert.Equal(new[] { "four", "one", "three" }.Select(q => $"{word} {q}").Append(other), grid.data.Select(x => x.Question));
            // The category column holds the category name where a row exists, and the raw id for
            // the stray one.
            Assert.Equal(new[] { stray, catA.Name, catA.Name, catB.Name }, grid.data.Select(x => x.Category));
            var page = (await svc.GetListAsync(TestHost.Grid(word, 1, 3, ("Question", DTOrderDir.ASC)))).Data;
            // Page index 1 of length 3 holds only the fourth match, while the total stays 4.
            Assert.Equal((4L, other), (page.recordsTotal, page.data.Single().Question));
            foreach (var type in new[] { FaqType.Faq, FaqType.Application })
            {
                // The search text is the enum's type name, so each grid holds only that type; the
                // catB question, saved with type 2, is the one expected under Application.
                var byType = (await svc.GetListAsync(TestHost.Grid(type.ToString(), 0, 10, ("UpdatedOn", DTOrderDir.DESC)))).Data.data.ToList();
                Assert.All(byType, x => Assert.Equal(type, x.FaqType));
                Assert.Contains(byType, x => x.Question == (type == FaqType.Faq ? word + " one" : other));
            }
            // The parameterless overload lists categories for the dropdown, with the id as Value
            // and the name as Text.
            var items = (await svc.GetListAsync()).Data;
            var dropdown = items.Select(x => x.Value).ToList();
            // catA appears exactly once even though it holds two FAQs.
            Assert.Single(dropdown, catA.Id);
            Assert.Equal(catA.Name, items.Single(x => x.Value == catA.Id).Text);
            // catB is active but at this point holds only a type-2 FAQ, and it is left out; the
            // stray id has no category row to list.
            Assert.DoesNotContain(catB.Id, dropdown);
            Assert.DoesNotContain(stray, dropdown);

            var id = IdOf(db.FaqManagement.Where(x => x.Question == word + " one"));
            var saved = (await svc.GetAsync(id)).Data;
            Assert.Equal((catA.Id, (short)1), (saved.Category, saved.FaqType));
            // The update moves the question to catB and type 2 along with the new text.
            Assert.True((await svc.UpdateAsync(new FaqModel { Id = id, Question = word + " two", Answer = "y", Category = catB.Id, FaqType = 2, Status = 1 })).Status);
            var got = (await TestHost.Get<IFaqService>().GetAsync(id)).Data;
            Assert.Equal((word + " two", "y", catB.Id, (short)2), (got.Question, got.Answer, got.Category, got.FaqType));
            Assert.True((await svc.DeleteAsync(id)).Status);
            Assert.Equal(-1, TestHost.Get<FertiltyContext>().FaqManagement.Single(x => x.Id == id.ToString()).Status);
            // After the renamed question is deleted, the word matches three rows: three, four and
            // the catB question.
            Assert.Equal(3, (await svc.GetListAsync(TestHost.Grid(word))).Data.recordsTotal);
            var unknown = new FaqModel { Id = Guid.NewGuid() };
            NotFound(await svc.GetAsync(unknown.Id), await svc.UpdateAsync(unknown), await svc.DeleteAsync(unknown.Id));
        }

        [Fact] // Job 21: Faq type grouped by active category in display order; other types grouped by lower-cased first letter, sorted
        public async Task GetFaqListGroupsByCategoryOrLetter()
        {
            // With an empty prefix the word begins with a space, so each name or question reads as
            // its label, a space and ten hex digits.
            var word = TestHost.Unique("");
            var db = TestHost.Get<FertiltyContext>();
            // first has the lower DisplayOrder, so it must come before second; off is inactive.
            var first = new FaqCategory { Id = G(), Name = "c1" + word, DisplayOrder = -5, Status = 1 };
            var second = new FaqCategory { Id = G(), Name = "c2" + word, DisplayOrder = -4, Status = 1 };
            var off = new FaqCategory { Id = G(), Name = "c3" + word, DisplayOrder = -6, Status = 0 };
            // Adding second before first makes insertion order differ from display order.
            db.FaqCategory.AddRange(second, first, off);
            // f4 sits in the inactive category and f5 is itself inactive, so neither should
            // appear; among the type-2 questions kd is inactive, and Xe is type 1 with no
            // category.
            foreach (var (q, cat, type, status) in new[] { ("f1", second.Id, 1, 1), ("f2", first.Id, 1, 1), ("f3", first.Id, 1, 1), ("f4", off.Id, 1, 1), ("f5", first.Id, 1, 0),
                ("Xa", null, 2, 1), ("xb", null, 2, 1), ("Mc", null, 2, 1), ("kd", null, 2, 0), ("Xe", null, 1, 1) })
                db.FaqManagement.Add(new FaqManagement { Id = G(), Question = q + word, Category = cat, FaqType = (short)type, Status = (short)status });
            // A question made of a single space has no first letter to group by, yet the letter
            // groups must still have no blank key.
            db.FaqManagement.Add(new FaqManagement { Id = G(), Question = " ", FaqType = 2, Status = 1 });
            await db.SaveChangesAsync();
            var svc = TestHost.Get<IFaqService>();

            // GetFaqList(1) returns one group per active category with its FAQs, and the groups
            // must already be in DisplayOrder.
            var byCategory = (await svc.GetFaqList(1)).Data;
            Assert.Equal(byCategory.OrderBy(x => x.DisplayOrder).Select(x => x.Category), byCategory.Select(x => x.Category));
            // Only the categories created here end with the word; off is absent because it is
            // inactive.
            var mine = byCategory.Where(x => x.Category.EndsWith(word)).ToList();
            Assert.Equal(new[] { first.Name, second.Name }, mine.Select(x => x.Category));
            // Items within a group are sorted before comparing, since their order is not checked.
            Assert.Equal(new[] { "f2", "f3" }, mine[0].FaqItems.Select(x => x.Question.Replace(word, "")).OrderBy(x => x));
            Assert.Equal(new[] { "f1" + word }, mine[1].FaqItems.Select(x => x.Question));

            // GetFaqList(2) groups type-2 questions under their first letter, and the group keys
            // must be sorted, distinct and never blank.
            var byLetter = (await svc.GetFaqList(2)).Data;
            Assert.Equal(byLetter.Select(x => x.Category).OrderBy(x => x), byLetter.Select(x => x.Category));
            Assert.Equal(byLetter.Count, byLetter.Select(x => x.Category).Distinct().Count());
            Assert.DoesNotContain(byLetter, x => string.IsNullOrWhiteSpace(x.Category));
            // Each of this test's questions is prefixed with its group key, so "xXa" means Xa sits
            // under "x".
            var items = byLetter.SelectMany(g => g.FaqItems.Where(x => x.Question.EndsWith(word)).Select(x => g.Category + x.Question.Replace(word, ""))).OrderBy(x => x);
            // Xa and xb share the lower-case "x" group despite their case; kd (inactive) and Xe
            // (type 1) are left out.
            Assert.Equal(new[] { "mMc", "xXa", "xxb" }, items);
        }

        [Fact] // Job 22: save, grid, get, update without renaming the key, soft delete, active rows by key; duplicate keys and unknown ids refused
        public async Task SiteSettingsLifecycle()
        {
            var key = TestHost.Unique("set");
            var svc = TestHost.Get<ISiteSettingsService>();
            // a and b are active and c is inactive; each value equals its key suffix.
            foreach (var (k, s) in new[] { ("a", 1), ("b", 1), ("c", 0) })
                Assert.True((await svc.SaveAsync(new SiteSettingsModel { SiteKey = key + k, Value = k, Status = (short)s })).Status);
            // A second setting with an existing key is refused.
            Assert.False((await svc.SaveAsync(new SiteSettingsModel { SiteKey = key + "a", Status = 1 })).Status);

            // By key descending the order is c, b, a; page index 1 of length 2 holds only a, and
            // the total of 3 includes the inactive c.
            var page = (await svc.GetListAsync(TestHost.Grid(key, 1, 2, ("SiteKey", DTOrderDir.DESC)))).Data;
            Assert.Equal((3L, key + "a"), (page.recordsTotal, page.data.Single().SiteKey));
            var keys = new List<string> { key + "a", key + "b", key + "c", key + "z" };
            // Lookup by keys returns only active rows: the inactive c and the unknown z are left
            // out.
            Assert.Equal(new[] { "a", "b" }, (await svc.GetListByKeysAsync(keys)).Data.Select(x => x.Value).OrderBy(x => x));

            var db = TestHost.Get<FertiltyContext>();
            var a = IdOf(db.SiteSettings.Where(x => x.SiteKey == key + "a"));
            Assert.Equal("a", (await svc.GetAsync(a)).Data.Value);
            // The update succeeds, but the read-back shows the key unchanged while the value and
            // content type change.
            Assert.True((await svc.UpdateAsync(new SiteSettingsModel { Id = a, SiteKey = key + "r", Value = "v", ContentType = "text", Status = 1 })).Status);
            var got = (await TestHost.Get<ISiteSettingsService>().GetAsync(a)).Data;
            Assert.Equal((key + "a", "v", "text"), (got.SiteKey, got.Value, got.ContentType));
            // Giving a the key held by b is refused, even though an update does not rename the
            // key.
            Assert.False((await svc.UpdateAsync(new SiteSettingsModel { Id = a, SiteKey = key + "b", Status = 1 })).Status);

            var b = IdOf(db.SiteSettings.Where(x => x.SiteKey == key + "b"));
            Assert.True((await svc.DeleteAsync(b)).Status);
            Assert.Equal(-1, TestHost.Get<FertiltyContext>().SiteSettings.Single(x => x.Id == b.ToString()).Status);
            // Only a, with its new value, comes back now: b is deleted and c is inactive.
            Assert.Equal(new[] { "v" }, (await svc.GetListByKeysAsync(keys)).Data.Select(x => x.Value));
            // A deleted key can be saved again.
            Assert.True((await svc.SaveAsync(new SiteSettingsModel { SiteKey = key + "b", Status = 1 })).Status);
            var unknown = new SiteSettingsModel { Id = Guid.NewGuid(), SiteKey = TestHost.Unique("x") };
            NotFound(await svc.GetAsync(unknown.Id), await svc.UpdateAsync(unknown), await svc.DeleteAsync(unknown.Id));
        }
    }

    public class DashboardSitemapTests
    {
        [Fact] // Job 23: active and inactive counts, inactive share of all rows rounded, 0 on an empty table (in a rolled-back transaction)
        public async Task DashboardTiles()
        {
            // Resolving IServiceProvider inside a scope gives that scope's provider, so the
            // context and the dashboard service below share one scope.
            var scope = TestHost.Get<IServiceProvider>();
            var db = scope.GetRequiredService<FertiltyContext>();
            var dash = scope.GetRequiredService<IDashboardService>();
            // The transaction is disposed without a commit, so the deletes and inserts are rolled
            // back when the test ends.
            await using var tx = await db.Database.BeginTransactionAsync();
            // Only AboutUs and Blogs are emptied, to check the zero case; the empty result also
            // shows that the dashboard reads inside this transaction.
            await db.Database.ExecuteSqlRawAsync("DELETE FROM AboutUs; DELETE FROM Blogs;");
            var empty = (await dash.GetAboutUsAsync()).Data;
            Assert.Equal((0, 0, 0), (empty.Active, empty.InActive, empty.Percentage));
            // The CMS table keeps its rows, so its tile is checked against this baseline.
            var cmsBefore = (await dash.GetCmsAsync()).Data;

            // Each table gets one active row, two inactive rows and four rows with status -1,
            // seven in all.
            foreach (short s in new short[] { 1, 0, 0, -1, -1, -1, -1 })
            {
                db.AboutUs.Add(new AboutUs { Id = FaqSettingsTests.G(), Status = s });
                db.Blogs.Add(new Blogs { Id = FaqSettingsTests.G(), Status = s, PostDate = DateTime.UtcNow });
                db.Cmsmanagement.Add(new Cmsmanagement { Id = FaqSettingsTests.G(), Status = s });
            }
            await db.SaveChangesAsync();
            // Active 1 and inactive 2; the share is inactive over all seven rows, 100 * 2 / 7 =
            // 28.57, rounded to 29, so deleted rows count in the denominator.
            foreach (var tile in new[] { (await dash.GetAboutUsAsync()).Data, (await dash.GetBlogsListAsync()).Data })
                Assert.Equal((1, 2, 29), (tile.Active, tile.InActive, tile.Percentage));
            var cms = (await dash.GetCmsAsync()).Data;
            // For CMS the expected share is worked out the same way from the table's full row
            // count, which includes rows that were there before.
            var share = (int)Math.Round(100.0 * cms.InActive / await db.Cmsmanagement.CountAsync());
            Assert.Equal((cmsBefore.Active + 1, cmsBefore.InActive + 2, share), (cms.Active, cms.InActive, cms.Percentage));
        }

        /// <summary>
        /// Regenerates the sitemap and reads each url entry's location and priority back from
        /// sitemap.xml in the shared web root; a missing priority becomes null.
        /// </summary>
        private static async Task<List<(string loc, string priority)>> Sitemap()
        {
            await TestHost.Get<ISitemapService>().GenerateSitemap();
            // The elements sit in the standard sitemap protocol namespace, so element names must
            // carry it to match.
            XNamespace ns = "http://www.sitemaps.org/schemas/sitemap/0.9";
            return XDocument.Load(Path.Combine(TestHost.WebRoot, "sitemap.xml")).Root.Elements(ns + "url")
                .Select(u => (u.Element(ns + "loc").Value, u.Element(ns + "priority")?.Value)).ToList();
        }

        [Fact] // Job 24: sitemap.xml holds the sitemap.json entries ("home" at 1.0) then active about-us, CMS and blog pages once each
        public async Task SitemapFromJsonAndDatabase()
        {
            // Unique inserts a space, which is replaced so the value can serve as a URL path.
            var seo = TestHost.Unique("seo").Replace(' ', '-');
            var db = TestHost.Get<FertiltyContext>();
            // Only the active about-us page should be listed, not the inactive one with suffix x.
            db.AboutUs.AddRange(new AboutUs { Id = FaqSettingsTests.G(), Name = "A", SeoUrl = seo + "a", Status = 1 }, new AboutUs { Id = FaqSettingsTests.G(), SeoUrl = seo + "x", Status = 0 });
            db.Cmsmanagement.Add(new Cmsmanagement { Id = FaqSettingsTests.G(), Title = "C", SeoUrl = seo + "c", Status = 1 });
            // Two active blogs share one SEO URL and a deleted blog has another; the shared URL
            // must be listed once and the deleted one not at all.
            foreach (short s in new short[] { 1, 1, -1 })
                db.Blogs.Add(new Blogs { Id = FaqSettingsTests.G(), Title = "B", SeoUrl = s == 1 ? seo + "b" : seo + "y", Status = s, PostDate = DateTime.UtcNow });
            await db.SaveChangesAsync();
            // The json folder is created if needed, and any sitemap.json left by an earlier run is
            // deleted, so the first generation has no JSON entries.
            var json = Path.Combine(Directory.CreateDirectory(Path.Combine(TestHost.WebRoot, "json")).FullName, "sitemap.json");
            File.Delete(json);
            // Database pages come in this order, about-us then CMS then blog, each under the
            // configured client base URL with priority 0.9.
            var expected = new[] { "about-us/" + seo + "a", seo + "c", "blog/" + seo + "b" }.Select(l => ("http://localhost:5000/" + l, "0.9"));

            var withoutJson = await Sitemap();
            // Filtering by the SEO word ignores pages that other tests left in the database.
            Assert.Equal(expected, withoutJson.Where(x => x.loc.Contains(seo)));
            Assert.DoesNotContain(withoutJson, x => x.loc.EndsWith("/home"));

            // Walks up from the test binary's folder until it finds one holding an example
            // directory, whose web root supplies the sample sitemap.json.
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "example"))) root = Path.GetDirectoryName(root);
            File.Copy(Path.Combine(root, "example", "wwwroot", "json", "sitemap.json"), json);
            var withJson = await Sitemap();
            // With the JSON file in place, its home entry comes first at priority 1.0, ahead of
            // the database pages, which stay the same.
            Assert.Equal(("http://localhost:5000/home", "1.0"), withJson[0]);
            Assert.Equal(expected, withJson.Where(x => x.loc.Contains(seo)));
        }
    }
}
