/*
 * Stores a subsystem's license as one global parameter named after its license type, kept under
 * that license type's program id with user id -1 and an empty user name; Init registers it with an
 * empty default value and a description containing the program name.
 */
#region Using directives

using elmeTia.Utilities.Parameter;
using elmeTia.Utilities.Parameter.Utilities;
using elmeTia.Utilities.Utilities;
using System;

#endregion

namespace elmeTia.Utilities
{
    /// <summary>
    /// Klasa przechowująca licencję dla systemu pod postacią parametru. Przechowywana jest ona
    /// w parametrze podsystemu.
    /// </summary>
    internal class Cl_ProgramLicenseParameters : Cl_ParameterBase
    {
        private readonly I_Common vrcCommon;
        private readonly I_LicenseDetails vrcLicenseType;

        public Cl_ProgramLicenseParameters(I_Common vrpCommon, I_LicenseDetails vrpLicenseType) : base(vrpLicenseType.ProgramId, -1, String.Empty)
        {
            vrcCommon = vrpCommon;
            vrcLicenseType = vrpLicenseType;
        }

        protected override void Init()
        {
            InitParam(vrcLicenseType.LicenseName, String.Format("Licencja programu {0}.", vrcCommon.ProgramName), 
                E_DefaultValueType.Global, "", false);
        }
    }
}
