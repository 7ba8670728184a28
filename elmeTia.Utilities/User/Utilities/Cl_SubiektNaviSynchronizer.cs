/*
 * Starts user synchronization for the system type given at construction through ClM_ElmeTiaUser.
 * Only Subiekt, Navireo and Nexo are accepted there; the constructor does not check the type, so
 * any other value throws InvalidOperationException only when SynchronizeUsers runs.
 */
using elmeTia.Utilities.MultiSystem.Interface;
using elmeTia.Utilities.User.Business;
using elmeTia.Utilities.MultiSystem.Utilities;

namespace elmeTia.Utilities.User.Utilities
{
    public class Cl_SubiektNaviSynchronizer : I_UserSynchronizer
    {
        private readonly E_SystemType vrcSystemType;
        public Cl_SubiektNaviSynchronizer(E_SystemType vrpSystemType)
        {
            this.vrcSystemType = vrpSystemType;
        }
        public void SynchronizeUsers()
        {
            new ClM_ElmeTiaUser().SynchronizeUsers(this.vrcSystemType);
        }
    }
}
