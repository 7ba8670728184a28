/*
 * Starts the Nexo user synchronization on a new ClM_ElmeTiaUser, so the shared connection must be
 * open when SynchronizeUsers is called.
 */
using elmeTia.Utilities.MultiSystem.Interface;
using elmeTia.Utilities.User.Business;
using elmeTia.Utilities.MultiSystem.Utilities;

namespace elmeTia.Utilities.User.Utilities
{
    public class Cl_NexoSynchronizer : I_UserSynchronizer
    {
        public void SynchronizeUsers()
        {
            new ClM_ElmeTiaUser().SynchronizeUsers(E_SystemType.Nexo);
        }
    }
}
