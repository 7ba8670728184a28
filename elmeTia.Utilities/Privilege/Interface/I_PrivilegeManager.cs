/*
 * Privilege source: one method reloads privileges, another returns them as containers, and
 * IsAdvanced answers a yes-or-no query.
 */
using elmeTia.Utilities.Privilege.Utilities;
using System.Collections.Generic;

namespace elmeTia.Utilities.Privilege.Interface
{
    public interface I_PrivilegeManager
    {
        void ReloadPrivileges();

        IEnumerable<Cl_PrivilegeContainer> GetPrivileges();

        bool IsAdvanced();
    }
}
