/*
 * Integration tests for the periodic-normalisation endpoints, all run through the shared "api"
 * collection fixture. Each test seeds payments under a fresh code from ApiFixture.NewCode, calls
 * the endpoints and filters what comes back by that merchant, payer or reference. Periods builds
 * the request body for a split, Split posts it, and SplitNormalisedPayment combines seeding, a
 * 60/40 split and reading back the stored request id. Later tests use that id to list the split's
 * periods and to undo the split.
 */
using System.Net;
using System.Net.Http.Json;
using PaymentNormalization.Application.Dtos;
using Xunit;

namespace PaymentNormalization.Tests
{
    [Collection("api")]
    public class PeriodicTests(ApiFixture api)
    {
        /// <summary>
        /// Makes one anonymous period object per amount, each carrying the payment's reference and
        /// full amount. The zero-padded month comes from the index: Periods(p, 60, 40) yields
        /// periods "2026-01" and "2026-02".
        /// </summary>
        private static object[] Periods(CollectionReport payment, params decimal[] amounts) =>
            amounts.Select((amount, index) => new { initialPaymentRefNumber = payment.PaymentRefNumber, period = $"2026-{index + 1:00}", initialPaymentAmount = payment.Amount, amount }).ToArray<object>();

        /// <summary>
        /// Reads the body as UpdateCollectionReportDto without checking the status code, so tests
        /// can inspect the Message of a refused split.
        /// </summary>
        private async Task<UpdateCollectionReportDto> Split(params object[] periods) =>
            await (await api.Post("processPeriodicTransactions", periods)).Content.ReadFromJsonAsync<UpdateCollectionReportDto>();

        private async Task<long> SplitNormalisedPayment(CollectionReport payment)
        {
            api.Seed(payment);
            // A MessageId of 1 is the accepted result the later lookup depends on.
            Assert.Equal(1, (await Split(Periods(payment, 60, 40))).MessageId);
            // Single throws unless the split stored exactly one request row for this payment
            // reference.
            return api.Use(db => db.PeriodicNormalizationRequests.Single(periodic => periodic.PaymentRefNumber == payment.PaymentRefNumber)).PeriodicNormalisationId;
        }

        [Fact]
        public async Task UnNormalizedPayments_AreThoseInRange_NotYetNormalised_CountingTheEndDayWhole()
        {
            var merchant = ApiFixture.NewCode();
            // At 23:30 on the end day, this payment is only listed if the end date covers the
            // whole day.
            var lateOnEndDay = ApiFixture.Payment(merchant, 10, "2025-03-31 23:30");
            // One minute before the start day, so a start date of 2025-03-31 must exclude it.
            var before = ApiFixture.Payment(merchant, 10, "2025-03-30 23:59");
            // The third payment is already normalised and must never appear in the un-normalised
            // list.
            api.Seed(lateOnEndDay, before, ApiFixture.Payment(merchant, 10, "2025-03-31", normalisedBy: "tester"));

            async Task<List<string>> Listed(string query) =>
                (await api.Get<LoadResult<UnNormalizedPaymentReportDto>>("Get_UnNormalized_Payments?" + query)).Data.Where(payment => payment.MerchantCode == merchant).Select(payment => payment.PaymentRefNumber).ToList();

            // With start and end on the same day, only the late end-day payment qualifies.
            Assert.Equal([lateOnEndDay.PaymentRefNumber], await Listed("startDate=2025-03-31&endDate=2025-03-31"));
            Assert.Equal(2, (await Listed("endDate=2025-03-31")).Count);
            // An unparsable startDate gives the same two payments as passing no startDate at all.
            Assert.Equal(2, (await Listed("startDate=not-a-date")).Count);
        }

        [Fact]
        public async Task NormalizedPayments_LeaveOutSplitPayments_UntilTheSplitIsUndone()
        {
            var payment = ApiFixture.Payment(ApiFixture.NewCode(), 100, "2025-04-02", normalisedBy: "tester");
            // PayerListed checks the per-payer normalised list; PaymentListed checks the
            // per-payment list for that payer ("payaUtin" is the query name the endpoint reads).
            async Task<bool> PayerListed() => (await api.Get<LoadResult<CollectionReportModelDto>>("getNormalizedpayment?startDate=2025-04-02&endDate=2025-04-02")).Data.Any(payer => payer.PayerUtin == payment.PayerUtin);
            async Task<bool> PaymentListed() => (await api.Get<LoadResult<CollectionReport>>($"getNormalizedpaymentByPayRefNo?payaUtin={payment.PayerUtin}&startDate=2025-04-01")).Data.Any(listed => listed.PaymentRefNumber == payment.PaymentRefNumber);

            var periodicId = await SplitNormalisedPayment(payment);
            // Once split, the payment drops out of both normalised lists.
            Assert.False(await PayerListed());
            Assert.False(await PaymentListed());

            // The first undo is expected to return 3 and put the payment back in both lists.
            Assert.Equal(3, await api.Get<int>("Process_Periodic_Denormalization?periodicNormId=" + periodicId));
            Assert.True(await PayerListed());
            Assert.True(await PaymentListed());
            Assert.Empty((await api.Get<LoadResult<PeriodicNormalizationRequestDetailsDto>>("Get_Periodic_Normalized_Details_Payments?periodId=" + periodicId)).Data);
            // A second undo of the same id finds nothing left and returns 0.
            Assert.Equal(0, await api.Get<int>("Process_Periodic_Denormalization?periodicNormId=" + periodicId));
        }

        [Fact]
        public async Task BlankPayerOrReference_IsRefused_AndAReferenceGivesItsPayment()
        {
            var payment = ApiFixture.Payment(ApiFixture.NewCode(), 100, "2025-04-02");
            api.Seed(payment);

            Assert.Equal(100, Assert.Single((await api.Get<LoadResult<CollectionReport>>("getSelectedPaymentDetails?payRef=" + payment.PaymentRefNumber)).Data).Amount);
            // An empty payRef is refused with 400 rather than matching every payment.
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Client.GetAsync(ApiFixture.Route + "getSelectedPaymentDetails?payRef=")).StatusCode);
            // Omitting payaUtin is also refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Client.GetAsync(ApiFixture.Route + "getNormalizedpaymentByPayRefNo?startDate=2025-04-02")).StatusCode);
        }

        [Fact]
        public async Task ProcessPeriodicTransactions_RefusesPeriodsThatDoNotAddUp_OrAnUnknownPayment_AndSavesNothing()
        {
            var payment = ApiFixture.Payment(ApiFixture.NewCode(), 100, "2025-04-02");
            var other = ApiFixture.Payment(ApiFixture.NewCode(), 50, "2025-04-02");
            api.Seed(payment, other);

            // The batch mixes a valid split (50 into 50) with one whose periods sum to 90 against
            // 100, and the message names the failing payment.
            Assert.Contains(payment.PaymentRefNumber, (await Split([.. Periods(other, 50), .. Periods(payment, 60, 30)])).Message);
            // An unknown reference is reported by name in the message.
            Assert.Contains("missing", (await Split(new { initialPaymentRefNumber = "missing", initialPaymentAmount = 1, amount = 1 })).Message);
            // Nothing is saved for the valid payment either, so a failing batch stores none of its
            // parts.
            Assert.Equal(0, api.Use(db => db.PeriodicNormalizationRequests.Count(periodic => periodic.PaymentRefNumber == other.PaymentRefNumber)));
            // The same request sent with user: null is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("processPeriodicTransactions", Periods(payment, 100), user: null)).StatusCode);
        }

        [Fact]
        public async Task PeriodicLists_ShowASplitPayment_ItsPeriods_AndItsPayer()
        {
            // Dated 18:00 on the end day, so the listing below must count that day whole.
            var payment = ApiFixture.Payment(ApiFixture.NewCode(), 100, "2025-05-31 18:00", normalisedBy: "tester");
            var periodicId = await SplitNormalisedPayment(payment);

            var requests = (await api.Get<LoadResult<PeriodicNormalizationRequestsDto>>("Get_Periodic_Normalized_Payments?startDate=2025-05-31&endDate=2025-05-31")).Data;
            var request = Assert.Single(requests, listed => listed.PeriodicNormalisationId == periodicId);
            // Compares amount, the Splited flag and creator in one tuple.
            Assert.Equal((100m, true, "tester"), (request.PaymentAmount, request.Splited, request.CreatedBy));
            // Periods come back in the order they were posted.
            Assert.Equal([60m, 40m], (await api.Get<LoadResult<PeriodicNormalizationRequestDetailsDto>>("Get_Periodic_Normalized_Details_Payments?periodId=" + periodicId)).Data.Select(period => period.Amount));
            Assert.Contains((await api.Get<LoadResult<CollectionReportModelDto>>("Get_PayerPeriodic_Normalization_List")).Data, payer => payer.PayerUtin == payment.PayerUtin);
            var report = (await api.Get<LoadResult<PayerPeriodicNormalizedReportDto>>($"Get_Payer_Periodic_Normalized_Report?startDate=2025-05-01&endDate=2025-05-31&payerUtin={payment.PayerUtin}")).Data;
            Assert.Equal(["2026-01", "2026-02"], report.Select(period => period.Period));
            // A start date after the payment date empties the report even though the periods fall
            // in 2026, so the range is matched against the payment's date.
            Assert.Empty((await api.Get<LoadResult<PayerPeriodicNormalizedReportDto>>($"Get_Payer_Periodic_Normalized_Report?startDate=2025-06-01&payerUtin={payment.PayerUtin}")).Data);
        }
    }
}
