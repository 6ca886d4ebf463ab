/*
 * One period's share of a payment, kept beside the initial payment's reference and full amount.
 */
namespace PaymentNormalization.Application.Dtos
{
    public class PaymentPeriodDto
    {
        public string InitialPaymentRefNumber { get; set; }
        public string Period { get; set; }
        public decimal InitialPaymentAmount { get; set; }
        public decimal Amount { get; set; }
    }
}
