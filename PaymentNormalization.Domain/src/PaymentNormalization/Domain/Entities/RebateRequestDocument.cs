/*
 * Maps a document attached to a rebate request, linked to DefaulterRebateRequest through RebateId.
 */
namespace PaymentNormalization.Domain.Entities;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("RebateRequestDocument", Schema = "Normalisation")]
public class RebateRequestDocument
{
    [Key]
    public long DocumentId { get; set; }

    public long RebateId { get; set; }

    public string DocumentFile { get; set; }

    public string DocumentName { get; set; }

    public string DocumentType { get; set; }

    /// <summary>
    /// Names RebateId as the foreign key for this navigation, pairing it with
    /// DefaulterRebateRequest.Documents.
    /// </summary>
    [ForeignKey(nameof(RebateId))]
    public DefaulterRebateRequest DefaulterRebate { get; set; }

}
