/*
 * Login outcomes; with no explicit values, Success is 0 and PasswordResetActivationRequired is 6.
 */
namespace PaymentNormalization.Application.Dtos
{
    public enum UserAuthStatus
    {
        Success,
        InvalidCredentials,
        AccountLocked,
        UserInactive,
        ResetPassword,
        InvalidMerchantCode,
        PasswordResetActivationRequired
    }
}
