/*
 * Three static methods each build a fresh TripleDES provider with the same fixed 192-bit key and
 * 8-byte IV, then stream bytes through a CryptoStream. DecryptFile decrypts a file's contents into
 * text. DecryptText treats the string's code page 1250 bytes as ciphertext. EncryptText encrypts
 * the string's code page 1250 bytes and reads the ciphertext back through a code page 1250 reader.
 * No state is kept between calls, so the methods only work on each other's output because they
 * repeat the identical key and IV setup.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace elmeTia.Utilities.Security
{
    public class Cl_DataEncryption
    {
        public static string DecryptFile(string vrpFile)
        {
            TripleDESCryptoServiceProvider vrcTripleDES = new TripleDESCryptoServiceProvider();
            string vrValue = null;
            // 192 bits means the key must be 24 bytes, so the ASCII string below has to encode to
            // exactly 24 bytes or assigning Key throws.
            vrcTripleDES.KeySize = 192;
            byte[] vrLocalKey = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_24_BYTES");
            vrcTripleDES.Key = vrLocalKey;
            // TripleDES works on 8-byte blocks, so the IV must be 8 bytes; all three methods use
            // this same IV.
            byte[] vrLocalIV = { 220, 100, 148, 56, 142, 11, 58, 194 };
            vrcTripleDES.IV = vrLocalIV;

            // The reader pulls bytes through the decryptor straight from the file, and the default
            // PKCS7 padding is removed when the end of the stream is reached.
            using (FileStream vrcFileStreamDES = new FileStream(vrpFile, FileMode.Open, FileAccess.Read))
            using (CryptoStream vrcCryptoStreamDES = new CryptoStream(vrcFileStreamDES, vrcTripleDES.CreateDecryptor(vrcTripleDES.Key, vrcTripleDES.IV), CryptoStreamMode.Read))
            using (StreamReader vrcStreamReader = new StreamReader(vrcCryptoStreamDES, Encoding.GetEncoding(1250)))
            {
                vrValue = vrcStreamReader.ReadToEnd();
            }

            return vrValue;
        }

        public static string DecryptText (string vrpTextToDecrypt)
        {
            TripleDESCryptoServiceProvider vrcTripleDES = new TripleDESCryptoServiceProvider();
            string vrValue = null;
            vrcTripleDES.KeySize = 192;
            byte[] vrLocalKey = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_24_BYTES");
            vrcTripleDES.Key = vrLocalKey;
            byte[] vrLocalIV = { 220, 100, 148, 56, 142, 11, 58, 194 };
            vrcTripleDES.IV = vrLocalIV;

            // The string is turned back into bytes with code page 1250 before decryption, so it
            // must carry the ciphertext as code page 1250 characters, like the string EncryptText
            // returns.
            using (MemoryStream vrcMemoryStream = new MemoryStream(Encoding.GetEncoding(1250).GetBytes(vrpTextToDecrypt)))
            using (CryptoStream vrcCryptoStreamDES = new CryptoStream(vrcMemoryStream, vrcTripleDES.CreateDecryptor(vrcTripleDES.Key, vrcTripleDES.IV), CryptoStreamMode.Read))
            using (StreamReader vrcStreamReader = new StreamReader(vrcCryptoStreamDES, Encoding.GetEncoding(1250)))
            {
                vrValue = vrcStreamReader.ReadToEnd();
            }

            return vrValue;
        }

        public static string EncryptText (string vrpTextToEncrypt)
        {
            TripleDESCryptoServiceProvider vrcTripleDES = new TripleDESCryptoServiceProvider();
            string vrValue = null;
            vrcTripleDES.KeySize = 192;
            byte[] vrLocalKey = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_24_BYTES");
            vrcTripleDES.Key = vrLocalKey;
            byte[] vrLocalIV = { 220, 100, 148, 56, 142, 11, 58, 194 };
            vrcTripleDES.IV = vrLocalIV;

            using (MemoryStream vrcMemoryStream = new MemoryStream(Encoding.GetEncoding(1250).GetBytes(vrpTextToEncrypt)))
            using (CryptoStream vrcCryptoStreamDES = new CryptoStream(vrcMemoryStream, vrcTripleDES.CreateEncryptor(vrcTripleDES.Key, vrcTripleDES.IV), CryptoStreamMode.Read))
            using (StreamReader vrcStreamReader = new StreamReader(vrcCryptoStreamDES, Encoding.GetEncoding(1250), false))
            {
                vrValue = vrcStreamReader.ReadToEnd();
            }

            return vrValue;
        }
    }
}
