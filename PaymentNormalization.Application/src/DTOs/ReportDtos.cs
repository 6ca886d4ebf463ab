namespace PaymentNormalization.Application.Dtos
{
    /// <summary>
    /// A normalisation request as the report lists it.
    /// </summary>
    public class PayerNormalizedRequestStatusDto : NormalisationRequestDto
    {
    }

    public class UnNormalizedPaymentReportDto
    {
        public string PaymentRefNumber { get; set; }
        public string MerchantCode { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public string PaymentName { get; set; }
        public decimal? Amount { get; set; }
        public DateTime PaymentDate { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
    }

    public class SummaryReportDto
    {
        public int TotalPayments { get; set; }
        public decimal TotalAmount { get; set; }
        public int NormalisedPayments { get; set; }
        public int PendingRequests { get; set; }
    }

    public class UserRole
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
    }

    /// <summary>
    /// Interest and penalty rules are not part of this program, so nothing fills this report.
    /// </summary>
    public class DefaulterSummaryReportDto
    {
    }

    /// <summary>
    /// A tax agent of the agent list, which is not part of this program.
    /// </summary>
    public class Datum
    {
    }
}
