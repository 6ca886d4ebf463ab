/*
 * Declares the tables the service reads and writes through EF Core, plus one relationship between
 * them. Because Program calls EnsureCreated at startup, every set listed here becomes a table,
 * including the details DTO set.
 */
using Microsoft.EntityFrameworkCore;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Domain.Entities;
using PaymentNormalization.Domain.Entities.Shared;

namespace Infrastructure.PaymentNormalization.Persistence
{
    public class PaymentNormalizationDbContext : DbContext
    {
        public PaymentNormalizationDbContext(DbContextOptions<PaymentNormalizationDbContext> options) : base(options)
        {
        }

        public DbSet<PlatformUser> PlatformUsers => Set<PlatformUser>();
        public DbSet<UserRevenues> UserRevenues => Set<UserRevenues>();
        public DbSet<CollectionReport> CollectionReports => Set<CollectionReport>();
        public DbSet<NormalisationRequests> NormalisationRequests => Set<NormalisationRequests>();
        public DbSet<NormalizationRecord> NormalizationRecords => Set<NormalizationRecord>();
        public DbSet<PeriodicNormalizationRequest> PeriodicNormalizationRequests => Set<PeriodicNormalizationRequest>();
        /// <summary>
        /// This DTO type is mapped like the entities, so it gets a table of its own.
        /// </summary>
        public DbSet<PeriodicNormalizationRequestDetailsDto> PeriodicNormalizationRequestDetails => Set<PeriodicNormalizationRequestDetailsDto>();
        public DbSet<DefaulterRebateRequest> DefaulterRebateRequests => Set<DefaulterRebateRequest>();
        public DbSet<RebateRequestDocument> RebateRequestDocuments => Set<RebateRequestDocument>();

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This is one-to-one with no navigation back from PlatformUser. UserRevenues.UserId is
            // the foreign key, and EF Core gives it a unique index, so a user can have at most one
            // UserRevenues row.
            modelBuilder.Entity<UserRevenues>().HasOne(revenue => revenue.PlatformUser).WithOne().HasForeignKey<UserRevenues>(revenue => revenue.UserId);
        }
    }
}
