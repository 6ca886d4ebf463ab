using Infrastructure.PaymentNormalization.Persistence;
using PaymentNormalization.Api.Extensions;

// PostgreSQL stands in for SQL Server: plain DateTime values store as timestamp without time zone.
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);
builder.Services.AddApiVersioning().AddMvc();
builder.Services.AddPaymentNormalization(builder.Configuration);

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<PaymentNormalizationDbContext>().Database.EnsureCreated();
}
app.MapControllers();
app.Run();
