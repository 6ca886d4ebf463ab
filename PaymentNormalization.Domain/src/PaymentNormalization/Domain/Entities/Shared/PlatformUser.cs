/*
 * Maps a platform user account in Normalisation.PlatformUser, tied to a merchant code and role id,
 * with a password hash and fields for lockout, failed-access count, activation, active status and
 * last login.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PaymentNormalization.Domain.Entities.Shared
{
    [Table("PlatformUser", Schema = "Normalisation")]
    public class PlatformUser
    {
        [Key]
        public long UserId { get; set; }
        public string MerchantCode { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string PasswordHash { get; set; }
        public string Email { get; set; }

        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public DateTime? LockoutDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsSetPassword { get; set; }
        public DateTime? LastLoginDate { get; set; }
        /// <summary>
        /// Unlike BaseEntity, CreatedDate has no default, so it stays DateTime.MinValue unless set.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public bool IsActivationRequired { get; set; }
        public int ActivationTypeId { get; set; }
        public int RoleId { get; set; }

    }
}
