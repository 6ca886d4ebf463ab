/*
 * One payment's details within a normalisation request, keyed by NormalisationRequestId; revenue
 * code and name are nullable, while amount and date fall back to default values when unset.
 */
using System.ComponentModel.DataAnnotations;

namespace PaymentNormalization.Application.Dtos
{
    public class NormalisationRequestDetail
    {
        [Key]
        public long NormalisationRequestId { get; set; }
        public string PaymentRefNumber { get; set; }
        public string PaymentName { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime PaymentDate { get; set; }
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
    }
}
