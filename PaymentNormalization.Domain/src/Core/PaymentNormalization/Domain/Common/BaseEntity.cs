/*
 * Abstract base holding a deletion flag (default false), creator name and UTC creation time.
 */
namespace Core.PaymentNormalization.Domain.Common
{
    public abstract class BaseEntity
    {
        public bool IsDeleted { get; set; } = false;
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
    }
}
