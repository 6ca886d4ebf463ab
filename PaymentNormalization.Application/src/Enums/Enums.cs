/*
 * Groups rebate status, login outcome, merchant role and payer type enums. UserAuthStatus and
 * UserType repeat the same-named Dtos types member for member, but they are distinct types, so
 * moving a value between them needs a cast.
 */
namespace PaymentNormalization.Application.Enums
{
    public enum RebateStatusEnum
    {
        All = 1,
        Aproved = 2,
        Dissapproved = 3,
        Pending = 4
    }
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

    public enum UserType
    {
        MerchantAdmin = 1,
        MerchantUser = 2,
        MerchantOfficerOne = 3,
        MerchantAuthorizer = 4,
        MerchantOfficer = 5,
        MerchantReportUser = 6,
        MerchantDAAuthorizer = 7,
        MerchantAGAuthorizer = 8,
        MerchantSupervisor = 9
    }

    /// <summary>
    /// DA is Direct Assessment, AG is Agent.
    /// </summary>
    public enum PayerType
    {
        DA = 1,
        AG = 2
    }
}
