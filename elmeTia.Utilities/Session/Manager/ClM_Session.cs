/*
 * Manages application sessions by running stored procedures through Dapper on a caller-supplied
 * connection. SaveSession registers the current user, Windows account and workstation for a
 * program and returns the Guid produced by the procedure. That Guid then keys UpdateTimestamp,
 * DeleteSessions and the first GetSession overload. The second overload looks sessions up by user,
 * machine name and program. GetActiveSessionsCount and DeleteOldSessionsAndBlockades take a
 * program id, and the latter also an age in minutes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Session.Manager
{
    public class ClM_Session
    {
        /// <summary>
        /// Dapper opens this connection for a call if it is closed and closes it again, while
        /// leaving an already open connection open.
        /// </summary>
        private readonly SqlConnection vrcConnection;

        public ClM_Session(SqlConnection vrpConnection)
        {
            vrcConnection = vrpConnection;
        }


        public void UpdateTimestamp(Guid vrpGuid)
        {
            // Dapper turns each anonymous-object property into a parameter of the same name, so
            // the names must match the procedure's parameters.
            vrcConnection.Execute ("sp_sys_SessionTimestampUpdate", new { Se_Guid = vrpGuid }, commandType: CommandType.StoredProcedure);
        }

        public void DeleteOldSessionsAndBlockades(int vrpProgramId, int vrpMinutesOld)
        {
            vrcConnection.Execute("sp_sys_OldSessionsAndBlockadesDelete", new { Se_MinutesOld = vrpMinutesOld, Se_Prid = vrpProgramId }, commandType: CommandType.StoredProcedure);
        }

        public void DeleteSessions(Guid vrpGuid)
        {
            vrcConnection.Execute("sp_sys_SessionsDelete", new { Se_Guid = vrpGuid }, commandType: CommandType.StoredProcedure);
        }

        public ClE_Session GetSession(Guid vrpGuid, int vrpUserId, int vrpProgramId)
        {
            // Result columns map to ClE_Session properties by name. Rows after the first are
            // ignored, and no row gives null.
            return vrcConnection.QueryFirstOrDefault<ClE_Session>("sp_sys_SessionByGuidGet", new { Se_Guid = vrpGuid, Se_Us_Id = vrpUserId, Se_Prid = vrpProgramId }, commandType: CommandType.StoredProcedure);
        }

        public ClE_Session GetSession(int vrpUserId, string vrpComputer, int vrpProgramId)
        {
            return vrcConnection.QueryFirstOrDefault<ClE_Session>("sp_sys_SessionByMachineNameGet", new { Se_Machinename = vrpComputer, Se_Us_Id = vrpUserId, Se_Prid = vrpProgramId }, commandType: CommandType.StoredProcedure);
        }

        public int GetActiveSessionsCount (int vrpProgramId)
        {
            // The first column of the first row is converted to int, and a null result gives 0.
            return vrcConnection.ExecuteScalar<int>("sp_sys_ActiveSessionsCountGet", new { Se_Prid = vrpProgramId }, commandType: CommandType.StoredProcedure);
        }

        public Guid SaveSession (int vrpUserId, string vrpUserName, int vrpProgramId)
        {
            // The scalar is converted to text and parsed, so the procedure must return a Guid or
            // Guid-formatted text. A null or any other value makes Guid.Parse throw.
            return Guid.Parse(Convert.ToString(vrcConnection.ExecuteScalar("sp_sys_SessionSave", new
            {
                Se_Us_Id = vrpUserId,
                Se_Usname = vrpUserName,
                Se_Winusername = Environment.UserName,
                Se_Machinename = Cl_WorkstationGetter.GetWorkstationName(),
                Se_Prid = vrpProgramId
            }, commandType: CommandType.StoredProcedure)));
        }
    }
}
