/*
 * Verifies a program license from an encrypted license file or from the license stored with the
 * program's registration in the database, and reports the result as E_LicenseVerification.
 * Verification calls CheckLicense, which finds the program id from the configuration file or by
 * asking for a file. It then decrypts and parses the license through ProccessUserChoosedLicense
 * and ValidateSelectedLicense, and either validates the saved registration or commits the newly
 * chosen one. Parsing fills fields of the base class (VAT number, privileges, company name,
 * license count, version, Demo) and sets the current license on vrcCommon, which later steps read.
 * Failures travel as negative integer codes that Verification turns into user messages.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using elmeTia.Utilities.Configuration;
using elmeTia.Utilities.License;
using elmeTia.Utilities.ProgramRegistration;
using elmeTia.Utilities.ProgramRegistration.Business;
using elmeTia.Utilities.ProgramRegistration.Entity;
using elmeTia.Utilities.Reflection;
using elmeTia.Utilities.Security;
using elmeTia.Utilities.Utilities;
using System.Security.Cryptography;

#endregion

namespace elmeTia.Utilities
{
    #region Class Cl_License

    public class Cl_License : Cl_LicenseBase
    {
        /// <summary>
        /// Starts with no file chosen (empty vrcLicenseFile), so CheckLicense first falls back to
        /// the program id in the configuration file; vrpLicenseTypes lists the license names that
        /// the first line of a license may name.
        /// </summary>
        public Cl_License(I_Common vrpCommon, IEnumerable<I_LicenseDetails> vrpLicenseTypes)
        {
            vrcCommon = vrpCommon;
            vrcLicenseTypes = vrpLicenseTypes;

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

        /// <summary>
        /// Maps the code from CheckLicense to a message: 1 gives LicenseOK at once, each known
        /// negative code picks its own text, and any other value gets the generic wrong-file
        /// message. For example -5 shows the expired-license text followed by the question about
        /// loading a new file.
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

            // Stored before the user is asked, so vrcErrorCode holds the failing code whatever the
            // answer is.
            vrcErrorCode = liError;
                
            //jeśli licencja jest błędna to informujemy użytkownika i zwracamy LicenseRejected
            if (liError != -4 || vrcConnect)
            {
                // A VAT mismatch (-4) skips this prompt and returns WrongVAT unless vrcConnect is
                // set. Every other failure asks whether to load another file, and a yes hands over
                // to SwitchLicenseFile, whose result becomes the verification result.
                if (Cl_Message.Messages.Question(lsError + Environment.NewLine + Cl_Utilities.vrsLoadNewLicenseFileQuestion, E_WhitespaceCharacterType.QuestionMark))
                {
                    //jeśli użytkownik chce wybrać nowy plik to odpytujemy o nowy plik
                    return SwitchLicenseFile(false, false);
                }
                return E_LicenseVerification.LicenseRejected;
            }

            return E_LicenseVerification.WrongVAT;
        }

        /// <summary>
        /// Returns the license file's raw, still encrypted text, read with the Windows-1250 code
        /// page; this is the form kept for registration, while ValidateSelectedLicense works on the
        /// decrypted text.
        /// </summary>
        public string GetEncryptedLicense(string vrlFilePath)
        {
            using (var fs = File.Open(vrlFilePath, FileMode.Open,
                FileAccess.Read))
            {
                using (var sr = new StreamReader(fs, Encoding.GetEncoding(1250)))
                    return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Parses decrypted license text with the license regex, taking the named group linia of
        /// each match as one line whose position picks the check. Returns 1 when all present lines
        /// pass, otherwise the code of the first failing line; null or empty text gives -2. With
        /// fewer than eight matches the later checks are not run and 1 is still returned, and
        /// matches past the eighth are ignored.
        /// </summary>
        private int ValidateSelectedLicense(string vrpLicense)
        {
            if (string.IsNullOrEmpty(vrpLicense))
            {
                return -2;
            }

            string lsPattern = Cl_Utilities.vrsLicenseRegex;
            //tworzymy kolekcję w której będa dane z aktualnego pliku licencjonowania
            MatchCollection lrcMatch = System.Text.RegularExpressions.Regex.Matches(vrpLicense, lsPattern);

            int liMatchNumber = 1;

            //i stosując wyrażenia regularne zbieramy dane i walidujemy je
            foreach (Match lrcMatching in lrcMatch)
            {
                string lsRow = lrcMatching.Groups["linia"].Value;
                switch (liMatchNumber)
                {
                    case 1:
                        // SingleOrDefault gives null when no license type has this name (code -3)
                        // and throws if two share it. The match is set on vrcCommon, which is
                        // where ProccessUserChoosedLicense later reads its ProgramId.
                        I_LicenseDetails lrcLicense = vrcLicenseTypes.SingleOrDefault(l => l.LicenseName == lsRow);
                        if (lrcLicense == null)
                        {
                            return -3;
                        }

                        vrcCommon.SetLicense(lrcLicense);
                        Cl_ProgramProperties.SystemType = lrcLicense.System;
                        break;
                    case 2:
                        // The VAT number of this installation must equal the trimmed license line;
                        // the demo VAT number also turns the Demo flag on.
                        vrcVatNumber = GetVatNumber();

                        if (vrcVatNumber != lsRow.Trim())
                            return -4;

                        if (lsRow.Trim() == Cl_Utilities.vrsDemoVatNumber)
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
                        // An empty expiry line means no expiry. Otherwise the date must parse
                        // exactly as yyyy-MM-dd: a date before today gives -5, an unparsable one
                        // gives -6, and a license dated today still passes.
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
                        // An empty count line leaves vrcNumberOfLicenses at 0; text that is not an
                        // int32 gives -8.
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
                        // The version line must equal vrcCommon.ProgramVersion as an exact string,
                        // so 1.2 against 1.2.0 gives -11.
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

                liMatchNumber++;
            }

            return 1;
        }

        /// <summary>
        /// Decrypts and validates a chosen file. On success it keeps the encrypted text and takes
        /// ProgramId from the license type that ValidateSelectedLicense set on vrcCommon. With no
        /// file path it reads ProgramId from the configuration file instead. vrpShouldReturn is
        /// true only when validation failed, and the return value is then that failure code; in
        /// every other case it is 0.
        /// </summary>
        private int ProccessUserChoosedLicense(string vrpLicenseFile,
                                               ref string vrlChoosenLicense, 
                                               ref string vrpEncryptedLicense, out bool vrpShouldReturn)
        {
            vrpShouldReturn = false;
            //jest plik - decrypt
            if (!string.IsNullOrEmpty(vrpLicenseFile))
            {
                // The second parameter receives the decrypted text, which in CheckLicense is
                // lsLicenseFileContent; the third receives the encrypted text read below, which
                // there is lsChosenLicense.
                vrlChoosenLicense = Cl_DataEncryption.DecryptFile(vrpLicenseFile);
                int liResult = ValidateSelectedLicense(vrlChoosenLicense);
                if (liResult == 1)
                {
                    vrpEncryptedLicense = GetEncryptedLicense(vrpLicenseFile);
                    ProgramId = vrcCommon.CurrentLicense.ProgramId;                    
                }
                else
                {
                    vrpShouldReturn = true;
                    return liResult;
                }
            }
            else
            {
                ProgramId = ReadProgramIdFromConfigurationFile();
            }

            return 0;
        }

        /// <summary>
        /// Returns 1 or a negative code. A CryptographicException from decryption becomes -2; any
        /// other exception leaves the method.
        /// </summary>
        private int CheckLicense()
        {
            try
            {
                string lsLicenseFileContent = string.Empty;
                string lsChosenLicense = string.Empty;
                int liLoadState = ProccessUserChoosedLicense(vrcLicenseFile, ref lsLicenseFileContent, 
                    ref lsChosenLicense, out var lbShouldReturn);

                if(lbShouldReturn)
                    return liLoadState;

                //pobranie licencji
                if (ProgramId == 0)
                {
                    //licencje nie istnieją - wybór pliku licencjonowania
                    string lsLicense = GetLicenseFile(vrcCommon.ProgramName);

                    // ProgramId 0 means neither a chosen file nor the configuration file named a
                    // program, so the user is asked for a file, and choosing none ends with -1.
                    // After a valid file, CreateConfig stores its program id for later runs.
                    if (string.IsNullOrEmpty(lsLicense)) return -1;
                    //decrypt
                    liLoadState = ProccessUserChoosedLicense(lsLicense, ref lsLicenseFileContent, 
                        ref lsChosenLicense, out lbShouldReturn);

                    if (lbShouldReturn)
                        return liLoadState;

                    CreateConfig(vrcCommon);
                }

                // Loads the registration saved for ProgramId; FirstOrDefault gives null when none
                // exists.
                ClM_ProgramRegistration lrcRegistration = new ClM_ProgramRegistration();
                ClE_ProgramRegistration lrcRegistrationData = lrcRegistration
                    .ProgramRegistrationLoad(ProgramId, "")
                    .FirstOrDefault();

                // With no saved registration and no file read in this run there is nothing to
                // validate, so the user is asked for a file in the same way as above.
                if (lrcRegistrationData == null && string.IsNullOrEmpty(lsLicenseFileContent))
                {
                    string lsLicense = GetLicenseFile(vrcCommon.ProgramName);
                    if (string.IsNullOrEmpty(lsLicense)) return -1;

                    //decrypt
                    liLoadState = ProccessUserChoosedLicense(lsLicense, ref lsLicenseFileContent,
                        ref lsChosenLicense, out lbShouldReturn);

                    if (lbShouldReturn)
                        return liLoadState;

                    CreateConfig(vrcCommon);
                }

                Cl_ProgramRegistration lrcProgramRegistration = new Cl_ProgramRegistration();

                //nie wybrano pliku - walidujemy licencję zapisaną w bazie danych
                if (string.IsNullOrEmpty(lsLicenseFileContent))
                {
                    // No file was read in this run, so the license decrypted from the saved
                    // registration is validated and its code returned directly, without writing
                    // anything to the database.
                    string lsFileContent = Cl_DataEncryption.DecryptText(lrcRegistrationData.License);
                    return ValidateSelectedLicense(lsFileContent);
                }

                // A file was read: a registration entity is built from the encrypted text in
                // lsChosenLicense and passed, together with the saved registration, which can be
                // null here, to VerifyProgramAndCommitToDatabase. Reaching the return means
                // success.
                ClE_ProgramRegistration lrcSelectedProgramData =
                    lrcProgramRegistration.Create(vrcCommon, lsChosenLicense);

                lrcProgramRegistration.VerifyProgramAndCommitToDatabase(lrcRegistration, lrcRegistrationData,
                    lrcSelectedProgramData);

                return 1;
            }
            catch (CryptographicException)
            {
                return -2;
            }
        }

        /// <summary>
        /// Writes the current license's program id to the configuration file only when it differs
        /// from the stored one, so that ReadProgramIdFromConfigurationFile returns it on the next
        /// start.
        /// </summary>
        private void CreateConfig(I_Common vrpCommon)
        {
            Cl_Config config = new Cl_Config();

            if (config.ProgramId != vrpCommon.CurrentLicense.ProgramId)
            {
                config.ProgramId = vrpCommon.CurrentLicense.ProgramId;
                config.SaveConfig();
            }
        }

        public string License { get; set; }

        public bool FirstRun { get; set; }

        /// <summary>
        /// Zero means no program is known yet, and CheckLicense then asks for a license file.
        /// </summary>
        public int ProgramId { get; set; }


        /// <summary>
        /// Returns the program id that CreateConfig saved in the configuration file.
        /// </summary>
        public int ReadProgramIdFromConfigurationFile()
        {
            var vrpConfiguration = new Cl_Config();
            return vrpConfiguration.ProgramId;
        }
    }

    #endregion
}
