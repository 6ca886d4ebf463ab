/*
 * Maps the full Normalisation.NormalisationRequest row: payer, payment reference, amount and date,
 * revenue, requester, payer type and transaction id, plus approval fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PaymentNormalization.Domain.Entities;

/// <summary>
/// The Shared NormalisationRequest class maps this same table with only a subset of these columns.
/// </summary>
[Table("NormalisationRequest", Schema = "Normalisation")]
public class NormalisationRequests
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
    public string RevenueCode { get; set; }
    public string RevenueName { get; set; }

    public string RequestedBy { get; set; }

    public DateTime RequestedDate { get; set; }

    public int PayerType { get; set; }
    /// <summary>
    /// The approval fields start null, so a new request carries no approval decision, approver,
    /// date or comments until they are set.
    /// </summary>
    public bool? IsApproved { get; set; } = null;
    public string? ApprovedBy { get; set; } = null;
    public DateTime? ApprovedDate { get; set; } = null;
    public string? ApprovedComments { get; set; } = null;
    public Guid TransactionId { get; set; }

}
