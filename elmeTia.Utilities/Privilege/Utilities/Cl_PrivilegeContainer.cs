/*
 * Carries one declared privilege: its database Id, its symbol, display name and description, and
 * its group, all settable after construction.
 */
using elmeTia.Utilities.EntityInterfaces;

namespace elmeTia.Utilities.Privilege.Utilities
{
    public class Cl_PrivilegeContainer : I_Id
    {
        public Cl_PrivilegeContainer(int vrpId, Cl_PrivilegeGroupContainer vrpGroup, string vrpSymbol, string vrpName, string vrpDescription)
        {
            Id = vrpId;
            Symbol = vrpSymbol;
            Name = vrpName;
            Group = vrpGroup;
            Description = vrpDescription;
        }

        /// <summary>
        /// Compared against the privilege ids in loaded rows; InitPrivilege creates containers with
        /// 0 here.
        /// </summary>
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Name { get; set; }
        public Cl_PrivilegeGroupContainer Group { get; set; }
        public string Description { get; set; }
    }
}
