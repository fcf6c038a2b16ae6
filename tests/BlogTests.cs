/*
 * Runs the blog category and blog post services against the database context from TestHost,
 * checking both the service responses and the stored rows. Two helpers create a category or a post
 * through its service and then read the saved entity back by name or title. Each test therefore
 * builds its own rows under a TestHost.Unique prefix, and most searches use that prefix so rows
 * from other tests do not count. Deletes are checked as soft deletes that set Status to -1. The
 * public-side tests rewrite PostDate in the context and save it, so the newest-first order they
 * assert does not depend on when the rows were created.
 */
using CybeVel.Contract;
using FenteVex_Data.Entity;
using FenteVex_Model.API;
using FenteVex_Model.Models.Blogs;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Utility;
using Xunit;
using static CybeVel.Tests.TestHost;

namespace CybeVel.Tests
{
    public class BlogTests
    {
        private static FertiltyContext Db() => TestHost.Get<FertiltyContext>();

        /// <summary>
        /// Creates an active category by default and returns its Id parsed as a Guid. The lookup
        /// uses Single on the name, so two calls with the same name in one database make it throw.
        /// </summary>
        private static async Task<Guid> Category(string name, short status = 1)
        {
            Assert.True((await TestHost.Get<IBlogCategoryService>().SaveAsync(new BlogCategoryModel { Name = name, Status = status })).Status);
            return Guid.Parse(Db().BlogCategory.Single(c => c.Name == name).Id);
        }

        /// <summary>
        /// Saves an active post with a banner image and returns the stored entity. The lookup uses
        /// Single on the title, so titles must be unique across the database. firstShow sets
        /// IsFistShow, and content lets a test plant a keyword.
        /// </summary>
        private static async Task<Blogs> Post(Guid category, string title, string author = "Ann", short firstShow = 0, string content = "text")
        {
            var r = await TestHost.Get<IBlogService>().SaveAsync(new BlogModel { Title = title, AuthorName = author, CategoryId = category, Content = content, Status = 1, IsFistShow = firstShow, BannerImage = TestHost.Image() });
            Assert.True(r.Status, r.Message);
            return Db().Blogs.Single(b => b.Title == title);
        }

        // Job 8: categories saved, listed (active dropdown; searched, sorted, paged grid), read, renamed, soft-deleted.
        [Fact]
        public async Task BlogCategoryCrudGridAndDropdown()
        {
            var svc = TestHost.Get<IBlogCategoryService>();
            var w = TestHost.Unique("Cat");
            var a = await Category(w + " a");
            var b = await Category(w + " b");
            // Status 0 makes this category inactive: the dropdown below leaves it out, but the
            // grid still counts it.
            var c = await Category(w + " c", 0);
            var dup = await svc.SaveAsync(new BlogCategoryModel { Name = w + " a", Status = 1 });
            Assert.Equal((false, string.Format(Messages.AlreadyExist, w + " a")), (dup.Status, dup.Message));

            // Only rows with this test's prefix are kept. The values are sorted because the
            // dropdown's own order is not part of the check.
            var drop = (await svc.GetListAsync()).Data.Where(i => i.Text.StartsWith(w)).Select(i => i.Value).OrderBy(v => v);
            Assert.Equal(new[] { a.ToString(), b.ToString() }.OrderBy(v => v), drop);
            // The grid is sorted by Name descending (c, b, a), and page index 1 of size 2 skips
            // two rows. That leaves only "a", while recordsTotal still counts all three matches.
            var grid = (await svc.GetListAsync(TestHost.Grid(w, 1, 2, ("Name", DTOrderDir.DESC)))).Data;
            Assert.Equal(3, grid.recordsTotal);
            Assert.Equal(w + " a", Assert.Single(grid.data).Name);

            Assert.Equal(w + " b", (await svc.GetAsync(b)).Data.Name);
            Assert.True((await svc.UpdateAsync(new BlogCategoryModel { Id = b, Name = w + " B2", Status = 1 })).Status);
            Assert.Equal(w + " B2", Db().BlogCategory.Find(b.ToString()).Name);
            Assert.True((await svc.DeleteAsync(c)).Status);
            Assert.Equal(-1, Db().BlogCategory.Find(c.ToString()).Status);
            // After the soft delete of c, the grid total drops from 3 to 2, so rows with Status -1
            // are left out of the grid.
            Assert.Equal(2, (await svc.GetListAsync(TestHost.Grid(w))).Data.recordsTotal);

            var none = Guid.NewGuid();
            NotFound(await svc.GetAsync(none), await svc.UpdateAsync(new BlogCategoryModel { Id = none, Name = TestHost.Unique("Cat") }), await svc.DeleteAsync(none));
        }

        // A name is taken only by another live category: an update keeps its own name, a deleted one's name is free.
        [Fact]
        public async Task BlogCategoryNameRules()
        {
            var svc = TestHost.Get<IBlogCategoryService>();
            var w = TestHost.Unique("Cat");
            var a = await Category(w + " a");
            var b = await Category(w + " b");
            // Saving a category under its own name while changing its status succeeds, so a row
            // does not clash with itself.
            Assert.True((await svc.UpdateAsync(new BlogCategoryModel { Id = a, Name = w + " a", Status = 0 })).Status);
            var clash = await svc.UpdateAsync(new BlogCategoryModel { Id = a, Name = w + " b", Status = 1 });
            Assert.Equal((false, string.Format(Messages.AlreadyExist, w + " b")), (clash.Status, clash.Message));
            Assert.True((await svc.DeleteAsync(b)).Status);
            // The name "b" is free again because its only holder was soft-deleted.
            Assert.True((await svc.SaveAsync(new BlogCategoryModel { Name = w + " b", Status = 1 })).Status);
        }

        // Job 9: posts saved with banners, found in the grid by title, category or author, read, updated, soft-deleted.
        [Fact]
        public async Task BlogAdminSaveGridGetUpdateDelete()
        {
            var svc = TestHost.Get<IBlogService>();
            var w = TestHost.Unique("Post");
            var au = TestHost.Unique("Bob");
            var catName = TestHost.Unique("Cat");
            var cat = await Category(catName);
            var one = await Post(cat, w + " One");
            var two = await Post(cat, w + " Two", au);
            Assert.True((await svc.SaveAsync(new BlogModel { Title = w + " one", CategoryId = cat, Status = 1, BannerImage = TestHost.Image() })).Status);
            // The SEO URL is the title in lower case with spaces turned into hyphens, e.g. a title
            // of "Post 7 One" gives "post-7-one".
            Assert.Equal(w.ToLower().Replace(' ', '-') + "-one", one.SeoUrl);
            Assert.Single(Db().Blogs.Where(p => p.SeoUrl == one.SeoUrl + "-new"));

            // Sorted by title with page index 1 and size 2, the third post, "Two", is alone on the
            // page, while recordsTotal is 3.
            var page = (await svc.GetListAsync(TestHost.Grid(w, 1, 2, ("Title", DTOrderDir.ASC)))).Data;
            Assert.Equal(3, page.recordsTotal);
            Assert.Equal(two.Id, Assert.Single(page.data).Id);
            // Searching by the category name alone matches all three posts, so the grid search
            // also covers the category name.
            Assert.Equal(3, (await svc.GetListAsync(TestHost.Grid(catName))).Data.recordsTotal);
            Assert.Equal(two.Id, Assert.Single((await svc.GetListAsync(TestHost.Grid(au))).Data.data).Id);

            var got = (await svc.GetAsync(Guid.Parse(one.Id))).Data;
            var img = Db().ImageManagement.Single(i => i.ReferenceId == one.Id);
            // The banner's stored ImageManagement row has ItemType 1 and Status 1, and its Url
            // matches the BannerURL the service returns.
            Assert.Equal(("banner.png", got.BannerURL, (short)1, (short)1), (got.BannerName, img.Url, img.ItemType, img.Status));
            Assert.Equal(one.CreatedOn, got.CreatedOn);
            Assert.True(File.Exists(Path.Combine(TestHost.WebRoot, got.BannerURL)));

            // Upper-casing the other post's URL still clashes, so the check ignores case.
            got.SeoURL = two.SeoUrl.ToUpper();
            var clash = await svc.UpdateAsync(got);
            Assert.Equal((false, "Same SEO Url is exist, please change SEO Url"), (clash.Status, clash.Message));
            got.SeoURL = one.SeoUrl + "-x";
            // A new banner on update retires the old image row to -1 and leaves exactly one active
            // image.
            got.BannerImage = TestHost.Image();
            Assert.True((await TestHost.Get<IBlogService>().UpdateAsync(got)).Status);
            Assert.Equal(one.SeoUrl + "-x", Db().Blogs.Find(one.Id).SeoUrl);
            var imgs = Db().ImageManagement.Where(i => i.ReferenceId == one.Id).ToList();
            Assert.Equal(-1, imgs.Single(i => i.Id == img.Id).Status);
            Assert.Single(imgs, i => i.Status == 1);

            Assert.True((await svc.DeleteAsync(Guid.Parse(one.Id))).Status);
            Assert.Equal(-1, Db().Blogs.Find(one.Id).Status);
            // Deleting a post also soft-deletes every image row that points to it.
            Assert.All(Db().ImageManagement.Where(i => i.ReferenceId == one.Id), i => Assert.Equal(-1, i.Status));
            Assert.Equal(2, (await svc.GetListAsync(TestHost.Grid(w))).Data.recordsTotal);
            var none = Guid.NewGuid();
            NotFound(await svc.GetAsync(none), await svc.UpdateAsync(new BlogModel { Id = none }), await svc.DeleteAsync(none));
        }

        // The SEO clash counts only other live posts: an update keeps its own URL and banner, a deleted post's URL is reused.
        [Fact]
        public async Task BlogSeoUrlRules()
        {
            var svc = TestHost.Get<IBlogService>();
            var title = TestHost.Unique("Post");
            var post = await Post(await Category(TestHost.Unique("Cat")), title);
            // The model comes back from GetAsync without a new BannerImage, so the update below
            // must keep the stored banner active.
            var model = (await svc.GetAsync(Guid.Parse(post.Id))).Data;
            model.Content = "changed";
            Assert.True((await svc.UpdateAsync(model)).Status);
            Assert.Equal(1, Db().ImageManagement.Single(i => i.ReferenceId == post.Id).Status);
            Assert.True((await svc.DeleteAsync(Guid.Parse(post.Id))).Status);
            // Reusing the deleted post's title gives the same SEO URL with no "-new" suffix, so
            // there are two rows with that URL.
            Assert.True((await svc.SaveAsync(new BlogModel { Title = title, CategoryId = model.CategoryId, Status = 1, BannerImage = TestHost.Image() })).Status);
            Assert.Equal(2, Db().Blogs.Count(b => b.SeoUrl == post.SeoUrl));
        }

        // Job 10: public list (category, keyword, author, paging, banners), newest post with active categories, details by any-case SEO URL.
        [Fact]
        public async Task BlogPublicListInitialAndDetails()
        {
            var svc = TestHost.Get<IBlogService>();
            var catName = TestHost.Unique("Cat");
            var cat = await Category(catName);
            // This inactive category is the one GetInitialAsync must leave out of its category
            // list.
            var off = await Category(TestHost.Unique("Cat"), 0);
            var w = TestHost.Unique("Post");
            var posts = new[] { await Post(cat, w + " 1"), await Post(cat, w + " 2", "Zed"), await Post(cat, w + " 3", content: "needle " + w), await Post(cat, w + " 4") };
            // The IsFistShow=1 post is left out of the public list, which is why SearchCount below
            // is 4 and not 5.
            await Post(cat, w + " hidden", firstShow: 1);
            var db = Db();
            // Moving posts well before the oldest row and past the newest row in the shared
            // database fixes their place in newest-first results, whatever other tests have
            // inserted.
            var oldest = db.Blogs.Min(b => b.PostDate).AddDays(-10);
            var newest = db.Blogs.Max(b => b.PostDate).AddDays(1);
            for (var i = 0; i < 3; i++)
            {
                // Spacing the posts an hour apart orders them as posts[0] < posts[1] < posts[2] by
                // date.
                db.Blogs.Find(posts[i].Id).PostDate = oldest.AddHours(i);
            }
            db.Blogs.Find(posts[3].Id).PostDate = newest;
            db.SaveChanges();

            // The category is matched in upper case, and PageNumber here starts at 1. Newest
            // first, the order is posts 3, 2, 1, 0, so page 2 of size 3 holds only posts[0].
            var list = await svc.GetListAsync(new BlogFilterModel { Category = catName.ToUpper(), PageNumber = 2, PageSize = 3 });
            Assert.Equal(4, list.SearchCount);
            Assert.Equal(posts[0].Id, Assert.Single(list.Data).Id);
            // The public BannerUrl is the stored image Url with a leading "/".
            Assert.Equal("/" + db.ImageManagement.Single(i => i.ReferenceId == posts[0].Id).Url, list.Data.Single().BannerUrl);
            Assert.Equal(posts[2].Id, Assert.Single((await svc.GetListAsync(new BlogFilterModel { SearchKeyword = "NEEDLE " + w })).Data).Id);
            // The author filter "zed" matches the post by "Zed", so the author filter ignores
            // case.
            Assert.Equal(posts[1].Id, Assert.Single((await svc.GetListAsync(new BlogFilterModel { Category = catName, AuthorName = "zed" })).Data).Id);

            var init = (await svc.GetInitialAsync()).Data;
            // posts[3] has the latest PostDate in the database, so it is the post the initial view
            // shows.
            Assert.Equal(posts[3].Id, init.BlogDetailApiModel.Id);
            Assert.Contains(init.CategoryList, c => c.Value == cat.ToString());
            Assert.DoesNotContain(init.CategoryList, c => c.Value == off.ToString());

            // The first four characters of the slug are replaced with "POST" to check that the
            // lookup ignores case.
            var d = (await svc.GetDetailsAsync("POST" + posts[1].SeoUrl.Substring(4))).Data;
            // Previous is the older neighbour by PostDate and Next is the newer one.
            Assert.Equal((posts[1].Id, posts[0].SeoUrl, posts[2].SeoUrl), (d.Id, d.PreviousPageUrl, d.NextPageUrl));
            Assert.Equal(posts.Take(3).Select(p => p.Id), d.MoreBlogList.Select(m => m.Id));
            Assert.False((await svc.GetDetailsAsync(TestHost.Unique("none"))).Status);
        }

        // Deleted posts and inactive categories stay off the public side: not listed, not found, not taken as a neighbour.
        [Fact]
        public async Task BlogPublicHidesInactive()
        {
            var svc = TestHost.Get<IBlogService>();
            var w = TestHost.Unique("Post");
            var cat = await Category(TestHost.Unique("Cat"));
            // The fourth post sits in an inactive category, so the public list below leaves it out
            // even though its title matches.
            var posts = new[] { await Post(cat, w + " 1"), await Post(cat, w + " 2"), await Post(cat, w + " 3"), await Post(await Category(TestHost.Unique("Cat"), 0), w + " 4") };
            var db = Db();
            var newest = db.Blogs.Max(b => b.PostDate);
            for (var i = 0; i < 3; i++)
            {
                // The three posts get dates one, two and three days past the current newest row,
                // so posts[2] is newest.
                db.Blogs.Find(posts[i].Id).PostDate = newest.AddDays(i + 1);
            }
            db.SaveChanges();
            Assert.True((await svc.DeleteAsync(Guid.Parse(posts[1].Id))).Status);

            // With posts[1] deleted, the next link from posts[0] skips to posts[2].
            Assert.Equal(posts[2].SeoUrl, (await svc.GetDetailsAsync(posts[0].SeoUrl)).Data.NextPageUrl);
            Assert.Equal("No data found!!", (await svc.GetDetailsAsync(posts[1].SeoUrl)).Message);
            // Results are newest first and leave out both the deleted post and the post in the
            // inactive category.
            Assert.Equal(new[] { posts[2].Id, posts[0].Id }, (await svc.GetListAsync(new BlogFilterModel { SearchKeyword = w })).Data.Select(p => p.Id));
        }
    }
}
