/*
 * Maps a normalization record in dbo.NormalisationRecord, carrying payer, payment, revenue and
 * requester details with approval state and a transaction id. Data-annotation validation rejects a
 * null or empty payer UTIN, payer name, payment name, revenue name or requester, reporting the
 * message given on each.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace PaymentNormalization.Domain.Entities.Shared
{
    [Table("NormalisationRecord", Schema = "dbo")]
    public class NormalizationRecord
    {
        [Key]
        public int RecordId { get; set; }

        [Required(ErrorMessage = "PayerUtin is required.")]
        public string PayerUtin { get; set; }

        public string? MerchantCode { get; set; }

        [Required(ErrorMessage = "PayerName is required.")]
        public string PayerName { get; set; }

        public decimal PaymentAmount { get; set; }

        [Required(ErrorMessage = "PaymentName is required.")]
        public string PaymentName { get; set; }

        public DateTime PaymentDate { get; set; }

        [Required(ErrorMessage = "RevenueName is required.")]
        public string RevenueName { get; set; }

        [Required(ErrorMessage = "RequestedBy is required.")]
        public string RequestedBy { get; set; }

        public string? RevenueCode { get; set; }
        public DateTime RequestedDate { get; set; }

        /// <summary>
        /// Non-nullable and false by default, so a record has no undecided state, unlike the
        /// nullable flag on NormalisationRequests.
        /// </summary>
        public bool IsApproved { get; set; } = false;

        public string? IsApprovedBy { get; set; } = null;

        /// <summary>
        /// Nullable here, while NormalisationRequests stores PayerType as a non-nullable int.
        /// </summary>
        public int? PayerType { get; set; }
        public string? ApprovedBy { get; set; } = null;
        public DateTime? ApprovedDate { get; set; } = null;
        [Required(ErrorMessage = "TransactionId is required.")]
        public Guid TransactionId { get; set; } 

    }

}
