/*
 * Names the menu setup to delete by its integer id.
 */
namespace PaymentNormalization.Application.DTOs.MenuSetup
{
    public class DeleteMenuSetupDTO
    {
        public int MenuSetupId { get; set; }
    }
}
