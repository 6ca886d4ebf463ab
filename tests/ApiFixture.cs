/*
 * Hosts the API in the test process and gives tests helpers to seed rows, read through scoped
 * contexts and call routes with the headers the API reads. Tests share this one fixture, and so
 * one database, through the api collection. Each test therefore tells its own rows apart by fresh
 * codes from NewCode.
 */
using System.Net.Http.Json;
using Infrastructure.PaymentNormalization.Persistence;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using PaymentNormalization.Application.Dtos;
using Xunit;

namespace PaymentNormalization.Tests
{
    /// <summary>
    /// The API as Program joins it, on a PostgreSQL database of its own that each run starts empty.
    /// </summary>
    public class ApiFixture : WebApplicationFactory<Program>
    {
        public const string Route = "api/v1/PaymentNormalization/";
        public const string User = """{"username":"tester"}""";

        public ApiFixture()
        {
            // This runs after the host has started, and so after Program's own EnsureCreated,
            // which keeps an existing database as it is. Dropping the database here first is what
            // empties it.
            Use(db => db.Database.EnsureDeleted());
            Use(db => db.Database.EnsureCreated());
            Client = CreateClient();
        }

        public HttpClient Client { get; }

        protected override void ConfigureWebHost(IWebHostBuilder builder) =>
            builder.UseSetting("ConnectionStrings:DefaultConnection", "Host=127.0.0.1;Port=5432;Database=payment_normalisation_test;Username=postgres;Password=postgres");

        /// <summary>
        /// Each call gets a new scope and so a fresh context, disposed on return. The work must
        /// therefore return loaded values, not a query still tied to that context.
        /// </summary>
        public T Use<T>(Func<PaymentNormalizationDbContext, T> work)
        {
            using var scope = Services.CreateScope();
            return work(scope.ServiceProvider.GetRequiredService<PaymentNormalizationDbContext>());
        }

        public void Seed(params object[] rows) => Use(db => { db.AddRange(rows); return db.SaveChanges(); });

        public Task<T> Get<T>(string path) => Client.GetFromJsonAsync<T>(Route + path);

        public Task<HttpResponseMessage> Post(string path, object body, string user = User, string approved = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Route + path) { Content = JsonContent.Create(body) };
            // Passing user as null sends no PN-UI header, which the refusal tests rely on;
            // approved goes into the as header as given.
            if (user != null) request.Headers.Add("PN-UI", user);
            if (approved != null) request.Headers.Add("as", approved);
            return Client.SendAsync(request);
        }

        /// <summary>
        /// Format N gives 32 hex digits, of which the first 12 are kept.
        /// </summary>
        public static string NewCode() => Guid.NewGuid().ToString("N")[..12];

        /// <summary>
        /// Payer fields are set only when normalisedBy is given. For example, Payment("m1", 10,
        /// "2026-12-01", "tester") gets PayerUtin "U-m1", while without normalisedBy the payment is
        /// left un-normalised.
        /// </summary>
        public static CollectionReport Payment(string merchantCode, decimal amount, string paymentDate, string normalisedBy = null) => new()
        {
            PaymentRefNumber = NewCode(),
            MerchantCode = merchantCode,
            PaymentName = "Stamp duty",
            Amount = amount,
            PaymentDate = DateTime.Parse(paymentDate),
            RevenueCode = "R100",
            RevenueName = "Stamp duty",
            PayerUtin = normalisedBy == null ? null : "U-" + merchantCode,
            PayerName = normalisedBy == null ? null : "Payer " + merchantCode,
            NormalisedBy = normalisedBy
        };
    }

    public record LoadResult<T>(List<T> Data, int TotalCount);

    public record Result<T>(bool Succeeded, string Message, T Data);

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
