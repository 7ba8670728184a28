/*
 * Privilege record with its key, group, symbol, display text, owning program and an active flag.
 */
namespace elmeTia.Utilities.Privilege.Entity;

public class ClE_Privilege
{
    public int Id { get; set; }
    public int GroupId { get; set; }
    public string Symbol { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int ProgramId { get; set; }
    public bool Active { get; set; }
}
