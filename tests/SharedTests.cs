/*
 * Tests for shared pieces: the payer-type list endpoint, password hashing in EncryptionHelper, and
 * the rebate workflow. The rebate test calls IEntityManager directly from a service scope instead
 * of going through HTTP. It takes a rebate from pending to disapproved and checks that the demand
 * notice stays blocked while the rebate is pending.
 */
using Core.PaymentNormalization.Application.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Application.Dtos.User;
using PaymentNormalization.Application.Enums;
using PaymentNormalization.Application.Exceptions;
using Xunit;

namespace PaymentNormalization.Tests
{
    [Collection("api")]
    public class SharedTests(ApiFixture api)
    {
        [Fact]
        public async Task PayerTypes_AreDirectAssessmentAndAgent_InALoadResult()
        {
            // requireTotalCount=true asks the endpoint to fill TotalCount as well as Data.
            var types = await api.Get<LoadResult<NameValue<int>>>("Get-Payer-Types?requireTotalCount=true");

            // The order is fixed: Direct Assessment is 1, Agent is 2.
            Assert.Equal([("Direct Assessment", 1), ("Agent", 2)], types.Data.Select(type => (type.Name, type.Value)));
            Assert.Equal(2, types.TotalCount);
        }

        [Fact]
        public void EncryptionHelper_HashesAndChecksPasswords()
        {
            var hash = EncryptionHelper.HashPassword("s3cret");

            Assert.True(EncryptionHelper.CheckPassword("s3cret", hash));
            Assert.False(EncryptionHelper.CheckPassword("other", hash));
            // A whitespace-only password gives no hash at all.
            Assert.Null(EncryptionHelper.HashPassword(" "));
        }

        [Fact]
        public async Task Rebates_AreCreatedPending_ThenDecided_AndAHeldDemandNoticeCannotBeRebatedAgain()
        {
            using var scope = api.Services.CreateScope();
            var manager = scope.ServiceProvider.GetRequiredService<IEntityManager>();
            // A random details id keeps this rebate apart from any others on the same details row.
            var detailsId = Random.Shared.NextInt64(1, long.MaxValue);

            var created = await manager.CreateDefaulterRebate(new CreateRebateRequest { PeriodicNormalizationRequestDetailsId = detailsId, PayerUtin = "U-1", ProposedAmount = 10, Documents = [new RebateDocumentRequestDto { DocumentName = "notice.pdf" }] });
            // The new rebate id comes back as a string in Data.
            var rebateId = long.Parse(created.Data);

            Assert.Contains((await manager.GetAllPendingRebateRequest()).Data, rebate => rebate.RebateId == rebateId);
            Assert.Single((await manager.GetRebateRequestDocumentsByRebateId(rebateId)).Data);
            // While a rebate is pending, the demand notice cannot be rebated again.
            Assert.False((await manager.VerifyDemandNoticeCanRebate(detailsId)).Data);

            // Passing false disapproves the rebate; the status enum is spelled Dissapproved.
            await manager.ApproveDefaulterRebate(rebateId, false);
            Assert.Contains((await manager.GetAllRebateRequest(RebateStatusEnum.Dissapproved)).Data, rebate => rebate.RebateId == rebateId);
            Assert.DoesNotContain((await manager.GetAllPendingRebateRequest()).Data, rebate => rebate.RebateId == rebateId);
            // Once the rebate is decided, the notice can be rebated again.
            Assert.True((await manager.VerifyDemandNoticeCanRebate(detailsId)).Data);
        }
    }
}
