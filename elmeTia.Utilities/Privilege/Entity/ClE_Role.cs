/*
 * Role record used through I_Id. It holds a symbol and display text, is scoped by ProgramId, and
 * has an Active flag that is cleared to remove it. Insert and update audit fields record the user
 * and the time.
 */
using System;
using elmeTia.Utilities.EntityInterfaces;

namespace elmeTia.Utilities.Privilege.Entity;

public class ClE_Role : I_Id
{
    public int Id { get; set; }
    public string Symbol { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int ProgramId { get; set; }
    public bool Active { get; set; }
    public int UserIdInsert { get; set; }
    public string UserNameInsert { get; set; }
    public DateTime DateInsert { get; set; }
    public int UserIdUpdate { get; set; }
    public string UserNameUpdate { get; set; }
    public DateTime DateUpdate { get; set; }
}
