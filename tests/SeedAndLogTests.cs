/*
 * Checks two startup helpers. SeedSuperUser must create the SuperUser role and the configured user
 * on its first call and add nothing on the second. AddLogService must send a service's logged
 * errors into a database table. Each test builds its own provider with TestHost.Build so it can
 * pass its own settings: a unique user e-mail for seeding and a unique log table for logging.
 */
using CybeVel.Config;
using CybeVel.Contract;
using FenteVex_Model.Identity;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utility;
using Xunit;

namespace CybeVel.Tests
{
    public class SeedAndLogTests
    {
        // Job 2: the SuperUser role and the configured user, confirmed and in the role; once.
        [Fact]
        public async Task SeedSuperUserCreatesRoleAndUserOnce()
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var provider = TestHost.Build(new Dictionary<string, string> { ["AppSettings:UserName"] = email });
            using (var scope = provider.CreateScope())
            {
                var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<ApplicationRole>>();
                // Removing any SuperUser role left by earlier runs makes the first seed call
                // create the role again.
                var existing = await roleManager.FindByNameAsync("SuperUser");
                if (existing != null)
                {
                    await roleManager.DeleteAsync(existing);
                }
            }

            // Seeding twice checks that it can run again safely: the single-role and single-user
            // assertions below fail if the second call adds rows.
            provider.SeedSuperUser(provider.GetRequiredService<IConfiguration>());
            provider.SeedSuperUser(provider.GetRequiredService<IConfiguration>());

            using (var scope = provider.CreateScope())
            {
                var userManager = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<ApplicationRole>>();
                var user = await userManager.FindByEmailAsync(email);
                Assert.True(user.EmailConfirmed);
                Assert.Equal((short)Status.Active, user.Status);
                Assert.True(await userManager.IsInRoleAsync(user, "SuperUser"));
                // The password checked is the AppSettings:Password default from TestHost.Build.
                Assert.True(await userManager.CheckPasswordAsync(user, "Admin@12345"));
                Assert.Single(roleManager.Roles.Where(r => r.Name == "SuperUser"));
                Assert.Single(userManager.Users.Where(u => u.Email == email));
            }
        }

        // Job 3: after AddLogService an error a service logs lands as a row in the configured table.
        [Fact]
        public async Task AddLogServiceWritesErrorsToTheTable()
        {
            // A random table name per run keeps rows from other runs out of the count.
            var table = "Logs_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // AddLogService is registered through the beforeAddService hook, so it runs before
            // AddService.
            var provider = TestHost.Build(
                new Dictionary<string, string> { ["Logger:ConnectionString"] = TestHost.ConnectionString, ["Logger:TableName"] = table },
                services => services.AddLogService());

            // An unknown id makes the category service fail with NoRecordFound, which it logs as
            // an error.
            var result = await provider.CreateScope().ServiceProvider.GetRequiredService<IFaqCategoryService>().GetAsync(Guid.NewGuid());
            Assert.False(result.Status);

            using var connection = new MySqlConnection(TestHost.ConnectionString);
            await connection.OpenAsync();
            var rows = new List<(string level, string message, string exception)>();
            // GetString throws on a NULL column, so all three columns must be filled.
            using (var reader = await new MySqlCommand($"SELECT `Level`, `Message`, `Exception` FROM `{table}`", connection).ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    rows.Add((reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                }
            }
            // The table is dropped before the assertions, so it is removed even when one of them
            // fails.
            await new MySqlCommand($"DROP TABLE `{table}`", connection).ExecuteNonQueryAsync();

            // Exactly one log row is expected for the one failed call.
            var row = Assert.Single(rows);
            Assert.Equal("Error", row.level);
            Assert.Equal(Messages.NoRecordFound, row.message);
            Assert.Contains(Messages.NoRecordFound, row.exception);
        }
    }
}
