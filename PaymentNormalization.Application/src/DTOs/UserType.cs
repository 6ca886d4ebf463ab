/*
 * Merchant user roles numbered 1 to 9, so default(UserType), which is 0, matches no named role.
 */
namespace PaymentNormalization.Application.Dtos
{
    public enum UserType
    {
        MerchantAdmin=1,
        MerchantUser=2,
        MerchantOfficerOne=3,
        MerchantAuthorizer=4,
        MerchantOfficer=5,
        MerchantReportUser=6,
        MerchantDAAuthorizer=7,
        MerchantAGAuthorizer=8,
        MerchantSupervisor=9
    }
}
