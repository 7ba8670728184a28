/*
 * Holds the license and session objects that callers hand over through the I_Common interface, and
 * leaves program name and version to derived classes. The setters are explicit interface
 * implementations, so they can only be called through an I_Common reference. LicenseDetails and
 * CurrentLicense both return the same stored object.
 */
using elmeTia.Utilities.Session.Interface;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities
{
    public abstract class Cl_CommonBase : I_Common, I_ProgramName
    {
        I_LicenseDetails vrcLicenseDetails;

        I_Session vrcSession;

        public abstract string ProgramVersion { get; }

        public I_LicenseDetails LicenseDetails => vrcLicenseDetails;

        public I_LicenseDetails CurrentLicense => vrcLicenseDetails;

        public I_Session Session => vrcSession;

        void I_Common.SetLicense(I_LicenseDetails vrpLicense)
        {
            vrcLicenseDetails = vrpLicense;
        }

        void I_Common.SetSession(I_Session vrpSession)
        {
            vrcSession = vrpSession;
        }

        #region I_ProgramName

        public abstract string ProgramName { get; }

        #endregion
    }
}
