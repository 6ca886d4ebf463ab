using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PaymentNormalization.Application.Dtos
{
    /// <summary>
    /// Both classes map to the same table, and each exposes a different subset of its columns.
    /// </summary>
    [Table("CollectionReport", Schema = "Collection")]
    public class CollectionReportDto
    {
        public string PaymentRefNumber { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null instead of becoming 0.
        /// </summary>
        public decimal? Amount { get; set; }
    }



    [Table("CollectionReport", Schema = "Collection")]
    public class CollectionReportModelDto
    {
        public string PayerName { get; set; }
        public string PayerUtin { get; set; }
    }

    /// <summary>
    /// A payment collected for a merchant, as the collection system writes it. NormalisedBy stays
    /// null until an approved normalisation writes the payer onto the row.
    /// </summary>
    [Table("CollectionReport", Schema = "Collection")]
    public class CollectionReport
    {
        [Key]
        public string PaymentRefNumber { get; set; }
        public string MerchantCode { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public string PaymentName { get; set; }
        public decimal? Amount { get; set; }
        public DateTime PaymentDate { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string NormalisedBy { get; set; }
    }
}
