/*
 * Integration tests for the user endpoints. SeedAdmin writes an active merchant admin straight
 * into the database. PostUser and CreateUser go through user/create, and CreateUser reads the new
 * user back by email, which works as the username. Tests check results both through the API and by
 * reading PlatformUsers with api.Use. Each test uses fresh codes so its users and merchants stay
 * apart from other tests sharing the fixture.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using PaymentNormalization.Application.Dtos.User;
using PaymentNormalization.Domain.Entities.Shared;
using Xunit;

namespace PaymentNormalization.Tests
{
    [Collection("api")]
    public class UserTests(ApiFixture api)
    {
        /// <summary>
        /// Seeds an active admin with RoleId 1 and a placeholder hash; username and email are both
        /// "admin-" plus the code.
        /// </summary>
        private PlatformUser SeedAdmin(string merchantCode)
        {
            var admin = new PlatformUser { Username = "admin-" + merchantCode, Email = "admin-" + merchantCode, MerchantCode = merchantCode, RoleId = 1, IsActive = true, IsSetPassword = true, PasswordHash = "hash", CreatedDate = DateTime.Now };
            api.Seed(admin);
            return admin;
        }

        /// <summary>
        /// Every created user gets revenue code R100 and role 7, which the revenue tests rely on.
        /// </summary>
        private Task<HttpResponseMessage> PostUser(string createdBy, string email, bool isNewUser = true, string firstName = "Ann") =>
            api.Post("user/create", new { createdBy, email, revenueCode = "R100", firstName, lastName = "Lee", roleId = 7, isNewUser });

        /// <summary>
        /// Reads the user back with the email as Username, so creation must make the email usable
        /// as the username.
        /// </summary>
        private async Task<UserSettings> CreateUser(string createdBy, string email, bool isNewUser = true, string firstName = "Ann")
        {
            (await PostUser(createdBy, email, isNewUser, firstName)).EnsureSuccessStatusCode();
            return await api.Get<UserSettings>("get-User-Service-Info-Object?Username=" + email);
        }

        [Fact]
        public async Task CreateUser_MakesAnInactiveUserWithoutPassword_InTheCreatorsMerchant()
        {
            var admin = SeedAdmin(ApiFixture.NewCode());
            var user = await CreateUser(admin.Username, ApiFixture.NewCode());

            // The new user takes the creator's merchant code, not one sent in the request.
            Assert.Equal(admin.MerchantCode, user.MerchantCode);
            var stored = api.Use(db => db.PlatformUsers.Find(user.UserId));
            // New users start inactive and without a password hash until activated and given one.
            Assert.False(stored.IsActive);
            Assert.Null(stored.PasswordHash);
        }

        [Fact]
        public async Task CreateUser_WithATakenEmail_MakesNoSecondUser_AndNotNewUpdatesThatUser()
        {
            var admin = SeedAdmin(ApiFixture.NewCode());
            var email = ApiFixture.NewCode();
            var first = await CreateUser(admin.Username, email);

            // A second create with a taken email is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await PostUser(admin.Username, email, firstName: "Other")).StatusCode);
            Assert.Equal(1, api.Use(db => db.PlatformUsers.Count(user => user.Email == email)));
            // The refused request must not overwrite the first user's name.
            Assert.Equal("Ann", api.Use(db => db.PlatformUsers.Find(first.UserId)).FirstName);

            // With isNewUser false, the same email updates the existing user instead of being
            // refused.
            var updated = await CreateUser(admin.Username, email, isNewUser: false, firstName: "Anne");
            Assert.Equal("Anne", updated.FirstName);
        }

        [Fact]
        public async Task GetUserServiceInfoObject_GivesTheUsersSettingsAndRevenues_WithoutPasswordHash()
        {
            var admin = SeedAdmin(ApiFixture.NewCode());
            // Read as raw JSON so the absence of a passwordHash property can be checked; property
            // names are camelCase.
            var json = await api.Get<JsonElement>("get-User-Service-Info-Object?Username=" + admin.Username);

            Assert.Equal(admin.UserId, json.GetProperty("userId").GetInt64());
            Assert.Equal(admin.MerchantCode, json.GetProperty("merchantCode").GetString());
            Assert.False(json.TryGetProperty("passwordHash", out _));
        }

        [Fact]
        public async Task GetUserRevenue_ListsTheUsersRevenueCodes_AndNoneForAnUnknownUser()
        {
            var user = await CreateUser(SeedAdmin(ApiFixture.NewCode()).Username, ApiFixture.NewCode());

            var revenues = await api.Get<List<NameValue<string>>>("get-User-revenue?userid=" + user.UserId);
            // The single revenue is the R100 code that PostUser always sends.
            Assert.Equal("R100", Assert.Single(revenues).Value);
            // An unknown user id gives an empty list rather than an error.
            Assert.Empty(await api.Get<List<NameValue<string>>>("get-User-revenue?userid=-1"));
        }

        [Fact]
        public async Task ResetPassword_ClearsThePassword_AndUnlocks_AndRefusesAnUnknownUser()
        {
            var admin = SeedAdmin(ApiFixture.NewCode());
            // Locks the user out first so the reset can be seen clearing every lockout field.
            api.Use(db => { var user = db.PlatformUsers.Find(admin.UserId); user.LockoutEnabled = true; user.AccessFailedCount = 5; user.LockoutDate = DateTime.Now; return db.SaveChanges(); });

            (await api.Post("user/resetPassword", new { userId = admin.UserId })).EnsureSuccessStatusCode();

            var reset = api.Use(db => db.PlatformUsers.Find(admin.UserId));
            // After a reset the hash, set-password flag, failure count, lockout flag and lockout
            // date are all cleared.
            Assert.Equal((null, false, 0, false, null), (reset.PasswordHash, reset.IsSetPassword, reset.AccessFailedCount, reset.LockoutEnabled, reset.LockoutDate));
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("user/resetPassword", new { userId = -1 })).StatusCode);
        }

        [Fact]
        public async Task ActivatedUser_MakesTheUserActive_AndRefusesAnUnknownUser()
        {
            var user = await CreateUser(SeedAdmin(ApiFixture.NewCode()).Username, ApiFixture.NewCode());

            (await api.Post("user/activatedUser", new { userId = user.UserId })).EnsureSuccessStatusCode();

            Assert.True(api.Use(db => db.PlatformUsers.Find(user.UserId)).IsActive);
            // Activating an unknown user id is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("user/activatedUser", new { userId = -1 })).StatusCode);
        }

        [Fact]
        public async Task UserAssignedRevenues_ReadsTheUsersRevenues_AndAnswersWithTheCommand()
        {
            var user = await CreateUser(SeedAdmin(ApiFixture.NewCode()).Username, ApiFixture.NewCode());

            var response = await api.Post("user/userAssignedRevenues", new { userId = user.UserId });

            // The response body echoes the command, so its userId matches the user sent.
            Assert.Equal(user.UserId, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("userId").GetInt64());
        }

        [Fact]
        public async Task PlatformUsers_ListsThatMerchantsUsers_WithRoleName_WithoutPasswordHash()
        {
            var admin = SeedAdmin(ApiFixture.NewCode());
            // A second admin under another merchant must not appear in the first merchant's list.
            SeedAdmin(ApiFixture.NewCode());

            var users = (await api.Get<Result<JsonElement>>("user/platformUsers?MerchantCode=" + admin.MerchantCode)).Data;

            var user = Assert.Single(users.EnumerateArray());
            // Role 1 from SeedAdmin is reported by name as MerchantAdmin.
            Assert.Equal("MerchantAdmin", user.GetProperty("roleName").GetString());
            Assert.False(user.TryGetProperty("passwordHash", out _));
            // Without a MerchantCode filter, users from both merchants are listed.
            Assert.True((await api.Get<Result<JsonElement>>("user/platformUsers")).Data.GetArrayLength() >= 2);
        }
    }
}
