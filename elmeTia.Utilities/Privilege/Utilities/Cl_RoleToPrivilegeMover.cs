/*
 * Replaces one program's role-based grants with direct user privileges. Active user privileges,
 * role links, user-role links and roles are loaded into arrays. In one transaction every user gets
 * each privilege of each role they hold that they lack directly, and then every loaded user role,
 * role link and role is deactivated. Because the grants are written before anything is
 * deactivated, a failure rolls back both together.
 */
using System.Linq;
using System.Transactions;
using elmeTia.Utilities.Privilege.Business;
using elmeTia.Utilities.Privilege.Entity;

namespace elmeTia.Utilities.Privilege.Utilities;

public class Cl_RoleToPrivilegeMover
{
    private readonly int vrcProgramId;
    private readonly ClM_UserPrivilege vrcUserPrivilegeManager = new();
    private readonly ClM_Role vrcRoleManager = new();
    private readonly ClM_RolePrivilege vrcRolePrivilegeManager = new();
    private readonly ClM_UserRole vrcUserRoleManager = new();

    public Cl_RoleToPrivilegeMover(int vrpProgramId) => vrcProgramId = vrpProgramId;

    public void MoveRolesToPrivileges()
    {
        var vrlLoadedUserPrivileges =
            vrcUserPrivilegeManager.UserPrivilegeLoad(vrcProgramId).Where(p => p.Active).ToArray();
        var vrlLoadedRolePrivileges = vrcRolePrivilegeManager.RolePrivilegeLoad(vrcProgramId).Where(r => r.Active)
            .ToArray();
        var vrlLoadedUserRoles = vrcUserRoleManager.UserRoleLoad(vrcProgramId).Where(ur => ur.Active).ToArray();
        var vrlLoadedRoles = vrcRoleManager.RoleLoad(vrcProgramId).Where(r => r.Active).ToArray();
        using (TransactionScope vrlScope = new())
        {
            RewriteRoles(vrlLoadedUserPrivileges, vrlLoadedRolePrivileges, vrlLoadedUserRoles);
            RemoveUserRoles(vrlLoadedUserRoles);
            RemoveRolePrivilege(vrlLoadedRolePrivileges);
            RemoveRoles(vrlLoadedRoles);
            vrlScope.Complete();
        }
    }

    private void RemoveRoles(ClE_Role[] vrpLoadedRoles)
    {
        foreach (var vrlRole in vrpLoadedRoles)
        {
            vrlRole.Active = false;
            vrcRoleManager.RoleUpdate(vrlRole);
        }
    }

    private void RemoveRolePrivilege(ClE_RolePrivilege[] vrpLoadedRolePrivileges)
    {
        foreach (var vrlRolePrivilege in vrpLoadedRolePrivileges)
        {
            vrlRolePrivilege.Active = false;
            vrcRolePrivilegeManager.RolePrivilegeUpdate(vrlRolePrivilege);
        }
    }

    private void RemoveUserRoles(ClE_UserRole[] vrpLoadedUserRoles)
    {
        foreach (var vrlUserRole in vrpLoadedUserRoles)
        {
            vrlUserRole.Active = false;
            vrcUserRoleManager.UserRoleUpdate(vrlUserRole);
        }
    }

    /// <summary>
    /// Suppose user 5 holds role 2, which grants privileges 10 and 11, and user 5 already has 10:
    /// only a grant for 11 is written. Each new grant is appended to the local array, so two roles
    /// granting the same privilege produce one row. The new grants go to UserPrivilegeUpdate with
    /// Id 0.
    /// </summary>
    private void RewriteRoles(ClE_UserPrivilege[] vrpLoadedUserPrivileges,
        ClE_RolePrivilege[] vrpLoadedRolePrivileges,
        ClE_UserRole[] vrpLoadedUserRoles)
    {
        foreach (var vrlUserRole in vrpLoadedUserRoles)
        foreach (var vrlRolePrivilege in vrpLoadedRolePrivileges.Where(r => r.RoleId == vrlUserRole.RoleId))
            if (!vrpLoadedUserPrivileges.Any(up =>
                    up.PrivilegeId == vrlRolePrivilege.PrivilegeId && up.UserId == vrlUserRole.UserId))
            {
                var vrlNewPrivilege = new ClE_UserPrivilege
                {
                    UserId = vrlUserRole.UserId,
                    PrivilegeId = vrlRolePrivilege.PrivilegeId,
                    Active = true,
                    ProgramId = vrcProgramId
                };
                vrcUserPrivilegeManager.UserPrivilegeUpdate(vrlNewPrivilege);
                vrpLoadedUserPrivileges = vrpLoadedUserPrivileges.Append(vrlNewPrivilege).ToArray();
            }
    }
}
