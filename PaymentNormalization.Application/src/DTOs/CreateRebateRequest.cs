/*
 * Request and response shapes for a rebate on one period row, referenced by
 * PeriodicNormalizationRequestDetailsId, the key of PeriodicNormalizationRequestDetailsDto. The
 * request carries the payer, the actual amount, the rebate type and value, the proposed amount, a
 * reason and any attached documents. The response echoes the row id, payer and proposed amount,
 * and adds a rebate id and a nullable approval flag.
 */
using System.ComponentModel.DataAnnotations.Schema;
namespace PaymentNormalization.Application.Dtos
{
    public class CreateRebateRequest
    {
        public long PeriodicNormalizationRequestDetailsId { get; set; }
        public string TaxAgentName { get; set; }
        public string PayerUtin { get; set; }
        public decimal ActualAmount { get; set; }

        public string RebateType { get; set; }
        public decimal RebateValue { get; set; }
        public decimal ProposedAmount { get; set; }
        public string Reason { get; set; }

        public ICollection<RebateDocumentRequestDto> Documents { get; set; }
    }

    public class RebateDocumentRequestDto
    {
        public string DocumentFile { get; set; }
        public string DocumentName { get; set; }
        public string DocumentType { get; set; }
    }

    public class RebateResponseModel
    {
        public long RebateId { get; set; }
        public long PeriodicNormalizationRequestDetailsId { get; set; }
        public string TaxAgentName { get; set; }
        public string PayerUtin { get; set; }
        public decimal ProposedAmount { get; set; }
        public string Reason { get; set; }
        public bool? IsApproved { get; set; }
    }
}
