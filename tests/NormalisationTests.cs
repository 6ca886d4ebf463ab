/*
 * Drives the normalisation routes end to end over HTTP and checks both the replies and the stored
 * rows. All tests share one database, so each makes its own merchant code and filters every list
 * down to its own payments or requests. RequestNormalisation seeds payments, posts them as one
 * request under the fixture user, then reads them back from the pending list; Decide posts
 * approval or rejection of request ids.
 */
using System.Net;
using System.Net.Http.Json;
using PaymentNormalization.Application.Dtos;
using Xunit;

namespace PaymentNormalization.Tests
{
    [Collection("api")]
    public class NormalisationTests(ApiFixture api)
    {
        /// <summary>
        /// The payer code is built from the first payment's merchant. The result is read back from
        /// payment/approve, which holds pending requests only, so call this before any of the
        /// requests is decided.
        /// </summary>
        private async Task<List<NormalisationRequestDto>> RequestNormalisation(int payerType, params CollectionReport[] payments)
        {
            api.Seed(payments);
            var response = await api.Post("payment", new { payerUtin = "U-" + payments[0].MerchantCode, payerName = "Acme", payerType, payments = payments.Select(payment => new { payment.PaymentRefNumber }) });
            response.EnsureSuccessStatusCode();
            var refs = payments.Select(payment => payment.PaymentRefNumber).ToList();
            return (await api.Get<LoadResult<NormalisationRequestDto>>("payment/approve")).Data.Where(request => refs.Contains(request.PaymentRefNumber)).ToList();
        }

        /// <summary>
        /// bool.ToString writes True or False, which is the value the as header carries; the ids go
        /// in the body as a JSON array.
        /// </summary>
        private Task<HttpResponseMessage> Decide(bool approved, params long[] ids) => api.Post("payment/approve", ids, approved: approved.ToString());

        [Fact]
        public async Task PostPayment_MakesOnePendingRequestAPayment_UnderOneTransaction()
        {
            var merchant = ApiFixture.NewCode();
            var requests = await RequestNormalisation(1, ApiFixture.Payment(merchant, 100, "2026-12-01"), ApiFixture.Payment(merchant, 50, "2026-12-02"));

            // Two payments in one post give two requests under one shared TransactionId. Each is
            // still undecided, so IsApproved is null, and RequestedBy comes from the PN-UI user.
            Assert.Equal(2, requests.Count);
            Assert.All(requests, request => Assert.Equal(("U-" + merchant, "tester", merchant, null), (request.PayerUtin, request.RequestedBy, request.MerchantCode, request.IsApproved)));
            Assert.Single(requests.Select(request => request.TransactionId).Distinct());
        }

        [Fact]
        public async Task PostPayment_WithAnUnknownPayment_NoPayments_OrNoUser_IsRefused_AndSavesNothing()
        {
            var known = ApiFixture.Payment(ApiFixture.NewCode(), 100, "2026-12-01");
            api.Seed(known);

            // One unknown ref among known ones must refuse the whole post, leaving the known
            // payment with no request.
            var unknown = await api.Post("payment", new { payerUtin = "U-1", payments = new[] { new { known.PaymentRefNumber }, new { PaymentRefNumber = "missing" } } });
            Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
            Assert.False((await unknown.Content.ReadFromJsonAsync<Result<string>>()).Succeeded);
            Assert.Equal(0, api.Use(db => db.NormalisationRequests.Count(request => request.PaymentRefNumber == known.PaymentRefNumber)));
            // An empty payments list is refused, and so is a post with no PN-UI header.
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("payment", new { payerUtin = "U-1", payments = Array.Empty<object>() })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("payment", new { payerUtin = "U-1", payments = new[] { new { known.PaymentRefNumber } } }, user: null)).StatusCode);
        }

        /// <summary>
        /// Each row names a list route and whether it should hold DA requests (payer type 1) and AG
        /// requests (payer type 2). An approved DA request must drop out of every list.
        /// </summary>
        [Theory]
        [InlineData("payment/approve", true, true)]
        [InlineData("payment/getApproveDA", true, false)]
        [InlineData("payment/approveAG", false, true)]
        public async Task PendingLists_HoldTheirPayerTypes_AndNoDecidedRequest(string path, bool listsDA, bool listsAG)
        {
            var merchant = ApiFixture.NewCode();
            var da = (await RequestNormalisation(1, ApiFixture.Payment(merchant, 10, "2026-12-01"), ApiFixture.Payment(merchant, 20, "2026-12-01")));
            var ag = Assert.Single(await RequestNormalisation(2, ApiFixture.Payment(merchant, 30, "2026-12-01")));
            await Decide(true, da[1].NormalisationRequestId);

            var listed = (await api.Get<LoadResult<NormalisationRequestDto>>(path)).Data.Select(request => request.NormalisationRequestId).ToList();

            Assert.Equal(listsDA, listed.Contains(da[0].NormalisationRequestId));
            Assert.Equal(listsAG, listed.Contains(ag.NormalisationRequestId));
            Assert.DoesNotContain(da[1].NormalisationRequestId, listed);
        }

        [Fact]
        public async Task ApproveDA_ListsThatMerchantsPendingDARequests()
        {
            var merchant = ApiFixture.NewCode();
            var da = Assert.Single(await RequestNormalisation(1, ApiFixture.Payment(merchant, 10, "2026-12-01")));
            await RequestNormalisation(2, ApiFixture.Payment(merchant, 10, "2026-12-01"));
            await RequestNormalisation(1, ApiFixture.Payment(ApiFixture.NewCode(), 10, "2026-12-01"));

            // This route replies with a Response wrapper rather than a load result, and it filters
            // by merchant, so AG requests and other merchants' DA requests are left out.
            var listed = (await api.Get<Result<List<NormalisationRequestDto>>>("payment/approveDA?MerchantCode=" + merchant)).Data;

            Assert.Equal(da.NormalisationRequestId, Assert.Single(listed).NormalisationRequestId);
        }

        [Fact]
        public async Task Approval_WritesThePayerOntoThePayment_RejectionDoesNot_AndADecisionStands()
        {
            var merchant = ApiFixture.NewCode();
            var payments = new[] { ApiFixture.Payment(merchant, 10, "2026-12-01"), ApiFixture.Payment(merchant, 20, "2026-12-01") };
            // Ordered by amount, so requests[0] belongs to the 10 payment and requests[1] to the
            // 20 one.
            var requests = (await RequestNormalisation(1, payments)).OrderBy(request => request.PaymentAmount).ToList();

            (await Decide(true, requests[0].NormalisationRequestId)).EnsureSuccessStatusCode();
            (await Decide(false, requests[1].NormalisationRequestId, requests[0].NormalisationRequestId)).EnsureSuccessStatusCode();

            // The second Decide call rejects requests[1] and also names the already approved
            // requests[0]. The checks below expect that approval to stand and the rejected payment
            // to keep no payer.
            var stored = api.Use(db => db.CollectionReports.Where(payment => payment.MerchantCode == merchant).OrderBy(payment => payment.Amount).ToList());
            Assert.Equal(("U-" + merchant, "Acme", "tester"), (stored[0].PayerUtin, stored[0].PayerName, stored[0].NormalisedBy));
            Assert.Equal((null, null), (stored[1].PayerUtin, stored[1].NormalisedBy));
            Assert.True(api.Use(db => db.NormalisationRequests.Find(requests[0].NormalisationRequestId)).IsApproved);
        }

        [Fact]
        public async Task Approval_OfNoIds_Fails_AndAnUnreadableDecisionIsRefused()
        {
            // An empty id list is answered with Succeeded false, read from the body whatever the
            // status code. A decision that is not a bool, or a missing decision header, gives 400.
            Assert.False((await (await Decide(true)).Content.ReadFromJsonAsync<Result<string>>()).Succeeded);
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("payment/approve", new[] { 1 }, approved: "yes")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("payment/approve", new[] { 1 })).StatusCode);
        }

        [Fact]
        public async Task NormalizationRecord_IsStored_AndAMissingRequiredFieldIsRefused()
        {
            // transactionId is a fresh Guid, so the stored record can be matched. The with
            // expression copies this anonymous object with payerName set to null, so the record is
            // sent without a payer name.
            var record = new { payerUtin = "U-1", payerName = "Acme", paymentName = "Stamp duty", revenueName = "Stamp duty", requestedBy = "tester", paymentAmount = 5, transactionId = Guid.NewGuid() };

            var saved = await (await api.Post("normalization-record", record)).Content.ReadFromJsonAsync<Result<string>>();
            // Data carries the new record's id as text, which is parsed here to find the row.
            Assert.Equal(record.transactionId, api.Use(db => db.NormalizationRecords.Find(int.Parse(saved.Data))).TransactionId);
            Assert.Equal(HttpStatusCode.BadRequest, (await api.Post("normalization-record", record with { payerName = (string)null })).StatusCode);
        }

        [Fact]
        public async Task Home_SummarisesTheMerchantsPayments()
        {
            var merchant = ApiFixture.NewCode();
            // One payment already normalised at 10, plus one at 20 under a pending request, give 2
            // payments, 30 in total, 1 normalised and 1 pending.
            api.Seed(ApiFixture.Payment(merchant, 10, "2026-12-01", normalisedBy: "tester"));
            await RequestNormalisation(1, ApiFixture.Payment(merchant, 20, "2026-12-01"));

            var summary = (await api.Get<Result<SummaryReportDto>>("home?merchantCode=" + merchant)).Data;

            Assert.Equal((2, 30m, 1, 1), (summary.TotalPayments, summary.TotalAmount, summary.NormalisedPayments, summary.PendingRequests));
        }

        [Fact]
        public async Task NormalizedReport_FiltersByPayerTypeAndStatus()
        {
            var merchant = ApiFixture.NewCode();
            var da = await RequestNormalisation(1, ApiFixture.Payment(merchant, 10, "2026-12-01"), ApiFixture.Payment(merchant, 20, "2026-12-01"));
            var ag = Assert.Single(await RequestNormalisation(2, ApiFixture.Payment(merchant, 30, "2026-12-01")));
            // Rejecting da[1] leaves da[0] and ag pending, so each filter below picks a known
            // subset. Type 1 alone gives both DA requests, pending gives da[0] and ag, false gives
            // da[1] and true gives none.
            await Decide(false, da[1].NormalisationRequestId);

            // The :d format writes the short date of the current culture, and the API runs in this
            // process, so it reads that date in the same culture. A blank filter value leaves that
            // filter off.
            async Task<List<long>> Report(string payerType, string status) =>
                (await api.Get<LoadResult<PayerNormalizedRequestStatusDto>>($"Get_Normalized_Report_Payments?startDate={DateTime.Today:d}&endDate={DateTime.Today:d}&payerTypeValue={payerType}&approvalStatusValue={status}"))
                    .Data.Where(request => request.MerchantCode == merchant).Select(request => request.NormalisationRequestId).ToList();

            Assert.Equal([da[0].NormalisationRequestId, da[1].NormalisationRequestId], await Report("1", ""));
            Assert.Equal([da[0].NormalisationRequestId, ag.NormalisationRequestId], await Report("", "pending"));
            Assert.Equal([da[1].NormalisationRequestId], await Report("", "false"));
            Assert.Empty(await Report("", "true"));
            // With the end date set to yesterday and no start date, requests made today fall
            // outside the range.
            Assert.DoesNotContain((await api.Get<LoadResult<PayerNormalizedRequestStatusDto>>($"Get_Normalized_Report_Payments?endDate={DateTime.Today.AddDays(-1):d}")).Data, request => request.MerchantCode == merchant);
        }
    }
}
