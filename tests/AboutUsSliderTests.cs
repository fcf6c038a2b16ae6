/*
 * Integration tests that call the about-us and slider services resolved from TestHost, then read
 * rows straight from FertiltyContext to check what was stored. Each test makes its own records
 * with TestHost.Unique names, and the helpers find rows again by name or header with Single, so
 * those values must not repeat in the database. Deletes are checked as soft deletes: rows and
 * their ImageManagement entries remain, marked Status.Deleted. Admin calls return
 * web-root-relative image paths, while the public calls return them with a leading slash.
 */
using CybeVel.Contract;
using FenteVex_Data.Entity;
using FenteVex_Model.Models;
using FenteVex_Model.Models.SliderMaster;
using System;
using System.Linq;
using System.Threading.Tasks;
using Utility;
using Xunit;
using Status = Utility.Status;

namespace CybeVel.Tests
{
    public class AboutUsSliderTests
    {
        private static FertiltyContext Db() => TestHost.Get<FertiltyContext>();
        private static IAboutUsService About() => TestHost.Get<IAboutUsService>();
        private static ISliderMasterService Sliders() => TestHost.Get<ISliderMasterService>();

        /// <summary>
        /// Fails the test with the service's message when saving fails, then returns the stored
        /// entity; an empty pages array is sent as a null ShowOnPage.
        /// </summary>
        private static async Task<AboutUs> SaveAbout(string name, int order = 0, bool banner = false, string title = null, string designation = null, short status = 1, params string[] pages)
        {
            var saved = await About().SaveAsync(new AboutUsModel { Name = name, Title = title, Designation = designation, DisplayOrder = order, Status = status, ShowOnPage = pages.Length > 0 ? pages.ToList() : null, BannerImage = banner ? TestHost.Image() : null });
            Assert.True(saved.Status, saved.Message);
            return Db().AboutUs.Single(a => a.Name == name);
        }

        /// <summary>
        /// Every slide made here carries an image, so an Image slider gets one ImageManagement row
        /// per slide.
        /// </summary>
        private static SliderListItems Slide(string content, int order) => new SliderListItems { Content = content, DisplayOrder = order, SliderItemsImage = TestHost.Image() };

        /// <summary>
        /// Returns the stored master Id as a string; service calls take it parsed as a Guid.
        /// </summary>
        private static async Task<string> SaveSlider(string pageKey, string header, SliderDisplayType display, short type, params SliderListItems[] slides)
        {
            var saved = await Sliders().SaveAsync(new SliderMasterModel { ReferencePageKey = pageKey, Header = header, DisplayType = (short)display, SliderType = type, Status = 1, SliderItems = slides.ToList() });
            Assert.True(saved.Status, saved.Message);
            return Db().SliderMaster.Single(s => s.Header == header).Id;
        }

        // Job 11: grid search over title, designation and name with sort and paging; save, get, update with a new banner, delete.
        [Fact]
        public async Task AboutUsAdminSavesListsGetsUpdatesAndDeletes()
        {
            var word = TestHost.Unique("abt");
            var a = await SaveAbout("A " + word, banner: true, pages: new[] { "1", "2" });
            await SaveAbout(TestHost.Unique("B"), title: word);
            await SaveAbout(TestHost.Unique("C"), designation: word);

            // The search is upper case, so matching ignores case; the three entries match by name,
            // title and designation. With Name descending and these paging values, the test
            // expects only the "A " entry on the page while recordsTotal counts all three.
            var grid = (await About().GetListAsync(TestHost.Grid(word.ToUpper(), 1, 2, ("Name", DTOrderDir.DESC)))).Data;
            Assert.Equal(3, grid.recordsTotal);
            Assert.Equal(a.Id, Assert.Single(grid.data).Id);

            var got = (await About().GetAsync(Guid.Parse(a.Id))).Data;
            var banner = Db().ImageManagement.Single(i => i.ReferenceId == a.Id);
            // The SEO URL is the slug of the name, e.g. name "A x" gives "a-x", and the banner is
            // stored with ItemType 4, ImageType.Aboutus.
            Assert.Equal(("a-" + word.Replace(' ', '-'), (short)ImageType.Aboutus), (got.SeoURL, banner.ItemType));
            Assert.Equal(new[] { "1", "2" }, got.ShowOnPage);
            Assert.Equal((banner.Url, banner.Name), (got.BannerURL, got.BannerName));
            // The entity keeps the pages as one comma-joined string, which GetAsync splits back
            // into the list "1", "2".
            Assert.Equal("1,2", a.ShowOnPage);

            got.Title = "changed";
            got.BannerImage = TestHost.Image();
            // A new BannerImage soft-deletes the old image row and adds a new active one, so
            // exactly one stays active.
            Assert.True((await About().UpdateAsync(got)).Status);
            var images = Db().ImageManagement.Where(i => i.ReferenceId == a.Id).ToList();
            Assert.Equal((short)Status.Deleted, images.Single(i => i.Id == banner.Id).Status);
            Assert.Single(images, i => i.Status == (short)Status.Active);
            Assert.Equal("changed", Db().AboutUs.Single(x => x.Id == a.Id).Title);

            Assert.True((await About().DeleteAsync(Guid.Parse(a.Id))).Status);
            // Delete soft-deletes the entry and every image of it, and the grid then counts only
            // the two other matches.
            Assert.Equal((short)Status.Deleted, Db().AboutUs.Single(x => x.Id == a.Id).Status);
            Assert.All(Db().ImageManagement.Where(i => i.ReferenceId == a.Id).ToList(), i => Assert.Equal((short)Status.Deleted, i.Status));
            Assert.Equal(2, (await About().GetListAsync(TestHost.Grid(word))).Data.recordsTotal);
            Assert.Equal(Messages.NoRecordFound, (await About().GetAsync(Guid.NewGuid())).Message);
        }

        // SEO URL rules: an active clash on create appends "-new", on update it is refused with nothing stored; the own URL, no banner and no page list keep what is stored.
        [Fact]
        public async Task AboutUsSeoClashAndUpdateKeepRules()
        {
            var name = TestHost.Unique("Seo");
            var first = await SaveAbout(name, banner: true, pages: "2");
            // Upper case with hyphens gives the same slug as the first name, so on create the
            // service appends "-new" instead of refusing.
            var second = await SaveAbout(name.ToUpper().Replace(' ', '-'));
            Assert.Equal(first.SeoUrl + "-new", second.SeoUrl);

            var clash = (await About().GetAsync(Guid.Parse(second.Id))).Data;
            // On update a clash, even in another case, is refused, and Title staying null shows
            // nothing of that update was stored.
            clash.SeoURL = first.SeoUrl.ToUpper();
            clash.Title = "clash";
            Assert.False((await About().UpdateAsync(clash)).Status);
            Assert.Null(Db().AboutUs.Single(x => x.Id == second.Id).Title);

            var keep = (await About().GetAsync(Guid.Parse(first.Id))).Data;
            // A null page list and no new banner keep the stored "2" and the existing image; the
            // entry's own SEO URL is not a clash with itself.
            keep.ShowOnPage = null;
            keep.Title = "kept";
            Assert.True((await About().UpdateAsync(keep)).Status);
            var stored = Db().AboutUs.Single(x => x.Id == first.Id);
            Assert.Equal(("kept", "2", first.SeoUrl), (stored.Title, stored.ShowOnPage, stored.SeoUrl));
            Assert.Single(Db().ImageManagement.Where(i => i.ReferenceId == first.Id && i.Status == (short)Status.Active));

            // After the delete the slug is free again: the underscore name gives the same slug and
            // gets it without "-new", since only active entries clash.
            await About().DeleteAsync(Guid.Parse(first.Id));
            Assert.Equal(first.SeoUrl, (await SaveAbout(name.Replace(' ', '_'))).SeoUrl);
            // Unknown ids give NoRecordFound on both update and delete.
            Assert.Equal(Messages.NoRecordFound, (await About().UpdateAsync(new AboutUsModel { Id = Guid.NewGuid() })).Message);
            Assert.Equal(Messages.NoRecordFound, (await About().DeleteAsync(Guid.NewGuid())).Message);
        }

        // Job 12: public list (all or by page type) with image URLs and Count; detail by SEO URL in any case with slides and the Other entries.
        [Fact]
        public async Task AboutUsPublicListAndDetail()
        {
            // Seconds since 2020-01-01, negated: 100000 s after that date gives -100000 and a day
            // later -186400, so each run's entries come before older test data in the lists that
            // sort by DisplayOrder, as the order checks below expect.
            var order = -(int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds;
            // a and b are on page "1" (Other), c only on page "2".
            var a = await SaveAbout(TestHost.Unique("Pa"), order, banner: true, pages: new[] { "2", "1" });
            var b = await SaveAbout(TestHost.Unique("Pb"), order + 1, pages: "1");
            var c = await SaveAbout(TestHost.Unique("Pc"), order, pages: "2");
            var mine = new[] { a.Id, b.Id, c.Id };
            var bannerUrl = "/" + Db().ImageManagement.Single(i => i.ReferenceId == a.Id).Url;

            // Other is 1, so only a and b are expected, a first by its lower order; a's banner
            // comes as a root-relative URL and b, with no banner, gives null.
            var other = await About().GetListAsync((short)AboutshowOnPage.Other);
            Assert.Equal(other.Data.Count(), other.Count);
            Assert.Equal(new[] { (a.Id, bannerUrl), (b.Id, (string)null) }, other.Data.Where(x => mine.Contains(x.Id)).Select(x => (x.Id, x.ImageUrl)));
            // A null page type lists all active entries, here all three.
            Assert.Equal(3, (await About().GetListAsync((short?)null)).Data.Count(x => mine.Contains(x.Id)));

            await SaveSlider(a.Id, TestHost.Unique("Hdr"), SliderDisplayType.ContentSlider, (short)SliderType.Image, Slide("s1", 1), Slide("s2", 2));
            // The SEO URL is sent in upper case, so the lookup ignores case; slides come from the
            // slider whose ReferencePageKey is the entry's Id.
            var detail = await About().GetAsync(a.SeoUrl.ToUpper());
            Assert.True(detail.Status, detail.Message);
            Assert.Equal((a.Id, bannerUrl), (detail.Data.Details.Id, detail.Data.Details.ImageUrl));
            Assert.Equal(new[] { "s1", "s2" }, detail.Data.Details.SlidesItems.Select(s => s.Content).OrderBy(s => s));
            Assert.All(detail.Data.Details.SlidesItems, s => Assert.StartsWith("/uploads/CMS/", s.SliderImageUrl));
            // OtherAboutUs holds up to eight Other entries without the shown one: b leads by its
            // order, and c is absent as it is only on page 2.
            var others = detail.Data.OtherAboutUs.Select(o => o.Id).ToList();
            Assert.Equal(b.Id, others.First());
            Assert.InRange(others.Count, 1, 8);
            Assert.DoesNotContain(a.Id, others);
            Assert.DoesNotContain(c.Id, others);

            // A missing SEO URL fails with Data still set but Details null.
            var missing = await About().GetAsync(TestHost.Unique("none"));
            Assert.False(missing.Status);
            Assert.Null(missing.Data.Details);
        }

        // Inactive entries are neither listed nor found; slides of a deleted slider are not shown.
        [Fact]
        public async Task AboutUsPublicHidesInactiveEntriesAndDeletedSlides()
        {
            // Status 0 keeps the entry out of both lists and the detail lookup.
            var hidden = await SaveAbout(TestHost.Unique("Off"), status: 0, pages: "1");
            Assert.DoesNotContain((await About().GetListAsync((short?)null)).Data, x => x.Id == hidden.Id);
            Assert.DoesNotContain((await About().GetListAsync((short)AboutshowOnPage.Other)).Data, x => x.Id == hidden.Id);
            Assert.False((await About().GetAsync(hidden.SeoUrl)).Status);

            var shown = await SaveAbout(TestHost.Unique("On"));
            var slider = await SaveSlider(shown.Id, TestHost.Unique("Hdr"), SliderDisplayType.HeaderSlider, (short)SliderType.Image, Slide("x", 1));
            // Once the slider is deleted, its slides no longer appear on the entry's detail.
            await Sliders().DeleteAsync(Guid.Parse(slider));
            Assert.Empty((await About().GetAsync(shown.SeoUrl)).Data.Details.SlidesItems);
        }

        // Job 18: grid joined to about-us and page names with search, label sort and paging; get, page list and delete with slide images.
        [Fact]
        public async Task SliderSavesListsGetsAndDeletes()
        {
            var word = TestHost.Unique("sld");
            var about = await SaveAbout("Team " + word);
            // The CMS page is added straight to the context so a slider can reference it and the
            // grid can show its Title.
            var page = new Cmsmanagement { Id = Guid.NewGuid().ToString(), Title = "Page " + word, Status = 1 };
            var db = Db();
            db.Cmsmanagement.Add(page);
            db.SaveChanges();
            var header = TestHost.Unique("Hdr");
            var id = await SaveSlider(about.Id, header + "1", SliderDisplayType.HeaderSlider, 1, Slide("b", 2), Slide("a", 1));
            await SaveSlider(page.Id, header + "2", SliderDisplayType.Testimonial, 1, Slide("t", 1));
            await SaveSlider(about.Id, header + "3", SliderDisplayType.ContentSlider, 1, Slide("c", 1));

            // The word is only in the entry's name and the page's title, so sliders match through
            // those joins. ContentDisplay descending sorts by label text: Testimonial,
            // HeaderSlider, ContentSlider; page 0 of size 2 keeps the first two, and
            // ReferencePageKey shows the page title or entry name.
            var grid = (await Sliders().GetListAsync(TestHost.Grid(word.ToUpper(), 0, 2, ("ContentDisplay", DTOrderDir.DESC)))).Data;
            Assert.Equal(3, grid.recordsTotal);
            Assert.Equal(new[] { ("Page " + word, SliderDisplayType.Testimonial), ("Team " + word, SliderDisplayType.HeaderSlider) }, grid.data.Select(x => (x.ReferencePageKey, x.ContentDisplay)));

            var got = (await Sliders().GetAsync(Guid.Parse(id))).Data;
            // Slides come back in DisplayOrder, a(1) before b(2), though b was sent first; admin
            // paths have no leading slash.
            Assert.Equal(new[] { "a", "b" }, got.SliderItems.Select(s => s.Content));
            Assert.All(got.SliderItems, s => Assert.StartsWith("uploads/CMS/", s.SlideItemsImageUrl));
            var onAbout = (await Sliders().GetSliderListAsync(about.Id)).Data;
            // Two of the three sliders reference the about-us entry.
            Assert.Equal(2, onAbout.Count);
            Assert.Equal(new[] { "a", "b" }, onAbout.Single(s => s.Id == id).Slides.Select(s => s.Content));
            var testimonial = Assert.Single(Assert.Single((await Sliders().GetSliderListAsync(page.Id)).Data).Slides);
            // Testimonial slides are stored under the testimonial folder.
            Assert.StartsWith("/uploads/CMS/testimonial/", testimonial.SliderImageUrl);

            Assert.True((await Sliders().DeleteAsync(Guid.Parse(id))).Status);
            db = Db();
            // Delete marks the master, its two slides and their two images Deleted; images are
            // found by the slides' Ids as ReferenceId.
            var slides = db.SliderItems.Where(s => s.SliderMasterId == id).ToList();
            var slideIds = slides.Select(s => s.Id).ToList();
            Assert.Equal((short)Status.Deleted, db.SliderMaster.Single(s => s.Id == id).Status);
            Assert.All(slides, s => Assert.Equal((short)Status.Deleted, s.Status));
            var images = db.ImageManagement.Where(i => slideIds.Contains(i.ReferenceId)).ToList();
            Assert.Equal(2, images.Count);
            Assert.All(images, i => Assert.Equal((short)Status.Deleted, i.Status));
            Assert.Single((await Sliders().GetSliderListAsync(about.Id)).Data);
            Assert.Equal(Messages.NoRecordFound, (await Sliders().GetAsync(Guid.NewGuid())).Message);
        }

        // Update keeps sent slides (a new file replacing the image in its row, none keeping it), drops the rest with their images and adds new ones; only Image sliders record images.
        [Fact]
        public async Task SliderUpdateKeepsReplacesDropsAndAddsSlides()
        {
            // A bare "page" key is enough to save a slider.
            var id = await SaveSlider("page", TestHost.Unique("Upd"), SliderDisplayType.HeaderSlider, 1, Slide("one", 1), Slide("two", 2), Slide("three", 3));
            var model = (await Sliders().GetAsync(Guid.Parse(id))).Data;
            var before = model.SliderItems.ToList();
            // Trace: one gets a new image, two moves to order 5, three is left out and four is
            // added at 4, so the stored order becomes one(1), four(4), two(5).
            model.SliderItems[0].SliderItemsImage = TestHost.Image();
            model.SliderItems[1].DisplayOrder = 5;
            model.SliderItems.RemoveAt(2);
            model.SliderItems.Add(Slide("four", 4));
            Assert.True((await Sliders().UpdateAsync(model)).Status);

            var after = (await Sliders().GetAsync(Guid.Parse(id))).Data.SliderItems;
            Assert.Equal(new[] { "one", "four", "two" }, after.Select(s => s.Content));
            // Kept slides keep their Ids; only one, which got a new file, has a new image path.
            Assert.Equal((before[0].Id, before[1].Id), (after[0].Id, after[2].Id));
            Assert.NotEqual(before[0].SlideItemsImageUrl, after[0].SlideItemsImageUrl);
            Assert.Equal(before[1].SlideItemsImageUrl, after[2].SlideItemsImageUrl);
            var db = Db();
            // Still one image row for one: the new file replaces the path in the existing row
            // instead of adding another.
            Assert.Single(db.ImageManagement.Where(i => i.ReferenceId == before[0].Id.ToString()));
            // Three, left out of the update, is soft-deleted with its image; entity Ids are
            // strings, so the Guid is turned to text first.
            var three = before[2].Id.ToString();
            Assert.Equal((short)Status.Deleted, db.SliderItems.Single(s => s.Id == three).Status);
            Assert.Equal((short)Status.Deleted, db.ImageManagement.Single(i => i.ReferenceId == three).Status);

            // A new file reaches a slide that had no image, and testimonial slides keep their own upload.
            var quote = await SaveSlider("page", TestHost.Unique("Tst"), SliderDisplayType.Testimonial, 1, Slide("q", 1), new SliderListItems { Content = "bare", DisplayOrder = 2 });
            var quotes = (await Sliders().GetAsync(Guid.Parse(quote))).Data;
            // A slide saved without a file has a null image path.
            Assert.Null(quotes.SliderItems[1].SlideItemsImageUrl);
            // On update a new file reaches the slide that had none, and both land in the
            // testimonial folder.
            quotes.SliderItems.ForEach(s => s.SliderItemsImage = TestHost.Image());
            Assert.True((await Sliders().UpdateAsync(quotes)).Status);
            Assert.All((await Sliders().GetAsync(Guid.Parse(quote))).Data.SliderItems, s => Assert.StartsWith("uploads/CMS/testimonial/", s.SlideItemsImageUrl));

            // Slider type 2 is not SliderType.Image, so its slide records no image although one
            // was sent.
            var plain = await SaveSlider("page", TestHost.Unique("Txt"), SliderDisplayType.CounterSlider, 2, Slide("n", 1));
            var plainSlide = Db().SliderItems.Single(s => s.SliderMasterId == plain).Id;
            Assert.False(Db().ImageManagement.Any(i => i.ReferenceId == plainSlide));
            Assert.Equal(Messages.NoRecordFound, (await Sliders().UpdateAsync(new SliderMasterModel { Id = Guid.NewGuid() })).Message);
            Assert.Equal(Messages.NoRecordFound, (await Sliders().DeleteAsync(Guid.NewGuid())).Message);
        }
    }
}
