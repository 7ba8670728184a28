/*
 * A script command sequence, produced by a method, paired with a read-only list of E_SystemType
 * values.
 */
using elmeTia.Utilities.MultiSystem.Utilities;
using System.Collections.Generic;

namespace elmeTia.Utilities.Scripts
{
    public interface I_ScriptList
    {
        IEnumerable<string> CommandList();

        IEnumerable<E_SystemType> SystemTypes { get; }
    }
}
