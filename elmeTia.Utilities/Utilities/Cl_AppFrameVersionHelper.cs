using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using elmeTia.Utilities.MultiSystem.Utilities;

namespace elmeTia.Utilities.Utilities
{
    public class Cl_AppFrameVersionHelper
    {
        private const string cnsAppFrameVersionBase = "pa_AppFrameVersion";
        private StringBuilder vrcAppFrameVersion;
        private E_SystemType vrcSystemType;
        private Cl_VersionParameters vrcParams;
        private readonly Cl_ProgramVersionChecker vrcProgramVersionChecker;

        public Cl_AppFrameVersionHelper(E_SystemType vrpSystemType)
        {
            vrcSystemType = vrpSystemType;
            vrcAppFrameVersion = new StringBuilder();
            // The parameter name is the base name followed by the system name that the factory
            // gives.
            vrcAppFrameVersion.Append(cnsAppFrameVersionBase);

            vrcAppFrameVersion.Append(new Cl_MultiSystemFactory(vrcSystemType).GetSystemName());

            vrcParams = new Cl_VersionParameters(vrcAppFrameVersion.ToString(), -1, String.Empty);
            vrcProgramVersionChecker = new Cl_ProgramVersionChecker();
        }

        /// <summary>
        /// Sprawdza czy wersja AppFrame'a zapisana w bazie danych jest starsza od bieżącej. Jeżeli przekazany parametr {@param vrpIncludeSameVersion}
        /// jest ustawiony na true, taka sama wersja również jest traktowana jako starsza.
        /// </summary>
        /// <param name="vrpIncludeSameVersion">Czy taka sama wersja ma być traktowana jako starsza</param>
        public bool IsOldAppFrameVersionInDatabase(bool vrpIncludeSameVersion = false)
        {
            string lsAppframeVersionInDatabase = vrcParams.GetVersion();
            string lsCurrentAppframeVersion = GetCurrentVersion();
            return vrcProgramVersionChecker.IsLocalOldVersion(lsAppframeVersionInDatabase, lsCurrentAppframeVersion, vrpIncludeSameVersion);
        }

        /// <summary>
        /// Zapisuje aktualną wersję AppFrame'a.
        /// </summary>
        public void SaveLatestVersionInfo()
        {
            vrcParams.SaveVersion(GetCurrentVersion());
        }

        /// <summary>
        /// Reads the product version of the assembly holding this class, not that of the host
        /// executable.
        /// </summary>
        private string GetCurrentVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }
    }
}
