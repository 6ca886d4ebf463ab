/*
 * Carries one payment reference together with the payer UTIN, payer name and normalising user to
 * record against it.
 */
namespace PaymentNormalization.Application.Dtos
{
    public class CollectionNormaliseDto
    {
        public string PaymentRefNumber { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public string NormalisedBy { get; set; }

    }
}
