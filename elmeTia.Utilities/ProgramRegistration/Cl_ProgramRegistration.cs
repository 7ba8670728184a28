/*
 * Builds a registration entity from the current program's data and writes it to the database only
 * when it is new or has changed. Each insert or update is followed by a history entry.
 */
using elmeTia.Utilities.ProgramRegistration.Business;
using elmeTia.Utilities.ProgramRegistration.Entity;

namespace elmeTia.Utilities.ProgramRegistration;

public class Cl_ProgramRegistration
{
	/// <summary>
	/// ProgramScriptsVersion is filled with the program version. An omitted license stays empty.
	/// </summary>
	public ClE_ProgramRegistration Create(I_Common vrpCommon, string vrpLicense = "")
	{
		return new ClE_ProgramRegistration
		{
			ProgramId = vrpCommon.CurrentLicense.ProgramId,
			ProgramName = vrpCommon.ProgramName,
			ProgramVersion = vrpCommon.ProgramVersion,
			ApplicationFrameVersion = GetApplicationFrameVersion(),
			License = vrpLicense,
			ProgramScriptsVersion = vrpCommon.ProgramVersion
		};
	}

	/// <summary>
	/// With no stored registration the new one is inserted. Otherwise the new one is compared with
	/// the stored one and updated only on a difference.
	/// </summary>
	public void VerifyProgramAndCommitToDatabase(ClM_ProgramRegistration vrlProgramRegistrationDBManager, ClE_ProgramRegistration vrpOldProgramRegistration,
		ClE_ProgramRegistration vrpProgramRegistration)
	{
		if (vrpOldProgramRegistration == null)
		{
			vrlProgramRegistrationDBManager.ProgramRegistrationSave(vrpProgramRegistration);
			vrlProgramRegistrationDBManager.AddToHistory(vrpProgramRegistration);
			return;
		}
		// A blank new license keeps the stored one, so the comparison below does not see a change
		// and the stored license is not wiped.
		if (!string.IsNullOrEmpty(vrpOldProgramRegistration.License) && string.IsNullOrEmpty(vrpProgramRegistration.License))
		{
			vrpProgramRegistration.License = vrpOldProgramRegistration.License;
		}
		if (!vrpProgramRegistration.Equals(vrpOldProgramRegistration))
		{
			// The stored Id is reused so the update targets the existing row.
			vrpProgramRegistration.Id = vrpOldProgramRegistration.Id;
			vrlProgramRegistrationDBManager.ProgramRegistrationUpdate(vrpProgramRegistration);
			vrlProgramRegistrationDBManager.AddToHistory(vrpProgramRegistration);
		}
	}

	public bool CanRegister()
	{
		// Registration is possible only when its table exists in the database.
		return new Cl_DatabaseManager().IsTableExists("tb_pre_ProgramRegistration");
	}

	private string GetApplicationFrameVersion()
	{
		// Reads the file version of the assembly holding this code.
		return System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
	}

	public ClM_ProgramRegistration GetDbManager()
	{
		return new ClM_ProgramRegistration();
	}
}
