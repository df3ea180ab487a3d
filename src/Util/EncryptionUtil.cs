using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Util
{
    /// <summary>
    /// Reversible cipher for the save files: AES (CBC, PKCS7) with a key fixed in the code and a
    /// fresh IV per text, written before the cipher text; the result is Base64.
    /// </summary>
    public static class EncryptionUtil
    {
        private static readonly byte[] Key = sha256(Encoding.UTF8.GetBytes("Util.EncryptionUtil.SaveKey"));

        public static string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Text that Encrypt did not make throws FormatException (not Base64), ArgumentException
        /// (under 16 bytes) or CryptographicException (a bad block or padding); rarely it passes
        /// and comes back as garbage text.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            var data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var bytes = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(bytes);
                }
            }
        }

        private static byte[] sha256(byte[] bytes)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(bytes);
            }
        }
    }
}
