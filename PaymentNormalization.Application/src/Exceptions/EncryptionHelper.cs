/*
 * Hashes passwords with bcrypt under a freshly generated salt on each call, and checks a password
 * against a stored bcrypt hash.
 */
using static CryptSharp.Crypter;

namespace PaymentNormalization.Application.Exceptions
{
    public class EncryptionHelper
    {
        public static string? HashPassword(string password)
        {
            // Blank or whitespace input yields null instead of a hash.
            if (string.IsNullOrWhiteSpace(password)) return null;
            var salt = Blowfish.GenerateSalt();
            return Blowfish.Crypt(password, salt);
        }

        public static bool CheckPassword(string password, string hashedPassword)
        {
            if (string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(hashedPassword)) return false;
            // Fully qualified because an unqualified CheckPassword here would resolve to this
            // method and call itself.
            return CryptSharp.Crypter.CheckPassword(password, hashedPassword);
        }
    }
}
