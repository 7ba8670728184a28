/*
 * Verifies the license of one subsystem whose license type is given to the constructor.
 * CheckLicense takes the license from the program registration passed in, or asks for a file when
 * none is stored or when a switch is requested through vrcSwitchLicense. It then decrypts the
 * license and checks its lines in order, filling the base-class fields. A license that came from a
 * file is kept encrypted in EncryptedLicense and, when the registration table exists, queued in
 * the shared Cl_LicensesToSave list. Verification turns the resulting code into a message and
 * offers to choose another file.
 */
#region Using directives

using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using elmeTia.Utilities.License;
using elmeTia.Utilities.ProgramRegistration.Entity;
using elmeTia.Utilities.Security;
using elmeTia.Utilities.Utilities;

#endregion

namespace elmeTia.Utilities
{
    public class Cl_LicenseNavireo : Cl_LicenseBase
    {
        /// <summary>
        /// Raw encrypted text of the last license file that passed CheckLicense; it is set only on
        /// the file path.
        /// </summary>
        private string vrcEncryptedLicense;
        /// <summary>
        /// Saved registration whose License holds the encrypted license. It is null when the
        /// two-argument constructor is used, so the license must then come from a file.
        /// </summary>
        private readonly ClE_ProgramRegistration vrcRegistrationData;

        /// <summary>
        /// Sets the given license type as current on vrcCommon first, because CheckLicense reads
        /// vrcCommon.CurrentLicense for the system type and program id. vrcLicenseTypes holds
        /// exactly this one type, which lets CheckLicense call Single.
        /// </summary>
        public Cl_LicenseNavireo(I_Common vrpCommon, I_LicenseDetails vrcLicenseType)
        {
            vrcCommon = vrpCommon;
            vrcCommon.SetLicense(vrcLicenseType);
            //utworzenie parametrów licencji podsystemu
            Cl_ProgramLicenseParameters lrcLicenseParam = new Cl_ProgramLicenseParameters(vrcCommon, vrcLicenseType);

            vrcLicenseTypes = new I_LicenseDetails[] { vrcLicenseType };

            //inicjalizacja potrzebnych danych - flagi = false oraz puste wartości stringów
            vrcSwitchLicense = false;
            vrcLicenseFile = String.Empty;
            vrcVatNumber = String.Empty;
            Demo = false;
            vrcPrivliges = String.Empty;
            vrcCompanyName = String.Empty;
            vrcNumberOfLicenses = 0;
            vrcVersion = String.Empty;
        }

        public Cl_LicenseNavireo(I_Common vrpCommon, I_LicenseDetails vrcLicenseType, ClE_ProgramRegistration vrpRegistrationData)
            : this(vrpCommon, vrcLicenseType)
        {
            vrcRegistrationData = vrpRegistrationData;
        }

        /// <summary>
        /// Uses the same code-to-message mapping as Cl_License, except that every failure, a VAT
        /// mismatch included, leads to the question, and the file switch receives the program name.
        /// </summary>
        public override E_LicenseVerification Verification()
        {
            int liError = CheckLicense();

            //jesli licencja jest w porządku to zwracamy LicenseOK
            if (liError == 1)
            {
                return E_LicenseVerification.LicenseOK;
            }
            
            string lsError;
            //gdy napotkamy jakiś błąd zapisujemy wiadomość do pokazania
            if (liError == -1)
            {
                lsError = Cl_ErrorMessages.vrsNoLicenseFile;
            }
            else
            {
                if (liError == -2)
                    lsError = Cl_ErrorMessages.vrsCannotReadLicense;
                else
                {
                    if (liError == -3)
                        lsError = Cl_ErrorMessages.vrsWrongProgram;
                    else
                    {
                        if (liError == -4)
                            lsError = Cl_ErrorMessages.vrsWrongVatNumber;
                        else
                        {
                            if (liError == -5)
                                lsError = Cl_ErrorMessages.vrsLicenseExpired;
                            else
                            {
                                if (liError == -6)
                                    lsError = Cl_ErrorMessages.vrsWrongeLicenseDate;
                                else
                                {
                                    if (liError == -8)
                                        lsError = Cl_ErrorMessages.vrsWrongLicenseNumber;
                                    else
                                    {
                                        if (liError == -9)
                                            lsError = Cl_ErrorMessages.vrsSameLicenseFile;
                                        else
                                        {
                                            if (liError == -10)
                                                lsError = Cl_ErrorMessages.vrsCannotCheckVersion;
                                            else
                                            {
                                                if (liError == -11)
                                                    lsError = Cl_ErrorMessages.GetWrongVersionError(vrcCommon.ProgramName);
                                                else
                                                {
                                                    if (liError == -20)
                                                        lsError = Cl_ErrorMessages.vrsLicenseSaveFailed;
                                                    else
                                                        lsError = Cl_ErrorMessages.vrsWrongLicenseFile;
                                                }
                                            }                                                
                                        }                                            
                                    }                                        
                                }                                    
                            }                                
                        }
                    }
                }
            }

            // Stored before asking, so the failing code remains available whatever the user
            // answers.
            vrcErrorCode = liError;
                
            //jeśli licencja jest błędna to informujemy użytkownika i zwracamy LicenseRejected
            if (Cl_Message.Messages.Question(lsError + Environment.NewLine + Cl_Utilities.vrsLoadNewLicenseFileQuestion, E_WhitespaceCharacterType.QuestionMark))
            {
                //jeśli użytkownik chce wybrać nowy plik to odpytujemy o nowy plik
                return SwitchLicenseFile(false, false, vrcCommon.ProgramName);
            }

            // Returned when the user declines to choose another file.
            return E_LicenseVerification.LicenseRejected;
        }

        /// <summary>
        /// True only when registration data was given and it carries a non-empty license text.
        /// </summary>
        public bool LicenseExists()
        {
            return vrcRegistrationData != null && !string.IsNullOrEmpty(vrcRegistrationData.License);
        }

        /// <summary>
        /// Throws when the stored license is empty; CheckLicense calls this only after
        /// LicenseExists has returned true.
        /// </summary>
        private string GetLicense()
        {
            var lsLicense = vrcRegistrationData.License;

            if (!string.IsNullOrEmpty(lsLicense))
                return lsLicense;

            throw new Exception("Licencja nie istnieje.");
        }

        /// <summary>
        /// Queuing for saving depends on this. IsTableExists also returns false on any database
        /// error.
        /// </summary>
        private bool CheckIfCanRegisterProgram()
        {
            Cl_DatabaseManager lrcDbManager = new Cl_DatabaseManager();
            return lrcDbManager.IsTableExists("tb_pre_ProgramRegistration");
        }

        /// <summary>
        /// Returns 1 when the license passes, otherwise a negative code: -1 when no file is chosen,
        /// -2 when the license is undecryptable or empty, -3 to -11 from the line checks, and -20
        /// when the file could not be reread or queued.
        /// </summary>
        private int CheckLicense()
        {
            //licencja jest pobierana z zapisanej rejestracji programu albo z wybranego pliku licencji

            string lsDecoded = string.Empty;
            // Set whenever the license text comes from a file, so that after a successful check
            // the file is reread and queued; a license from the saved registration is not queued
            // again.
            bool lbCheckSwitch = false;

            try
            {
                //sprawdzamy czy użytkownik nie chce zmienić pliku licencji
                if (!vrcSwitchLicense)
                {
                    //ponieważ nie zmienia pliku sprawdzamy zapisaną licencję
                    if (LicenseExists())
                    {
                        //licencja istnieje, bierzemy i rozszyfrowywujemy
                        lsDecoded = Cl_DataEncryption.DecryptText(GetLicense());
                    }
                    else
                    {
                        //jeśli nie ma licencji w bazie to trzeba poprosić o plik i go wybiera
                        vrcLicenseFile = GetLicenseFile(vrcCommon.ProgramName);
                        // An empty path means the user chose no file, which ends with -1.
                        if (vrcLicenseFile.Length > 0)
                        {
                            lbCheckSwitch = true;
                        }
                        else
                        {
                            return -1;
                        }
                        //odszyfrowuje plik i zwraca jego zawartość
                        lsDecoded = Cl_DataEncryption.DecryptFile(vrcLicenseFile);                        
                    }
                }
                else
                {
                    // A requested switch ignores the saved license and decrypts the file at
                    // vrcLicenseFile, which must already be set.
                    lbCheckSwitch = true;
                    lsDecoded = Cl_DataEncryption.DecryptFile(vrcLicenseFile);
                }                
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                    //wyjątek gdy licencja nie zawiera prawidłowego kodowania i nie daje się rozkodować
                    return -2;
            }
            
            //jeśli licencja jest pusta to nie da się jej sprawdzić
            if (string.IsNullOrEmpty(lsDecoded))
            {
                // Decryption that yields nothing cannot be checked and gets the same code as an
                // undecryptable license.
                return -2;
            }

            string lsPattern = Cl_Utilities.vrsLicenseRegex;
            MatchCollection lrcMatch = System.Text.RegularExpressions.Regex.Matches(lsDecoded, lsPattern);
            int liMatchNumber = 1;

            foreach (Match lrcMatching in lrcMatch)
            {
                string lsRow = lrcMatching.Groups["linia"].Value;
                switch (liMatchNumber)
                {
                    case 1:
                        // The first line must name this subsystem's own license type; the system
                        // type then comes from the license set in the constructor, not from the
                        // file.
                        if(vrcLicenseTypes.Single().LicenseName != lsRow) {
                            return -3;
                        }
                        //zapisuje typ systemu z bieżącej licencji jako globalny
                        Cl_ProgramProperties.SystemType = vrcCommon.CurrentLicense.System;
                        break;
                    case 2:
                        // The trimmed VAT line must equal this installation's VAT number; unlike
                        // Cl_License, the Demo flag is compared against the untrimmed line.
                        vrcVatNumber = GetVatNumber();

                        if (vrcVatNumber != lsRow.Trim())
                            return -4;

                        if (lsRow == Cl_Utilities.vrsDemoVatNumber)
                            Demo = true;
                        else
                            Demo = false;
                        break;
                    case 3:
                        vrcPrivliges = lsRow;
                        break;
                    case 4:
                        //nazwa firmy w licencji może zajmować dwie linie - druga jest doklejana w kolejnym kroku
                        vrcCompanyName = lsRow;
                        break;
                    case 5:
                        vrcCompanyName = vrcCompanyName + Environment.NewLine + lsRow;
                        break;
                    case 6:
                        // Empty means no expiry; a yyyy-MM-dd date earlier than today gives -5,
                        // and anything unparsable gives -6.
                        if (lsRow != string.Empty)
                            try
                            {
                                if (DateTime.ParseExact(lsRow, "yyyy-MM-dd", null) < DateTime.Today)
                                    return -5;
                            }
                            catch
                            {
                                return -6;
                            }
                        break;
                    case 7:
                        // An empty line keeps the count at 0; a non-integer gives -8.
                        if (lsRow != string.Empty)
                            try
                            {
                                vrcNumberOfLicenses = Convert.ToInt32(lsRow);
                            }
                            catch
                            {
                                return -8;
                            }
                        break;
                    case 8:
                        // The version must match vrcCommon.ProgramVersion as an exact string,
                        // otherwise the result is -11.
                        if (lsRow != string.Empty)
                            try
                            {
                                vrcVersion = lsRow;

                                if (vrcVersion != vrcCommon.ProgramVersion)
                                {
                                    return -11;
                                }
                            }
                            catch (Exception e) //gdyby coś poszło nie tak przy sprawdzaniu wersji jest łapane tutaj
                            {
                                return -10;
                            }
                        break;
                }

                // Only the first eight matches are checked; with fewer, the remaining checks are
                // skipped and the license can still pass.
                liMatchNumber++;
            }

            //jeśli licencja pochodzi z pliku - zapamiętujemy ją do zapisania
            if (lbCheckSwitch)
            {
                //odczytujemy zaszyfrowaną zawartość pliku licencji i zapisujemy w zmiennej
                try
                {
                    // The encrypted file text is read again with the Windows-1250 code page,
                    // because only the decrypted text was kept above.
                    using (var lrcFile = File.Open(vrcLicenseFile, FileMode.Open,
                        FileAccess.Read))
                    {
                        using (var lrcStreamReader = new StreamReader(lrcFile, Encoding.GetEncoding(1250))){
                            vrcEncryptedLicense = lrcStreamReader.ReadToEnd();
                        }
                    }

                    if (CheckIfCanRegisterProgram())
                    {
                        // Queues program id, program name and encrypted text in the process-wide
                        // list; when the registration table is missing nothing is queued, but the
                        // check still succeeds.
                        Cl_LicensesToSave.Licenses.Add(new ClE_LicenseToSave(vrcCommon.CurrentLicense.ProgramId, vrcCommon.ProgramName, vrcEncryptedLicense));
                    }
                }
                catch
                {
                    // Any failure while reading the file or checking the table turns an otherwise
                    // valid license into -20.
                    return -20;
                }
            }
            
            //zwracamy 1 ponieważ żaden błąd nie wystąpił
            return 1;
        }

        /// <summary>
        /// Encrypted text of the license file last accepted from a file; it stays null when the
        /// license came from the saved registration, unless it is set from outside.
        /// </summary>
        public string EncryptedLicense
        {
            get
            {
                return vrcEncryptedLicense;
            }
            set
            {
                vrcEncryptedLicense = value;
            }
        }
    }
}
