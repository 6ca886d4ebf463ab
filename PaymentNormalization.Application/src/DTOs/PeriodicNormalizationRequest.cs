/*
 * Table mappings and views for splitting one payment across periods. A
 * PeriodicNormalizationRequest row in the Normalisation schema holds the payment, its payer and
 * its approval fields. Each PeriodicNormalizationRequestDetailsDto row holds one period's amount
 * and points back to that row through PeriodicNormalisationId. The remaining three classes are
 * unmapped shapes: the detail fields without BaseEntity, a header summary for listing, and a
 * report row that joins payer and payment to one period's amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Core.PaymentNormalization.Domain.Common;

namespace PaymentNormalization.Application.Dtos
{
    [Table("PeriodicNormalizationRequest", Schema = "Normalisation")]
    public class PeriodicNormalizationRequest
    {
        [Key]
        public long PeriodicNormalisationId { get; set; }

        public string PaymentRefNumber { get; set; }
        public string MerchantCode { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string? CreatedBy { get; set; }
        /// <summary>
        /// Splited, IsDeleted and IsApproved are nullable, so a check such as == true treats null
        /// the same as false.
        /// </summary>
        public bool? Splited { get; set; }
        public bool? IsDeleted { get; set; }
        public bool? IsApproved { get; set; }
        public string? ApprovedBy { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public string? ApprovedComments { get; set; }
    }

    /// <summary>
    /// One period of a split payment; IsDeleted marks a period that was undone.
    /// </summary>
    [Table("PeriodicNormalizationRequestDetails", Schema = "Normalisation")]
    public class PeriodicNormalizationRequestDetailsDto : BaseEntity
    {
        [Key]
        public long PeriodicNormalizationRequestDetailsId { get; set; }
        /// <summary>
        /// Holds the PeriodicNormalisationId of the header row this period splits; several detail
        /// rows can share one value.
        /// </summary>
        public long PeriodicNormalisationId { get; set; }
        public string PaymentRefNumber { get; set; }
        public string PayerUtin { get; set; }
        public string Period { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Same fields as the mapped detail row but without BaseEntity, so it carries none of that base
    /// class's members.
    /// </summary>
    public class DefaulterPeriodicNormalizationRequestDetailsDto
    {
        public long PeriodicNormalizationRequestDetailsId { get; set; }
        public string PaymentRefNumber { get; set; }
        public string PayerUtin { get; set; }
        public string Period { get; set; }
        public decimal Amount { get; set; }
    }

    public class PeriodicNormalizationRequestsDto
    {
        public long PeriodicNormalisationId { get; set; }
        public string PaymentRefNumber { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime? PaymentDate { get; set; }
        public bool? Splited { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// Pairs header fields with one Period and its Amount, so a payer report can give one line per
    /// period of a payment.
    /// </summary>
    public class PayerPeriodicNormalizedReportDto
    {
        public long PeriodicNormalisationId { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public string PaymentRefNumber { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string Period { get; set; }
        public decimal Amount { get; set; }
    }
}
