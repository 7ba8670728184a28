/*
 * Stores the program's connection string, version and id in an encrypted XML file named config.cfg
 * in the current working directory. The parameterless constructor decrypts the file into a shared
 * text field. Each Get method then re-parses that text and copies one non-empty child of the
 * config root into its property. The other constructors skip the file and take their values
 * directly. SaveConfig goes the other way: it builds the XML from the properties and writes it
 * encrypted, replacing the earlier file content.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Linq;
using elmeTia.Utilities.AssemblyLoader;
using elmeTia.Utilities.Security;

namespace elmeTia.Utilities.Configuration
{
    public class Cl_Config
    {
        /// <summary>
        /// Holds the decrypted XML. It stays null when no file exists, and then every Get method
        /// does nothing.
        /// </summary>
        string vrcDecryptedText;
        const string vrcFilename = "config.cfg";

        public Cl_Config()
        {
            // Initialize must run first, because GetConnectionString reads the text that
            // Initialize decrypts. GetConnectionString also sits outside Initialize's error
            // handling.
            Initialize();
            GetConnectionString();
        }

        /// <summary>
        /// This constructor reads no file, so nothing is decrypted. ProgramId stays 0 unless the
        /// three-argument constructor sets it.
        /// </summary>
        public Cl_Config(string vrpConnectionString, string vrpProgramVersion)
        {
            ConfigPath = String.Format(@"{0}\{1}", Directory.GetCurrentDirectory(), vrcFilename);
            ConnectionString = vrpConnectionString;
            ProgramVersion = vrpProgramVersion;
            
        }

        public Cl_Config(string vrpConnectionString, string vrpProgramVersion,int vrpProgramId) : this (vrpConnectionString,vrpProgramVersion)
        {
            ProgramId = vrpProgramId;
        }

        void Initialize()
        {
            try
            {
                ConfigPath = String.Format(@"{0}\{1}", Directory.GetCurrentDirectory(), vrcFilename);
                DecryptFile();
                GetProgramVersion();
                GetProgramId();
            }
            catch (CryptographicException)
            {
                // A file that cannot be decrypted is deleted and the load is retried. On the retry
                // the file no longer exists, so the properties keep their defaults and the
                // recursion ends.
                DeleteConfigFile();
                Initialize();
            }
            catch (Exception lclException)
            {
                // Any other failure, such as malformed XML, is wrapped in an exception whose
                // message says the config file is invalid.
                throw new InvalidOperationException("Nieprawidłowy plik config.", lclException);
            }
        }

        void DeleteConfigFile()
        {
            File.Delete(ConfigPath);
        }

        void DecryptFile()
        {
            if (File.Exists(ConfigPath))
            {
                string lclFileContent = null;
                using (var lclStreamReader = new StreamReader(ConfigPath))
                {
                    lclFileContent = lclStreamReader.ReadToEnd();
                }

                vrcDecryptedText = Cl_DataEncryption.DecryptText(lclFileContent);

            }
        }

        void GetConnectionString()
        {
            if (vrcDecryptedText != null)
            {
                var lclDoc = XDocument.Parse(vrcDecryptedText);
                var lclElement = lclDoc.Element("config");
                if ((lclElement != null && lclElement.Element("ConnectionString") != null && (lclDoc.Element("config").Element("ConnectionString").Value != String.Empty)))
                {
                    ConnectionString = lclDoc.Element("config").Element("ConnectionString").Value;
                }
            }
        }        

        void GetProgramVersion()
        {
            if (vrcDecryptedText != null)
            {
                var lclDoc = XDocument.Parse(vrcDecryptedText);
                var lclElement = lclDoc.Element("config");
                if ((lclElement != null && lclElement.Element("ProgramVersion") != null && (lclDoc.Element("config").Element("ProgramVersion").Value != String.Empty)))
                {
                    ProgramVersion = lclDoc.Element("config").Element("ProgramVersion").Value;
                }
            }
        }

        string CreateConfigFile()
        {
            var lclDoc = new XDocument();
            var lclConfig = new XElement("config");
            lclDoc.Add(lclConfig);

            lclConfig.Add(new XElement("ConnectionString", ConnectionString));
            lclConfig.Add(new XElement("ProgramVersion", ProgramVersion));
            // ProgramId is always written, even when it is 0. A null ConnectionString or
            // ProgramVersion produces an empty element, which the Get methods skip on the next
            // load.
            lclConfig.Add(new XElement("ProgramId",ProgramId));

            return lclDoc.ToString();
        }

        public void GetProgramId()
        {
            if (vrcDecryptedText != null)
            {
                var lclDoc = XDocument.Parse(vrcDecryptedText);
                var lclElement = lclDoc.Element("config");
                if ((lclElement != null && lclElement.Element("ProgramId") != null && (lclDoc.Element("config").Element("ProgramId").Value != String.Empty)))
                {
                    var lclProgramId = 0;
                    // TryParse sets the id to 0 when the text is not an integer. For example,
                    // "12a" gives 0.
                    int.TryParse(lclDoc.Element("config").Element("ProgramId").Value, out lclProgramId);
                    ProgramId = lclProgramId;
                }
            }
        }


        void SaveConfigFile(string vrpFile)
        {
            // Passing false overwrites the file, so it holds only the latest encrypted config.
            using (var lclStreamWriter = new StreamWriter(ConfigPath, false))
            {
                lclStreamWriter.Write(Cl_DataEncryption.EncryptText(vrpFile));
            }
        }

        public void SaveConfig()
        {
            string lclConfigFile = CreateConfigFile();
            SaveConfigFile(lclConfigFile);
        }

        public string ConnectionString { get; set; }
        public string ConfigPath { get; set; }
        public string ProgramVersion { get; set; }
        public int ProgramId { get; set; }
    }
}
