namespace PaymentNormalization.Application.Dtos.User
{
    public class NameValue<T>
    {
        public string Name { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// What a client is given for a user and sends back as the PN-UI header; never the password hash.
    /// </summary>
    public class UserSettings : ServiceUserInfo
    {
        public long UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MerchantCode { get; set; }
        public int RoleId { get; set; }
        public List<string> RevenueCodes { get; set; }
    }
}
