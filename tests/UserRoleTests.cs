/*
 * Covers the role, admin-access, current-user and user services. Roles and users are created
 * through the services or directly through ASP.NET Core Identity's RoleManager and UserManager.
 * They are then checked through the services' grids and dropdowns and through rows read straight
 * from the context. Every helper resolves from a fresh scope via TestHost.Get, and async calls
 * block on .Result because the tests are synchronous. Random tags in role names and user last
 * names keep each test's rows apart in the shared database.
 */
using CybeVel.Contract;
using FenteVex_Data.Entity;
using FenteVex_Model.Identity;
using FenteVex_Model.Models;
using FenteVex_Model.Models.Roles;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using System;
using System.Linq;
using System.Security.Claims;
using Utility;
using Xunit;

namespace CybeVel.Tests
{
    public class UserRoleTests
    {
        /// <summary>
        /// Creates the role through RoleManager, requires success and returns the id the role
        /// carries afterwards; status 0 makes it inactive.
        /// </summary>
        private static string Role(string name, string description = null, short status = 1)
        {
            var role = new ApplicationRole { Name = name, ShortDescription = description, Status = status };
            Assert.True(TestHost.Get<RoleManager<ApplicationRole>>().CreateAsync(role).Result.Succeeded);
            return role.Id;
        }

        private static IRoleService Roles() => TestHost.Get<IRoleService>();

        [Fact]
        public void CurrentUserReadsTheRequestClaims()
        {
            // The test relies on the context set on this accessor reaching the current-user
            // service, although each comes from its own scope.
            var accessor = TestHost.Get<IHttpContextAccessor>();
            var user = TestHost.Get<ICurrentUserService>();
            try
            {
                accessor.HttpContext = new DefaultHttpContext
                {
                    User = new ClaimsPrincipal(new ClaimsIdentity(new[]
                    {
                        new Claim(ClaimTypes.Role, "Editor"), new Claim(ClaimTypes.Email, "ann@example.com"),
                        new Claim(ClaimTypes.NameIdentifier, "u-1"), new Claim(ClaimTypes.Role, "Viewer")
                    }))
                };
                // With two role claims, RoleName is the first one, Editor.
                Assert.Equal(("u-1", "ann@example.com", "Editor"), (user.UserId, user.Email, user.RoleName));
                // Without a context, each property reads as null rather than throwing.
                accessor.HttpContext = null;
                Assert.Equal((null, null, null), (user.UserId, user.Email, user.RoleName));
            }
            finally
            {
                // Clearing it again in finally keeps a failed assertion from leaving the fake user
                // set.
                accessor.HttpContext = null;
            }
            // The admin claims are exactly two, User and Role, each with value 1.
            Assert.Equal(new[] { "User=1", "Role=1" }, Helper.Helper.GetAdminUserClaims().Select(c => c.Type + "=" + c.Value));
        }

        [Fact]
        public void RolesAreSearchedSortedPagedListedAndDeleted()
        {
            var tag = TestHost.Unique("Role");
            // a and c are active and b is inactive; by description the roles sort b (alpha), c
            // (mid), a (zeta).
            var a = Role(tag + " a", "zeta");
            var b = Role(tag + " b", "alpha", 0);
            var c = Role(tag + " c", "mid");
            // The search text is upper-cased, so a match shows that role search ignores case;
            // pages hold two rows.
            DataTableList<RoleListModel> Grid(int page, params (string, DTOrderDir)[] order) =>
                Roles().GetListAsync(TestHost.Grid(tag.ToUpper(), page, 2, order), true).Result.Data;
            // Dropdown values are role names; only this test's roles are kept, sorted.
            string[] Dropdown() => Roles().RoleListAsync().Result.Data.Select(i => i.Value).Where(v => v.StartsWith(tag)).OrderBy(v => v).ToArray();

            // Status descending puts the two active roles first, and name descending then gives c
            // before a; b falls on the next page.
            Assert.Equal(new[] { c, a }, Grid(0, ("Status", DTOrderDir.DESC), ("Name", DTOrderDir.DESC)).data.Select(r => r.Id));
            // By description ascending the order is b, c, a, so page index 1 holds only a.
            var last = Grid(1, ("ShortDescription", DTOrderDir.ASC));
            Assert.Equal((3L, a), (last.recordsTotal, last.data.Single().Id));
            // The inactive b is left out of the dropdown.
            Assert.Equal(new[] { tag + " a", tag + " c" }, Dropdown());

            // Deleting an unknown role fails with Messages.Error, not NoRecordFound.
            var miss = Roles().Delete(Guid.NewGuid().ToString());
            Assert.Equal((false, Messages.Error), (miss.Status, miss.Message));
            // Delete without the flag only marks a with -1, while passing true for c removes its
            // row, as the checks below show.
            Assert.True(Roles().Delete(a).Status);
            Assert.True(Roles().Delete(c, true).Status);
            var db = TestHost.Get<FertiltyContext>();
            Assert.Equal(-1, db.AspNetRoles.Single(x => x.Id == a).Status);
            Assert.False(db.AspNetRoles.Any(x => x.Id == c));
            // With a deleted, c gone and b inactive, the dropdown holds none of this test's roles.
            Assert.Empty(Dropdown());
            // The grid still lists the inactive b but neither deleted role.
            Assert.Equal(new[] { b }, Grid(0).data.Select(x => x.Id));
        }

        // Ids sort opposite to DisplayOrder, so an unordered read comes back reversed.
        [Fact]
        public void AdminAccessListsActiveAreasInDisplayOrder()
        {
            var tag = TestHost.Unique("Area");
            var db = TestHost.Get<FertiltyContext>();
            // Ids 1 to 3 have display orders 3 to 1, and id 0 is inactive.
            foreach (var (id, order, status) in new[] { ("1", 3, 1), ("2", 2, 1), ("3", 1, 1), ("0", 0, 0) })
            {
                db.AdminAccess.Add(new AdminAccess { Id = tag + id, Name = tag + id, DisplayOrder = order, Status = (short)status });
            }
            db.SaveChanges();
            var result = Roles().GetAdminAccess();
            Assert.True(result.Status);
            // The inactive area is absent, and the rest come back in ascending display order.
            Assert.Equal(new[] { (tag + "3", 1), (tag + "2", 2), (tag + "1", 3) },
                result.Data.Where(x => x.Id.StartsWith(tag)).Select(x => (x.Name, x.DisplayOrder)));
        }

        private static IUserService Users() => TestHost.Get<IUserService>();

        /// <summary>
        /// Builds an active user with a random e-mail unless one is given, so each call is a new
        /// login.
        /// </summary>
        private static UserModel NewUser(string lastName, string firstName, string role, string email = null) => new UserModel
        {
            FirstName = firstName, LastName = lastName, Role = role, Status = 1, Password = "Passw0rd!",
            Email = email ?? Guid.NewGuid().ToString("N") + "@example.com"
        };

        private static string Create(UserModel model)
        {
            // UpsertAsync is used without await here, so it returns its result directly; Create
            // requires success and returns the new id.
            var result = Users().UpsertAsync(model);
            Assert.True(result.Status, result.Message);
            return result.Data.Id;
        }

        /// <summary>
        /// A fresh UserManager reads the stored user, so the values come from the database.
        /// </summary>
        private static ApplicationUser Stored(string id) => TestHost.Get<UserManager<ApplicationUser>>().FindByIdAsync(id).Result;

        /// <summary>
        /// Names of the roles linked to the user, one per AspNetUserRoles row.
        /// </summary>
        private static string[] RoleRows(string id) =>
            TestHost.Get<FertiltyContext>().AspNetUserRoles.Where(x => x.UserId == id).Select(x => x.Role.Name).ToArray();

        [Fact]
        public void UsersAreCreatedListedFetchedUpdatedAndDeleted()
        {
            // The random last name is the grid's search word.
            var word = "Smith" + Guid.NewGuid().ToString("N")[..8];
            var (editor, author) = (TestHost.Unique("Ed"), TestHost.Unique("Au"));
            Role(editor);
            Role(author);
            var cara = NewUser(word, "Cara", editor);
            var id = Create(cara);
            Create(NewUser(word, "Abe", editor));
            Create(NewUser(word, "Bob", author));
            // A new user with an existing e-mail is refused with AlreadyExist, formatted with that
            // e-mail.
            var duplicate = Users().UpsertAsync(NewUser(word, "Dan", author, cara.Email));
            Assert.Equal((false, string.Format(Messages.AlreadyExist, cara.Email)), (duplicate.Status, duplicate.Message));

            // Role descending puts the two users with the "Ed" role before the one with "Au", and
            // first name ascending orders those two.
            DataTableList<UserListModel> Grid(int page) => Users().GetListAsync(
                TestHost.Grid(word, page, 2, ("Role", DTOrderDir.DESC), ("FirstName", DTOrderDir.ASC))).Result.Data;
            Assert.Equal(new[] { "Abe", "Cara" }, Grid(0).data.Select(x => x.FirstName));
            var last = Grid(1);
            // Page index 1 holds the third user, the author; the total counts all three.
            Assert.Equal((3L, "Bob", author), (last.recordsTotal, last.data.Single().FirstName, last.data.Single().Role));

            var got = Users().GetAsync(Guid.Parse(id)).Result.Data;
            Assert.Equal((cara.Email, "Cara", editor), (got.Email, got.FirstName, got.Role));

            // The old hash is kept to show that the update changes it.
            var hash = Stored(id).PasswordHash;
            // Same e-mail, with a new first name, role and password.
            var update = NewUser(word, "Cora", author, cara.Email);
            update.Id = id;
            update.Password = "N3wPassw0rd!";
            Assert.True(Users().UpsertAsync(update).Status);
            var stored = Stored(id);
            Assert.Equal("Cora", stored.FirstName);
            Assert.NotEqual(hash, stored.PasswordHash);
            Assert.True(TestHost.Get<UserManager<ApplicationUser>>().CheckPasswordAsync(stored, "N3wPassw0rd!").Result);
            // The update replaces the role, so only the author role remains linked.
            Assert.Equal(new[] { author }, RoleRows(id));

            // Delete keeps the row with Status -1.
            Assert.True(Users().DeleteAsync(Guid.Parse(id)).Result.Status);
            var row = TestHost.Get<FertiltyContext>().AspNetUsers.Single(x => x.Id == id);
            // E-mail and user name are rewritten as "_deleted_", the id's 32 hex digits and "__"
            // before the old e-mail, which frees the old e-mail.
            var prefix = "_deleted_" + Guid.Parse(id).ToString("N") + "__";
            Assert.Equal((-1, prefix + cara.Email, prefix + cara.Email), (row.Status, row.Email, row.UserName));
            // The deleted user drops out of the grid.
            Assert.Equal(2L, Grid(0).recordsTotal);
            // The freed e-mail can be used by a new user.
            Create(NewUser(word, "Cara", editor, cara.Email));
        }

        [Fact]
        public void UserUpdateKeepsWhatIsNotGivenAndRefusesAnotherLogin()
        {
            var role = TestHost.Unique("Ed");
            Role(role);
            var ann = NewUser("Ann", "Ann", role);
            var id = Create(ann);
            var other = Create(NewUser("Bea", "Bea", role));
            var hash = Stored(id).PasswordHash;

            // A null role and a null password in an update keep the stored ones.
            var keep = NewUser("Ann", "Anne", null, ann.Email);
            (keep.Id, keep.Password) = (id, null);
            Assert.True(Users().UpsertAsync(keep).Status);
            Assert.Equal(("Anne", hash), (Stored(id).FirstName, Stored(id).PasswordHash));
            Assert.Equal(new[] { role }, RoleRows(id));
            // A weak password or an unknown role is refused, and the stored password and role stay.
            (keep.Password, keep.FirstName) = ("weak", "Weak");
            // The failed update leaves the first name unchanged too, so nothing from it is stored.
            Assert.False(Users().UpsertAsync(keep).Status);
            Assert.Equal(("Anne", hash), (Stored(id).FirstName, Stored(id).PasswordHash));
            (keep.Password, keep.Role) = (null, TestHost.Unique("none"));
            Assert.False(Users().UpsertAsync(keep).Status);
            Assert.Equal(new[] { role }, RoleRows(id));
            // A new password ends the sessions that the old one opened.
            var stamp = Stored(id).SecurityStamp;
            (keep.Password, keep.Role) = ("N3wPassw0rd!", null);
            Assert.True(Users().UpsertAsync(keep).Status);
            // Identity uses a changed SecurityStamp to invalidate cookies issued before it.
            Assert.NotEqual(stamp, Stored(id).SecurityStamp);

            // Reusing the model with the other user's id tries to give that user an e-mail already
            // in use.
            keep.Id = other;
            var clash = Users().UpsertAsync(keep);
            Assert.Equal((false, string.Format(Messages.AlreadyExist, keep.Email)), (clash.Status, clash.Message));
            // The other user's stored first name is unchanged after the refusal.
            Assert.Equal("Bea", Stored(other).FirstName);
        }

        [Fact]
        public void UnknownUserIdsFailWithoutThrowing()
        {
            var unknown = Guid.NewGuid();
            // An update with an unknown id fails instead of creating a user.
            var update = NewUser("X", "X", null);
            update.Id = unknown.ToString();
            Assert.False(Users().UpsertAsync(update).Status);
            Assert.False(Users().GetAsync(unknown).Result.Status);
            var delete = Users().DeleteAsync(unknown).Result;
            // Delete reports NoRecordFound for an unknown id.
            Assert.Equal((false, Messages.NoRecordFound), (delete.Status, delete.Message));
        }

        // The seeded admin has no names; a user may lack a role: neither may break the search.
        [Fact]
        public void UserSearchSkipsUsersWithoutNamesOrRole()
        {
            var word = "Lee" + Guid.NewGuid().ToString("N")[..8];
            // This user is made directly through UserManager, with no first or last name and no
            // role, and its e-mail holds the search word.
            var bare = new ApplicationUser { UserName = word + "@example.com", Email = word + "@example.com", Status = 1 };
            Assert.True(TestHost.Get<UserManager<ApplicationUser>>().CreateAsync(bare, "Passw0rd!").Result.Succeeded);
            var role = TestHost.Unique("Ed");
            Role(role);
            var id = Create(NewUser(word, "Kim", role));
            var grid = Users().GetListAsync(TestHost.Grid(word)).Result;
            Assert.True(grid.Status, grid.Message);
            // Only the user whose last name is the word comes back; the bare user is not matched
            // even though its e-mail holds the word, and the search does not throw.
            Assert.Equal(new[] { id }, grid.Data.data.Select(x => x.Id));
        }
    }
}
