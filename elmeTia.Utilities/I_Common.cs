/*
 * Application-wide context: it adds a version to the inherited program name, and exposes the
 * license and session as read-only properties that are replaced only through their paired Set
 * methods.
 */
using elmeTia.Utilities.Session.Interface;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities
{
    public interface I_Common : I_ProgramName
    {
        string ProgramVersion { get; }

        I_LicenseDetails CurrentLicense { get; }

        void SetLicense(I_LicenseDetails vrpLicense);

        I_Session Session { get; }

        void SetSession(I_Session vrpSession);
    }
}
