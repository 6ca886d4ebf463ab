/*
 * Pairs a current period value with a new one, both held as integers.
 */
namespace PaymentNormalization.Application.Dtos
{
    public class PaymentPeriodModifyParamsDto
    {
        public int NewPeriodDate { get; set; }
        public int CurrentPeriodDate { get; set; }
    }
}
