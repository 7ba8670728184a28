/*
 * Exposes a read-only program name; I_Common extends this contract.
 */
namespace elmeTia.Utilities
{
    public interface I_ProgramName

    {
        string ProgramName { get; }
    }
}
