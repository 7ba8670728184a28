/*
 * Checks that Cl_DataEncryption round-trips text containing Polish letters, both as a string and
 * through a file. The string test also requires the ciphertext to differ from the plain text, and
 * repeats the round trip on a short second sample.
 */
using System.IO;
using System.Text;
using elmeTia.Utilities.Security;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class DataEncryptionTests
    {
        const string Plain = "<config>Zażółć gęślą jaźń ŁÓDŹ</config>";

        [Fact]
        public void Encrypted_text_decrypts_to_original()
        {
            var encrypted = Cl_DataEncryption.EncryptText(Plain);

            Assert.NotEqual(Plain, encrypted);
            Assert.Equal(Plain, Cl_DataEncryption.DecryptText(encrypted));
            // its ciphertext begins with the bytes FE FF, a UTF-16 byte order mark
            Assert.Equal("36252 zl", Cl_DataEncryption.DecryptText(Cl_DataEncryption.EncryptText("36252 zl")));
        }

        [Fact]
        public void File_holding_encrypted_bytes_decrypts_to_original()
        {
            var path = Path.GetTempFileName();
            try
            {
                // The ciphertext is saved as Windows-1250 text, so the test passes only if
                // DecryptFile gets back the same characters from that file.
                File.WriteAllText(path, Cl_DataEncryption.EncryptText(Plain), Encoding.GetEncoding(1250));

                Assert.Equal(Plain, Cl_DataEncryption.DecryptFile(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
