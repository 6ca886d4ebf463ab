/*
 * Narrow mapping of the Normalisation.NormalisationRequest table exposing only the id, revenue
 * code, revenue name and merchant code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PaymentNormalization.Domain.Entities.Shared
{
    [Table("NormalisationRequest", Schema = "Normalisation")]
    public class NormalisationRequest
    {
        [Key]
        public long NormalisationRequestId { get; set; }

        /// <summary>
        /// Validation rejects a null or empty revenue code, while RevenueName may stay null.
        /// </summary>
        [Required]
        public string RevenueCode { get; set; }

        public string? RevenueName { get; set; }

        public string MerchantCode { get; set; }
    }
}
