/*
 * Data object holding an integer message id and its message text.
 */
namespace PaymentNormalization.Application.Dtos
{
    public class UpdateCollectionReportDto
    {
        public int MessageId { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string Message { get; set; } = string.Empty;
    }
}
