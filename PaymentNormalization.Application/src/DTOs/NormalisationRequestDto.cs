/*
 * Shapes for asking that payments be attributed to a payer. NormalisationRequestDto holds one
 * payment's request: the merchant, payer, payment and revenue details, who asked and when, and the
 * approval outcome. NormPaymentRequestDto names one payer and type and lists the payments, each by
 * reference and amount, to attach to them.
 */
using System.ComponentModel.DataAnnotations;

namespace PaymentNormalization.Application.Dtos
{
    public class NormalisationRequestDto
    {
        [Key]
        public long NormalisationRequestId { get; set; }
        public string MerchantCode { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public string PaymentRefNumber { get; set; }
        public decimal PaymentAmount { get; set; }
        public string PaymentName { get; set; }
        public DateTime PaymentDate { get; set; }
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
        public string? RequestedBy { get; set; }
        public DateTime RequestedDate { get; set; }
        public int PayerType { get; set; }

        /// <summary>
        /// Nullable, so a request has three states, null, true or false; a test like IsApproved ==
        /// true treats null as not approved.
        /// </summary>
        public bool? IsApproved { get; set; }
        public string? ApprovedBy { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public string? ApprovedComments { get; set; }
        public Guid TransactionId { get; set; }
    }

    public class NormPaymentRequestDto
    {
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public int PayerType { get; set; }
        /// <summary>
        /// Each entry carries only PaymentRefNumber and a nullable Amount, so a null Amount is
        /// possible per payment.
        /// </summary>
        public List<CollectionReportDto> Payments { get; set; }
    }
}
