/*
 * Maps a user's revenue code assignment in Normalisation.UserRevenues, with a navigation to the
 * owning PlatformUser.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PaymentNormalization.Domain.Entities.Shared
{
    [Table("UserRevenues", Schema = "Normalisation")]
    public class UserRevenues
    {
        /// <summary>
        /// UserId alone is the key, so each user can hold only one row here.
        /// </summary>
        [Key]
        public long UserId { get; set; }

        [Required]
        public string RevenueCode { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        // Navigation properties
        public virtual PlatformUser PlatformUser { get; set; }
    }
}
