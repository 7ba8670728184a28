namespace elmeTia.Utilities.Utilities
{
    /// <summary>
    /// Stałe weryfikacji licencji.
    /// </summary>
    public static class Cl_Utilities
    {
        public static string vrsLoadNewLicenseFileQuestion = "Czy chcesz wczytać nowy plik licencji";

        /// <summary>
        /// Jedno dopasowanie na każdą linię odszyfrowanej licencji (grupa "linia").
        /// </summary>
        public static string vrsLicenseRegex = @"(?m)^(?<linia>[^\r\n]*)\r?$";

        public static string vrsDemoVatNumber = "111-111-11-11";
    }
}
