/*
 * Reconciles one program's stored privileges and groups with the privileges declared in code as
 * Cl_PrivilegeContainer items. SyncPrivileges loads the stored rows and splits off those whose
 * symbol is no longer declared. Then, in one transaction, it deactivates those rows, refreshes the
 * remaining active rows, activates or creates the missing ones, and deletes groups that no active
 * privilege uses. Afterwards it writes the stored ids back into the containers. The fields carry
 * the working sets between the private steps, so those steps depend on this order. For example,
 * with stored A, B and inactive C and declared A, C, D: B is deactivated, A is refreshed, C is
 * reactivated and D is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using elmeTia.Utilities.Privilege.Business;
using elmeTia.Utilities.Privilege.Entity;

namespace elmeTia.Utilities.Privilege.Utilities;

internal class Cl_PrivilegeSync
{
    private IEnumerable<ClE_Privilege> vrcLoadedPrivileges;
    private IEnumerable<ClE_PrivilegeGroup> vrcLoadedGroups;
    private IEnumerable<Cl_PrivilegeContainer> vrcInitedPrivileges;
    private readonly int vrcProgramId;
    private readonly ClM_PrivilegeGroup vrcGroupManager = new();
    private readonly ClM_Privilege vrcPrivilegeManager = new();

    public Cl_PrivilegeSync(int vrpProgramId) => vrcProgramId = vrpProgramId;

    /// <summary>
    /// Must run after privileges have their final GroupId, or a group just assigned would look
    /// unused and be deleted. Deleted groups are then dropped from the working set.
    /// </summary>
    private void RemoveOldGroups()
    {
        List<ClE_PrivilegeGroup> vrlRemovedGroups = new();
        foreach (var vrlLoadedGroup in vrcLoadedGroups.Where(
                     vrlLoadedGroup => !vrcLoadedPrivileges.Any(p => p.Active && p.GroupId == vrlLoadedGroup.Id))
                )
        {
            vrcGroupManager.PrivilegeGroupDelete(vrlLoadedGroup);
            vrlRemovedGroups.Add(vrlLoadedGroup);
        }

        vrcLoadedGroups = vrcLoadedGroups.Except(vrlRemovedGroups);
    }

    /// <summary>
    /// Groups are matched by name; two loaded groups with the same name make SingleOrDefault throw.
    /// A group saved here is added to the working set, so later privileges of the same group reuse
    /// it instead of saving a duplicate.
    /// </summary>
    private void UpdatePrivilegeGroup(ClE_Privilege vrpLoadedPrivilege, Cl_PrivilegeContainer vrpPrivilege)
    {
        var vrlLoaded = vrcLoadedGroups.SingleOrDefault(g => g.Name == vrpPrivilege.Group.Name);
        if (vrlLoaded != null)
        {
            vrpLoadedPrivilege.GroupId = vrlLoaded.Id;
            vrlLoaded.ProgramId = vrcProgramId;
        }
        else
        {
            ClE_PrivilegeGroup vrlGroup = new()
            {
                Name = vrpPrivilege.Group.Name,
                Description = vrpPrivilege.Group.Description,
                ProgramId = vrcProgramId
            };
            vrcGroupManager.PrivilegeGroupSave(vrlGroup);
            vrpLoadedPrivilege.GroupId = vrlGroup.Id;
            vrcLoadedGroups = vrcLoadedGroups.Union(new[] { vrlGroup });
        }
    }

    /// <summary>
    /// Handles declared symbols with no active stored row. An inactive row with that symbol is
    /// reactivated; otherwise a new row is built. A new row still has Id 0 when it is copied to the
    /// container, so SyncPrivileges copies the ids again at the end.
    /// </summary>
    private void AddNewPrivileges()
    {
        foreach (var vrlPrivilege in vrcInitedPrivileges.Where(p =>
                     !vrcLoadedPrivileges.Where(i => i.Active).Select(i => i.Symbol).Contains(p.Symbol)))
        {
            var vrlLoaded = vrcLoadedPrivileges.SingleOrDefault(p => p.Symbol == vrlPrivilege.Symbol);
            if (vrlLoaded is null)
            {
                vrlLoaded = new ClE_Privilege
                {
                    Active = true,
                    ProgramId = vrcProgramId,
                    Description = vrlPrivilege.Description,
                    Name = vrlPrivilege.Name,
                    Symbol = vrlPrivilege.Symbol
                };
                vrcLoadedPrivileges = vrcLoadedPrivileges.Union(new[] { vrlLoaded });
            }
            else
                vrlLoaded.Active = true;

            UpdatePrivilegeGroup(vrlLoaded, vrlPrivilege);
            vrlPrivilege.Id = vrlLoaded.Id;
            vrcPrivilegeManager.PrivilegeUpdate(vrlLoaded);
        }
    }

    /// <summary>
    /// Only deactivates the rows, which stay stored; rows already inactive are not written again.
    /// </summary>
    private void RemoveOldPrivileges(IEnumerable<ClE_Privilege> vrpRemovedPrivileges)
    {
        foreach (var vrlRemovedPrivilege in vrpRemovedPrivileges.Where(p => p.Active))
        {
            vrlRemovedPrivilege.Active = false;
            vrcPrivilegeManager.PrivilegeUpdate(vrlRemovedPrivilege);
        }
    }

    /// <summary>
    /// Every active row left here has a declared symbol, because the removed rows were excluded. A
    /// symbol declared twice makes Single throw.
    /// </summary>
    private void UpdateExistingPrivileges()
    {
        foreach (var vrlLoadedPrivilege in vrcLoadedPrivileges.Where(p => p.Active))
        {
            var vrlInitedPrivilege = vrcInitedPrivileges.Single(p => p.Symbol == vrlLoadedPrivilege.Symbol);
            vrlLoadedPrivilege.Name = vrlInitedPrivilege.Name;
            vrlLoadedPrivilege.Description = vrlInitedPrivilege.Description;
            vrlInitedPrivilege.Id = vrlLoadedPrivilege.Id;
            UpdatePrivilegeGroup(vrlLoadedPrivilege, vrlInitedPrivilege);
            vrcPrivilegeManager.PrivilegeUpdate(vrlLoadedPrivilege);
        }
    }

    public void SyncPrivileges(IEnumerable<Cl_PrivilegeContainer> vrpInitiatedPrivileges)
    {
        vrcInitedPrivileges = vrpInitiatedPrivileges;
        vrcLoadedPrivileges = vrcPrivilegeManager.PrivilegeLoad(0, vrcProgramId);
        vrcLoadedGroups = vrcGroupManager.PrivilegeGroupLoad(vrcProgramId);
        // Materialized so RemoveOldPrivileges gets exactly the rows excluded from the working set
        // on the next line.
        var vrlRemoved = vrcLoadedPrivileges.Where(p =>
            !vrcInitedPrivileges.Select(i => i.Symbol).Contains(p.Symbol)).ToArray();
        vrcLoadedPrivileges = vrcLoadedPrivileges.Except(vrlRemoved);
        // If any step throws, Complete is skipped and the whole scope rolls back.
        using (TransactionScope vrlScope = new())
        {
            RemoveOldPrivileges(vrlRemoved);
            UpdateExistingPrivileges();
            AddNewPrivileges();
            RemoveOldGroups();
            vrlScope.Complete();
        }

        // Throws if a declared symbol matches no stored row or several.
        foreach (var vrlInitiated in vrpInitiatedPrivileges)
        {
            var vrlLoaded = vrcLoadedPrivileges.Single(p => p.Symbol == vrlInitiated.Symbol);
            vrlInitiated.Id = vrlLoaded.Id;
        }
    }
}
