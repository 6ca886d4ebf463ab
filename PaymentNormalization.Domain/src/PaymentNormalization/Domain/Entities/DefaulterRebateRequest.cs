/*
 * Maps a rebate request row in Normalisation.DefaulterRebateRequest, recording the actual and
 * proposed amounts, rebate type and value, reason, approval fields and attached documents.
 */
namespace PaymentNormalization.Domain.Entities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Core.PaymentNormalization.Domain.Common;

[Table("DefaulterRebateRequest", Schema = "Normalisation")]
public class DefaulterRebateRequest
{
    [Key]
    public long RebateId { get; set; }
    public long PeriodicNormalizationRequestDetailsId { get; set; }

    public string TaxAgentName { get; set; }

    public string PayerUtin { get; set; }

    public decimal ActualAmount { get; set; }

    public string RebateType { get; set; }

    public decimal RebateValue { get; set; }

    public decimal ProposedAmount { get; set; }

    public string Reason { get; set; }
    /// <summary>
    /// Defaults to the UTC time at object construction; rows read from the database replace it with
    /// the stored value.
    /// </summary>
    public DateTime CreatedDate { get; set; } = DateTime.UtcNow;

    public bool? IsApproved { get; set; }

    public string ApprovedBy { get; set; }

    public DateTime? ApprovedOn { get; set; }

    public DateTime? Dissapproved { get; set; }
    public string CreatedBy { get; set; }

    /// <summary>
    /// Inverse side of RebateRequestDocument.DefaulterRebate, whose documents link back through
    /// their RebateId foreign key; the collection is nullable.
    /// </summary>
    public ICollection<RebateRequestDocument>? Documents { get; set; }

  }
