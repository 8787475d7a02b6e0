/*
 * Converts strings to and from AES-encrypted bytes with one static key and IV shared by both
 * methods, so Decrypt only reads what Encrypt produced with the same values. Encrypt writes
 * through a StreamWriter into a CryptoStream over a MemoryStream; Decrypt reads the reverse chain
 * to the end.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Encryption
{
    static byte[] iv =
        new byte[] { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53 };

    /// <summary>
    /// Setting Aes.Key throws unless this array is 16, 24 or 32 bytes long.
    /// </summary>
    static byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");

    public static byte[] Encrypt(string value)
    {
        byte[] encrypted;
        using (Aes aes = Aes.Create())
        {
            aes.IV = iv;
            aes.Key = key;

            ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter sw = new StreamWriter(cs))
                    {
                        sw.Write(value);
                    }

                    // Disposing the StreamWriter also closes the CryptoStream, which writes the
                    // final padded block, so ToArray here returns the complete ciphertext.
                    encrypted = ms.ToArray();
                }
            }
        }

        return encrypted;
    }

    public static string Decrypt(byte[] value)
    {

        string decrypted = string.Empty;
        using (Aes aes = Aes.Create())
        {
            aes.IV = iv;
            aes.Key = key;

            ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            using (MemoryStream ms = new MemoryStream(value))
            {
                using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader sw = new StreamReader(cs))
                    {
                        // Input that is not a whole padded ciphertext under this key makes this
                        // read throw a CryptographicException.
                        decrypted = sw.ReadToEnd();
                    }
                }
            }
        }
        return decrypted;
    }
}
