/*
 * Links one role to one privilege in a program. Removal clears Active instead of deleting the row,
 * and the audit fields record the inserting and updating user.
 */
using System;

namespace elmeTia.Utilities.Privilege.Entity;

public class ClE_RolePrivilege
{
    public int Id { get; set; }
    public int RoleId { get; set; }
    public int PrivilegeId { get; set; }
    public bool Active { get; set; }
    public int UserIdInsert { get; set; }
    public string UserNameInsert { get; set; }
    public DateTime DateInsert { get; set; }
    public int UserIdUpdate { get; set; }
    public string UserNameUpdate { get; set; }
    public DateTime DateUpdate { get; set; }
    public int ProgramId { get; set; }
}
