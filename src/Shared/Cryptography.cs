/*
 * Encrypts and decrypts text with a password, returning and accepting Base64. Each call derives
 * the key and then the IV from the password and a fixed salt with Rfc2898DeriveBytes, then runs
 * Rijndael in CBC mode with PKCS7 padding over UTF-8 bytes. Both methods derive the same bytes in
 * the same order, so Decrypt reverses Encrypt only when given the same password.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Shared
{
    public class Cryptography
    {
        /// <summary>
        /// Both methods use this salt, so changing it stops existing ciphertext from decrypting.
        /// </summary>
        private static byte[] _salt = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        private static readonly SymmetricAlgorithm SymmetricAlgorithm;
        private static readonly UTF8Encoding Encoding;

        static Cryptography()
        {
            Encoding = new UTF8Encoding();
            // Only the sizes and mode of this shared instance are read; each call builds its own
            // transform from freshly derived bytes.
            SymmetricAlgorithm = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 };
        }

        public static string Encrypt(string input, string password)
        {
            string returnValue;

            var rfc = new Rfc2898DeriveBytes(password, _salt);
            // The key comes first and the IV next from one derivation stream. With the default
            // 256-bit key and 128-bit block, that is 32 bytes and then 16 bytes. Decrypt must keep
            // this order.
            var key = rfc.GetBytes(SymmetricAlgorithm.KeySize / 8);
            var iv = rfc.GetBytes(SymmetricAlgorithm.BlockSize / 8);

            using (var memoryStream =  new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, SymmetricAlgorithm.CreateEncryptor(key, iv), CryptoStreamMode.Write))
            using (var writer = new StreamWriter(cryptoStream, Encoding))
            {
                writer.Write(input);
                writer.Flush();
                // This writes the padded final block before the buffer is read; without it the
                // last block would be missing.
                cryptoStream.FlushFinalBlock();
                returnValue = Convert.ToBase64String(memoryStream.ToArray());
            }

            return returnValue;
        }

        public static string Decrypt(string input, string password)
        {
            string returnValue;

            var rfc = new Rfc2898DeriveBytes(password, _salt);
            var key = rfc.GetBytes(SymmetricAlgorithm.KeySize / 8);
            var iv = rfc.GetBytes(SymmetricAlgorithm.BlockSize / 8);

            // Input that is not valid Base64 throws FormatException; a wrong password or altered
            // data usually fails the padding check.
            using (var decrytor = SymmetricAlgorithm.CreateDecryptor(key, iv))
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(input)))
            using (var cryptoStream  = new CryptoStream(memoryStream, decrytor, CryptoStreamMode.Read))
            using (var reader = new StreamReader(cryptoStream, Encoding))
                returnValue = reader.ReadToEnd();

            return returnValue;
        }
    }
}
