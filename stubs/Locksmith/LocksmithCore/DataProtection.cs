// Stand-in for the encryption helpers of the product library namespace LocksmithCore (called by the web app; written from its callers).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LocksmithCore
{
    /// <summary>AES-256 with a key derived from a pass phrase and salt; base64 of IV and cipher text.</summary>
    public static class DataProtection
    {
        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string passPhrase, string salt)
        {
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string salt)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                if (data.Length < iv.Length)
                {
                    throw new CryptographicException("The cipher text is too short.");
                }
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string passPhrase, string salt)
        {
            using (var derive = new Rfc2898DeriveBytes(passPhrase, Encoding.UTF8.GetBytes(salt), Iterations))
            {
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = derive.GetBytes(32);
                return aes;
            }
        }
    }

    /// <summary>The keys DataProtection uses between the web app and the service; new for each process.</summary>
    public static class DataKeys
    {
        public static readonly string StaticPassPhrase = NewSecret();

        public static readonly string StaticSaltValue = NewSecret();

        private static string NewSecret()
        {
            byte[] bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }
    }
}
