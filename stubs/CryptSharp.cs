// Stand-in for the CryptSharp package, which no registry here serves: the members this project calls,
// handing the Blowfish (bcrypt) work on to BCrypt.Net-Next.
namespace CryptSharp
{
    public static class Crypter
    {
        public static class Blowfish
        {
            public static string GenerateSalt() => BCrypt.Net.BCrypt.GenerateSalt();

            public static string Crypt(string password, string salt) => BCrypt.Net.BCrypt.HashPassword(password, salt);
        }

        public static bool CheckPassword(string password, string cryptedPassword) => BCrypt.Net.BCrypt.Verify(password, cryptedPassword);
    }
}
