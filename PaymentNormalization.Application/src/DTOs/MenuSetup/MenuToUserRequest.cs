/*
 * Pairs one user id with a list of menu strings.
 */
namespace PaymentNormalization.Application.DTOs.MenuSetup
{
    public class MenuToUserRequest
    {
        public string UserId { get; set; }

        public List<string> Menus { get; set; }
    }
}
