/*
 * Runs the database scripts for the configured system type. It selects the one script list that
 * claims that type and executes the list's commands in order. Each command uses its own new
 * connection.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using elmeTia.Utilities.MultiSystem.Utilities;
using System.Linq;
using System;
using System.Data;

namespace elmeTia.Utilities.Scripts;

public class Cl_AppFrameScriptLauncher
{
	private readonly E_SystemType vrcSystemType;

	private readonly string vrcConnectionString;

	public Cl_AppFrameScriptLauncher(E_SystemType vrpSystemType, string vrpConnectionString)
	{
		vrcSystemType = vrpSystemType;
		vrcConnectionString = vrpConnectionString;
	}

	public void ExecuteAppFrameScripts()
	{
		// SingleOrDefault throws if two lists claim the same system type. No match leads to the
		// ArgumentException below.
		I_ScriptList scriptList = GetScriptLists().SingleOrDefault(x => x.SystemTypes.Contains(vrcSystemType));
		if (scriptList == null)
		{
			throw new ArgumentException("Nie można załadować skryptów dla podanego systemu.");
		}
		// Commands run in sequence. A failing command stops the rest, and the ones already
		// executed stay applied.
		foreach (string item in scriptList.CommandList())
		{
			ExecuteCommand(item);
		}
	}

	private void ExecuteCommand(string vrpCommandText)
	{
		using SqlConnection sqlConnection = new SqlConnection(vrcConnectionString);
		sqlConnection.Open();
		SqlCommand sqlCommand = sqlConnection.CreateCommand();
		// Allows each script up to 900 seconds.
		sqlCommand.CommandTimeout = 900;
		sqlCommand.CommandType = CommandType.Text;
		sqlCommand.CommandText = vrpCommandText;
		sqlCommand.ExecuteNonQuery();
	}

	/// <summary>
	/// Lists every known script list. A new system needs its list yielded here.
	/// </summary>
	private IEnumerable<I_ScriptList> GetScriptLists()
	{
		yield return new Cl_InsERTScriptList();
		yield return new Cl_NexoScriptList();
	}
}
