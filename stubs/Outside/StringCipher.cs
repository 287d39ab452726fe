// Stand-in for the string cipher (EncryptStringSample): AES encryption with a key derived from a pass phrase.
// Decrypt is deliberately not a working decoder: this project does not decode the game's encrypted level data.
using System;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
    public static class StringCipher
    {
        const int Iterations = 10000;

        // base64 of salt (16 bytes), IV (16 bytes) and the AES-CBC cipher text.
        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, Iterations, HashAlgorithmName.SHA256, 32);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                byte[] all = new byte[32 + cipher.Length];
                salt.CopyTo(all, 0);
                aes.IV.CopyTo(all, 16);
                cipher.CopyTo(all, 32);
                return Convert.ToBase64String(all);
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            throw new NotSupportedException("This project does not decode the game's encrypted level data.");
        }
    }
}
