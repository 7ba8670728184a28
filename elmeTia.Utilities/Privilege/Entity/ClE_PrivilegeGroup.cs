/*
 * Privilege group record; ProgramId ties it to one program.
 */
namespace elmeTia.Utilities.Privilege.Entity;

public class ClE_PrivilegeGroup
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int ProgramId { get; set; }
}
