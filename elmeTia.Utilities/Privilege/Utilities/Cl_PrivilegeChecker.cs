/*
 * Keeps the program's active user-privilege, role-privilege and user-role rows, and decides
 * whether a user holds a privilege either by a direct grant or through one of the user's roles.
 * Reload must run before HasPrivilege or HasRoles, because the three sequences stay null until
 * then.
 */
using System.Collections.Generic;
using System.Linq;
using elmeTia.Utilities.Privilege.Business;
using elmeTia.Utilities.Privilege.Entity;

namespace elmeTia.Utilities.Privilege.Utilities
{
    class Cl_PrivilegeChecker
    {
        private IEnumerable<ClE_UserPrivilege> vrcLoadedUserPrivileges;
        private IEnumerable<ClE_RolePrivilege> vrcLoadedRolePrivileges;
        private IEnumerable<ClE_UserRole> vrcLoadedUserRoles;
        private readonly int vrcProgramId;

        public Cl_PrivilegeChecker(int vrpProgramId)
        {
            vrcProgramId = vrpProgramId;
        }

        public void Reload()
        {
            // Where is deferred, so the Active filter runs again each time the returned sequences
            // are enumerated.
            vrcLoadedUserPrivileges = new ClM_UserPrivilege().UserPrivilegeLoad(vrcProgramId).Where(p => p.Active == true);
            vrcLoadedRolePrivileges = new ClM_RolePrivilege().RolePrivilegeLoad(vrcProgramId).Where(r => r.Active == true);
            vrcLoadedUserRoles = new ClM_UserRole().UserRoleLoad(vrcProgramId).Where(ur => ur.Active == true);
        }

        private bool CheckPrivilege(Cl_PrivilegeContainer vrpPrivilege, int vrpUserId)
        {
            return vrcLoadedUserPrivileges.Any(p => p.UserId == vrpUserId && p.PrivilegeId == vrpPrivilege.Id);
        }

        private bool CheckRole(Cl_PrivilegeContainer vrpPrivilege, int vrpUserId)
        {
            // Example: for privilege Id 5, a role-privilege row (role 2, privilege 5) and a
            // user-role row (user 7, role 2) make user 7 pass. User 8, with no role-2 row, does
            // not.
            foreach (ClE_RolePrivilege vrlLoadedRolePrivilege in vrcLoadedRolePrivileges.Where(rp => rp.PrivilegeId == vrpPrivilege.Id))
            foreach (ClE_UserRole vrlUserRole in vrcLoadedUserRoles.Where(ur => ur.RoleId == vrlLoadedRolePrivilege.RoleId))
            {
                if (vrlUserRole.UserId == vrpUserId)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasPrivilege(Cl_PrivilegeContainer vrpPrivilege, int vrpUserId)
        {
            // The direct grant is tested first, and the role walk runs only when that test fails.
            return CheckPrivilege(vrpPrivilege, vrpUserId) || CheckRole(vrpPrivilege, vrpUserId);
        }

        public bool HasRoles()
        {
            return vrcLoadedUserRoles.Any();
        }

        public bool IsLoaded
        {
            get { return vrcLoadedUserPrivileges != null; }
        }
    }
}
