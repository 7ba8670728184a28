#region Using directives

using System.Reflection;
using System.Resources;
using System.Text;

#endregion

namespace elmeTia.Utilities
{
    /// <summary>
    /// Pobieranie opisu z plików zasobów
    /// </summary>
    class Cl_ResourceProvider
    {
        /// <summary>
        /// Looks the code up in the executing assembly's resources and falls back to the code
        /// itself when the entry is missing or empty.
        /// </summary>
        private static string GetMessageDescription(string vrpCode, string vrpResourceFile) {
            string lsResult = vrpCode;
            ResourceManager lrcManager = new ResourceManager(vrpResourceFile, Assembly.GetExecutingAssembly());
            //jeżeli udało się pobrać plik z zasobami oraz istnieje w nim wartośc po przekazanym kodzie
            //to zwracamy wartośc w opisie
            if (lrcManager != null) {
                string lsMessage = lrcManager.GetString(vrpCode);
                if (!string.IsNullOrEmpty(lsMessage)) {
                    lsResult = lsMessage;
                }
            }
            return lsResult;
        }
    }
}
