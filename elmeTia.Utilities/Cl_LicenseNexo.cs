/*
 * A license class that passes all of its constructor arguments to Cl_LicenseNavireo and adds no
 * members of its own.
 */
using System.Windows.Forms;
using elmeTia.Utilities.ProgramRegistration.Entity;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities
{
    public class Cl_LicenseNexo : Cl_LicenseNavireo
    {
        public Cl_LicenseNexo(I_Common vrpCommon, I_LicenseDetails vrcLicenseType) : base(vrpCommon, vrcLicenseType)
        {
        }

        public Cl_LicenseNexo(I_Common vrpCommon, I_LicenseDetails vrcLicenseType, ClE_ProgramRegistration vrpRegistrationData) : base(vrpCommon, vrcLicenseType, vrpRegistrationData)
        {
        }
    }
}
