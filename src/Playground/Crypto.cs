using System;
using System.Security.Cryptography;
using System.Text;

namespace Playground
{
    /// <summary>
    /// Encrypts the stored account credentials. The key is derived from the two salts with
    /// PBKDF2 (SHA-256); the text is encrypted with AES-256-CBC under a random IV, and the
    /// result is Base64 of IV followed by ciphertext.
    /// </summary>
    public static class Crypto
    {
        const string SaltChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        const int Iterations = 10000;

        public static string SaltGen(int length)
        {
            return RandomNumberGenerator.GetString(SaltChars, length);
        }

        public static string Encrypt(string plain, string salt2, string salt1)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(salt2, salt1);
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
                byte[] output = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, output, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, output, aes.IV.Length, cipher.Length);
                return System.Convert.ToBase64String(output);
            }
        }

        /// <summary>
        /// An empty cipher text (nothing stored yet) gives an empty string.
        /// </summary>
        public static string Decrypt(string cipher, string salt2, string salt1)
        {
            if (string.IsNullOrEmpty(cipher))
                return string.Empty;

            byte[] input = System.Convert.FromBase64String(cipher);
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(salt2, salt1);
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(input, 0, iv, 0, iv.Length);
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(input, iv.Length, input.Length - iv.Length), iv);
                return Encoding.UTF8.GetString(plain);
            }
        }

        static byte[] DeriveKey(string password, string salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), Iterations, HashAlgorithmName.SHA256, 32);
        }
    }
}
