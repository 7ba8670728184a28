/*
 * Holds the Polish messages shown when license verification fails. They are public static string
 * fields that are neither const nor readonly, so an assignment anywhere changes the text for every
 * reader. Only the wrong-version message depends on input, and a method builds it.
 */
namespace elmeTia.Utilities.Utilities
{
    /// <summary>
    /// Komunikaty błędów weryfikacji licencji.
    /// </summary>
    public static class Cl_ErrorMessages
    {
        public static string vrsNoLicenseFile = "Nie wybrano pliku licencji.";
        public static string vrsCannotReadLicense = "Nie można odczytać licencji: plik jest pusty lub nie jest plikiem licencji.";
        public static string vrsWrongProgram = "Licencja dotyczy innego programu.";
        public static string vrsWrongVatNumber = "NIP w licencji nie zgadza się z NIP-em firmy w bazie danych.";
        public static string vrsLicenseExpired = "Licencja wygasła.";
        public static string vrsWrongeLicenseDate = "Błędna data ważności licencji.";
        public static string vrsWrongLicenseNumber = "Nieprawidłowa liczba licencji.";
        public static string vrsSameLicenseFile = "Nie można zastąpić licencji tym samym plikiem licencji.";
        public static string vrsCannotCheckVersion = "Nie udało się sprawdzić wersji programu.";
        public static string vrsLicenseSaveFailed = "Zapis licencji nie powiódł się.";
        public static string vrsWrongLicenseFile = "Nieprawidłowy plik licencji.";

        /// <summary>
        /// For program name X this returns "Licencja dotyczy innej wersji programu X."; a null name
        /// leaves nothing between "programu" and the final dot.
        /// </summary>
        public static string GetWrongVersionError(string vrpProgramName)
        {
            return "Licencja dotyczy innej wersji programu " + vrpProgramName + ".";
        }
    }
}
