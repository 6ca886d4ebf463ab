/*
 * Registers what the application needs: a PostgreSQL-backed DbContext from the DefaultConnection
 * string, EntityManager as a scoped IEntityManager so it shares the request's context, and
 * MediatR.
 */
using Core.PaymentNormalization.Application.Interfaces;
using Infrastructure.PaymentNormalization.Persistence;
using Microsoft.EntityFrameworkCore;
using PaymentNormalization.Application.Handlers.CommandHandlers;

namespace PaymentNormalization.Api.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// The database, the entity manager and the MediatR handlers of the application layer.
        /// </summary>
        public static IServiceCollection AddPaymentNormalization(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddDbContext<PaymentNormalizationDbContext>(options => options.UseNpgsql(configuration.GetConnectionString("DefaultConnection")));
            services.AddScoped<IEntityManager, EntityManager>();
            // Scans the whole assembly that holds UpdateUserCommandHandler, so every handler in
            // that assembly is registered, not this one alone.
            return services.AddMediatR(config => config.RegisterServicesFromAssemblyContaining<UpdateUserCommandHandler>());
        }
    }
}
