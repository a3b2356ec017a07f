/*
 * Encrypts strings to Base64 text with AES and decrypts that text back, deriving the key and IV
 * with PBKDF2 (Rfc2898DeriveBytes) from a fixed passphrase and salt. Encrypt2 and Decrypt2 repeat
 * the same derivation, so text produced by one is read by the other, and equal inputs always give
 * equal ciphertext. Both sides handle plaintext as UTF-16 (Encoding.Unicode) bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace FingerClient
{
    /// <summary>
    /// This class uses a symmetric key algorithm (AES) to encrypt and 
    /// decrypt strings.
    /// </summary>
    public static class StringCipher
    {
        public static string Encrypt2(string clearText)
        {
             var passPhrase = "PASSPHRASE_PLACEHOLDER";
             var saltValue = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            using (Aes encryptor = Aes.Create())
            {
                var key1 = new Rfc2898DeriveBytes(passPhrase, saltValue);
                
                // The key and IV come from one derivation stream: the first 32 bytes become the
                // AES-256 key and the next 16 the IV, so Decrypt2 must read them in the same
                // order.
                encryptor.Key = key1.GetBytes(32);
                encryptor.IV = key1.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream flushes the final padded block into ms; reading
                        // ms.ToArray() before this would drop that block.
                        cs.Close();
                    }
                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }
            return clearText;
        }

        public static string Decrypt2(string cipherText)
        {
            string passPhrase = "PASSPHRASE_PLACEHOLDER";
            byte[] saltValue = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
            // Base64 text has no spaces, so each space is turned back into '+', which URL form
            // decoding turns into a space.
            cipherText = cipherText.Replace(" ", "+");
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                var key1 = new Rfc2898DeriveBytes(passPhrase, saltValue);
                
                encryptor.Key = key1.GetBytes(32);
                encryptor.IV = key1.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        // A wrong key or altered data makes the padding check fail here with a
                        // CryptographicException.
                        cs.Close();
                    }
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return cipherText;
        }
    }
}
