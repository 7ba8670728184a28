#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using elmeTia.Utilities.License;
using elmeTia.Utilities.Utilities;

#endregion

namespace elmeTia.Utilities
{
    /// <summary>
    /// Wspólna część klas licencji: wybór pliku licencji, jego zmiana oraz NIP firmy z bazy systemu InsERT.
    /// </summary>
    public abstract class Cl_LicenseBase
    {
        protected I_Common vrcCommon;
        protected IEnumerable<I_LicenseDetails> vrcLicenseTypes;
        protected bool vrcSwitchLicense;
        protected string vrcLicenseFile;
        protected string vrcVatNumber;
        protected string vrcPrivliges;
        protected string vrcCompanyName;
        protected int vrcNumberOfLicenses;
        protected string vrcVersion;
        protected int vrcErrorCode;
        /// <summary>
        /// Stored by SwitchLicenseFile for Verification to read.
        /// </summary>
        protected bool vrcConnect;

        public bool Demo { get; protected set; }

        public abstract E_LicenseVerification Verification();

        /// <summary>
        /// Zmiana pliku licencji: użytkownik wybiera nowy plik, który jest ponownie weryfikowany.
        /// </summary>
        /// <param name="vrpConnect">Czy błędny NIP także ma kończyć się pytaniem o nowy plik</param>
        /// <param name="vrpFirstRun">Pierwsze uruchomienie programu (nie zmienia przebiegu weryfikacji)</param>
        public E_LicenseVerification SwitchLicenseFile(bool vrpConnect, bool vrpFirstRun)
        {
            return SwitchLicenseFile(vrpConnect, vrpFirstRun, vrcCommon.ProgramName);
        }

        /// <summary>
        /// Zmiana pliku licencji: użytkownik wybiera nowy plik, który jest ponownie weryfikowany.
        /// </summary>
        /// <param name="vrpConnect">Czy błędny NIP także ma kończyć się pytaniem o nowy plik</param>
        /// <param name="vrpFirstRun">Pierwsze uruchomienie programu (nie zmienia przebiegu weryfikacji)</param>
        /// <param name="vrpProgramName">Nazwa programu pokazywana w oknie wyboru pliku</param>
        public E_LicenseVerification SwitchLicenseFile(bool vrpConnect, bool vrpFirstRun, string vrpProgramName)
        {
            vrcConnect = vrpConnect;
            // Cancelling overwrites the previous path with an empty string before the license is
            // rejected.
            vrcLicenseFile = GetLicenseFile(vrpProgramName);

            //nie wybrano pliku - licencja odrzucona
            if (string.IsNullOrEmpty(vrcLicenseFile))
            {
                return E_LicenseVerification.LicenseRejected;
            }

            // Set before Verification so the override can tell a file switch from a normal check.
            // It is not reset here.
            vrcSwitchLicense = true;
            return Verification();
        }

        /// <summary>
        /// Zwraca NIP firmy zapisany w bazie danych systemu InsERT.
        /// </summary>
        public string GetVatNumber()
        {
            // Disposing Cl_Connection closes only a connection it opened itself; a shared static
            // connection stays open.
            using (Cl_Connection vrlConnection = new Cl_Connection())
            using (var vrlCommand = vrlConnection.GetConnection().CreateCommand())
            {
                // If several addresses have type 1, the first row returned is used.
                vrlCommand.CommandText = "SELECT adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 1";
                object vrlVatNumber = vrlCommand.ExecuteScalar();
                // Null and DBNull both become an empty string, so callers get "" and never null.
                return vrlVatNumber == null || vrlVatNumber == DBNull.Value ? string.Empty : Convert.ToString(vrlVatNumber).Trim();
            }
        }

        /// <summary>
        /// Okno wyboru pliku licencji. Zwraca ścieżkę pliku lub pusty ciąg, gdy użytkownik zrezygnował.
        /// </summary>
        public string GetLicenseFile(string vrpProgramName)
        {
            using (OpenFileDialog vrlDialog = new OpenFileDialog())
            {
                vrlDialog.Title = "Wybierz plik licencji programu " + vrpProgramName;
                // The dialog refuses paths to files that do not exist.
                vrlDialog.CheckFileExists = true;
                return vrlDialog.ShowDialog() == DialogResult.OK ? vrlDialog.FileName : string.Empty;
            }
        }
    }
}
