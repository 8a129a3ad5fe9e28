using System;
using System.IO;
using System.Security.Cryptography;

namespace CalendarWidget.CalendarWidgetApp.Encryption
{
    public class EncryptionService
    {
        private static byte[] CreateKey(string password, int keyBytes = 32)
        {
            var salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            const int iterations = 300;
            var keyGenerator = new Rfc2898DeriveBytes(password, salt, iterations);
            return keyGenerator.GetBytes(keyBytes);
        }
    
        public static string Encrypt(string stringToEncrypt, string encryptionKey)
        {
            using (var aesService = Aes.Create())
            {
                aesService.Key = CreateKey(encryptionKey);
                var dataToSave = AesEncryptStringToBytes(stringToEncrypt, aesService.Key, aesService.IV);
                return Convert.ToBase64String(dataToSave) + ";" + Convert.ToBase64String(aesService.IV);
            }
        }
    
        static byte[] AesEncryptStringToBytes(string plainText, byte[] key, byte[] iv)
        {
            if (plainText == null || plainText.Length <= 0)
            {
                throw new ArgumentNullException(nameof(plainText));
            }

            if (key is not { Length: > 0 })
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (iv is not { Length: > 0 })
            {
                throw new ArgumentNullException(nameof(iv));
            }

            // Create an instance of the AES class.
            using var aes = Aes.Create();
            aes.Key = key;
            aes.IV = iv;

            // Create a MemoryStream to hold the encrypted data.
            using var memoryStream = new MemoryStream();

            // Create a CryptoStream using the MemoryStream and encryptor.
            using (var encryptor = aes.CreateEncryptor())
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            using (var streamWriter = new StreamWriter(cryptoStream))
            {
                // Write the plaintext to the CryptoStream.
                streamWriter.Write(plainText);
            }
            
            return memoryStream.ToArray();
        }

        public static string Decrypt(string stringToDecrypt, string encryptionKey)
        {
            var stringIv = stringToDecrypt.Substring(stringToDecrypt.IndexOf(';') + 1, stringToDecrypt.Length - stringToDecrypt.IndexOf(';') - 1);
            stringToDecrypt = stringToDecrypt.Substring(0, stringToDecrypt.IndexOf(';'));

            return AesDecryptStringFromBytes(Convert.FromBase64String(stringToDecrypt), CreateKey(encryptionKey), Convert.FromBase64String(stringIv));
        }    

        static string AesDecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            if (cipherText is not { Length: > 0 })
            {
                throw new ArgumentNullException(nameof(cipherText));
            }

            if (key is not { Length: > 0 })
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (iv is not { Length: > 0 })
            {
                throw new ArgumentNullException(nameof(iv));
            }

            // Declare the string used to hold the decrypted text.
            string plaintext;

            // Create an instance of the AES class.
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;

                // Create a memory stream with the encrypted bytes.
                using (var memoryStream = new MemoryStream(cipherText))
                // Create a crypto stream using the memory stream and decryptor.
                // Create a stream reader using the crypto stream.
                using (var decryptor = aes.CreateDecryptor())
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                using (var streamReader = new StreamReader(cryptoStream))
                {
                    // Read the crypto stream using the stream reader.
                    plaintext = streamReader.ReadToEnd();
                }
            }

            return plaintext;
        }
    }
}
