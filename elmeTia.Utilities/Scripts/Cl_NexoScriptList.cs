/*
 * Supplies only the first three shared scripts (application frame, utilities, controls) for Nexo,
 * the single system type it claims.
 */
using System.Collections.Generic;
using elmeTia.Utilities.MultiSystem.Utilities;

namespace elmeTia.Utilities.Scripts;

public class Cl_NexoScriptList : I_ScriptList
{
	public IEnumerable<string> CommandList()
	{
		yield return InsERTScripts.elmeTia_ApplicationFrame;
		yield return InsERTScripts.elmeTia_Utilities;
		yield return InsERTScripts.elmeTia_Controls;
	}

	public IEnumerable<E_SystemType> SystemTypes
	{
		get
		{
			yield return E_SystemType.Nexo;
		}
	}
}
