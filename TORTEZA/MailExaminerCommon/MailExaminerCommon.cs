using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// How a store is opened: a reader scans it in full, a writer creates it.
    /// </summary>
    public enum Mode
    {
        FULL,
        Create
    }

    /// <summary>
    /// Attributes of a Reader or Writer node of the description XML.
    /// </summary>
    public static class RdrWriXMlAttributes
    {
        public const string Name = "Name";
        public const string Dll = "Dll";
        public const string ClassName = "ClassName";
        public const string Version = "Version";
    }

    public static class ReaderNames
    {
        public const string NSFReader = "NSFReader";
    }

    /// <summary>
    /// The description XML ships encrypted: AES-256-CBC, the 16-byte IV first, the key the SHA-256 of KEY.
    /// </summary>
    public class FileProtection
    {
        private const string KEY = "TORTEZA.MailExaminerCommon.FileProtection";

        /// <summary>
        /// Returns the decrypted XML as UTF-8 text. A file shorter than 16 bytes throws from
        /// Array.Copy. A wrong key or damaged data usually throws CryptographicException from the
        /// padding check.
        /// </summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            byte[] data = File.ReadAllBytes(p_strFilePath);
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                // Aes.Create defaults to CBC with PKCS7 padding. The 32-byte SHA-256 hash makes a
                // 256-bit key.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(KEY));
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // Decrypts everything after the IV.
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
        }
    }
}
