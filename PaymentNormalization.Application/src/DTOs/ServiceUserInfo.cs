namespace PaymentNormalization.Application.Dtos
{
    /// <summary>
    /// The acting user, read from the PN-UI header: the JSON that get-User-Service-Info-Object gave.
    /// </summary>
    public class ServiceUserInfo
    {
        public string Username { get; set; }
    }
}
