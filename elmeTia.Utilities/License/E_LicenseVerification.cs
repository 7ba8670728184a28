/*
 * Result of a license check; LicenseOK is 0, so an unassigned value reads as LicenseOK.
 */
namespace elmeTia.Utilities.License
{
    public enum E_LicenseVerification
    {
        LicenseOK = 0,
        LicenseRejected = 1,
        WrongVAT = 2
    }
}
