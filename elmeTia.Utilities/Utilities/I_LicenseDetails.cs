/*
 * Read-only license data: program id, system type, license name and script names;
 * I_Common.CurrentLicense returns this contract.
 */
using elmeTia.Utilities.MultiSystem.Utilities;
using System.Collections.Generic;

namespace elmeTia.Utilities.Utilities
{
    public interface I_LicenseDetails
    {
        int ProgramId { get; }

        E_SystemType System { get; }

        string LicenseName { get; }

        IEnumerable<string> Scripts { get; }
    }
}
