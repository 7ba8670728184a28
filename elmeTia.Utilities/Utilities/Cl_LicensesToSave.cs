/*
 * Holds licenses waiting to be saved: each ClE_LicenseToSave fixes program id, name and license
 * text when constructed, and Cl_LicensesToSave keeps one static list shared by the whole process.
 */
using System.Collections.Generic;

namespace elmeTia.Utilities.Utilities {
    public class ClE_LicenseToSave {
        public ClE_LicenseToSave(int vrpProgramId, string vrpProgramName, string vrpLicense) {
            ProgramId = vrpProgramId;
            ProgramName = vrpProgramName;
            License = vrpLicense;
        }

        public int ProgramId {
            get;
            private set;
        }
        public string ProgramName {
            get;
            private set;
        }
        public string License {
            get;
            private set;
        }
    }
    public class Cl_LicensesToSave {
        public static List<ClE_LicenseToSave> vrcLicenses;

        public static List<ClE_LicenseToSave> Licenses {
            get {
                // Created on first read, and created again if the public field was set to null, so
                // Licenses never returns null.
                if (vrcLicenses == null) {
                    vrcLicenses = new List<ClE_LicenseToSave>();
                }
                return vrcLicenses;
            }
        }
    }
}
