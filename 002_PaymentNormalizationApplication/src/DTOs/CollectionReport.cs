using System.ComponentModel.DataAnnotations.Schema;

namespace PaymentNormalization.Application.Dtos
{
    /// <summary>
    /// Both classes map to the same table, and each exposes a different subset of its columns.
    /// </summary>
    [Table("CollectionReport", Schema = "Collection")]
    public class CollectionReporDto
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
}
