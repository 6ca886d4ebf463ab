/*
 * Flat row for a defaulters list: a payer's payment and its period, due date and days due, accrued
 * interest and penalty, and the totals derived from them, with most figures nullable so a row may
 * leave them empty.
 */
namespace PaymentNormalization.Application.Dtos
{
    public class ComputeDefaultersListResponseDto
    {
        public int ID { get; set; }
        public string PayerUtin { get; set; }
        public string PaymentRefNumber { get; set; }
        public string PayerName { get; set; }
        /// <summary>
        /// A non-nullable decimal, so it reads 0 when unset, unlike the nullable amounts further
        /// down.
        /// </summary>
        public decimal PaymentAmount { get; set; }
        public string Period { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string Period_Months { get; set; }
        public string Period_Year { get; set; }
        public DateTime? DueDate { get; set; }
        public int? DaysDue { get; set; }
        public decimal? AccruedInterest { get; set; }
        public decimal? AccruedPenalty { get; set; }
        public decimal? TotalAmount { get; set; }
        public decimal? NetAmount { get; set; }
        public string MonthDue { get; set; }
        public decimal? InitialAmountDue { get; set; }
        public DateTime? DateProcessed { get; set; }
        public DateTime? ActualDateOfPayment { get; set; }
        public string AssessmentRefNo { get; set; }
        public int? NoOfDaysDefaulted { get; set; }
        public decimal? LiabilityPaid { get; set; }
    }
}
