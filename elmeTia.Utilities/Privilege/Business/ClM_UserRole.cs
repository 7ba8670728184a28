/*
 * Loads and saves user-role rows through stored procedures, mapping each row to a ClE_UserRole.
 * Both public methods use the shared static Cl_Connection.Connection, which has to be open, and
 * delegate to private overloads that take the connection as an argument. The loader filters by
 * program id and builds the whole list before returning. The saver lets Cl_ManagerUtils build the
 * command from the entity, its Id selector and both procedure names, runs it, then gives the id
 * parameter back to Cl_ManagerUtils.
 */
using elmeTia.Utilities.Privilege.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace elmeTia.Utilities.Privilege.Business
{
    /// <summary>
    /// Manager ról użytkowników (procedury sp_pri_UserRoleLoad/Save/Update).
    /// </summary>
    public class ClM_UserRole
    {
        /// <summary>
        /// Zwraca ról użytkowników programu.
        /// </summary>
        public IEnumerable<ClE_UserRole> UserRoleLoad(int vrpProgramId)
        {
            // The role-entry, user and role id parameters are all sent as 0 and only the program
            // id is a chosen value; sp_pri_UserRoleLoad decides what 0 matches.
            return UserRoleLoad(Cl_Connection.Connection, 0, 0, 0, vrpProgramId);
        }

        private IEnumerable<ClE_UserRole> UserRoleLoad(SqlConnection vrpConnection, int vrpUserRoleId, int vrpUserId, int vrpRoleId, int vrpProgramId)
        {
            List<ClE_UserRole> vrlUserRoles = new List<ClE_UserRole>();

            SqlCommand vrlSqlCommand = new SqlCommand("sp_pri_UserRoleLoad") { CommandType = CommandType.StoredProcedure };
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_id", SqlDbType.Int) { Value = vrpUserRoleId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_us_id", SqlDbType.Int) { Value = vrpUserId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_ro_id", SqlDbType.Int) { Value = vrpRoleId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_pr_id", SqlDbType.Int) { Value = vrpProgramId });
            vrlSqlCommand.Connection = vrpConnection;

            // The connection set on the command must be open, or ExecuteReader throws; the reader
            // is disposed after the last row.
            using (var vrlSqlDataReader = vrlSqlCommand.ExecuteReader())
            {
                while (vrlSqlDataReader.Read())
                {
                    ClE_UserRole vrlUserRole = new ClE_UserRole();

                    // A column is read only when it is not DBNull; a NULL keeps the default value
                    // of the new ClE_UserRole, and a missing column name throws
                    // IndexOutOfRangeException.
                    if (vrlSqlDataReader["uro_id"] != DBNull.Value)
                        vrlUserRole.Id = Convert.ToInt32(vrlSqlDataReader["uro_id"]);
                    if (vrlSqlDataReader["uro_us_id"] != DBNull.Value)
                        vrlUserRole.UserId = Convert.ToInt32(vrlSqlDataReader["uro_us_id"]);
                    if (vrlSqlDataReader["uro_ro_id"] != DBNull.Value)
                        vrlUserRole.RoleId = Convert.ToInt32(vrlSqlDataReader["uro_ro_id"]);
                    if (vrlSqlDataReader["uro_active"] != DBNull.Value)
                        vrlUserRole.Active = Convert.ToBoolean(vrlSqlDataReader["uro_active"]);
                    if (vrlSqlDataReader["uro_us_idins"] != DBNull.Value)
                        vrlUserRole.UserIdInsert = Convert.ToInt32(vrlSqlDataReader["uro_us_idins"]);
                    if (vrlSqlDataReader["uro_usnameins"] != DBNull.Value)
                        vrlUserRole.UserNameInsert = Convert.ToString(vrlSqlDataReader["uro_usnameins"]);
                    if (vrlSqlDataReader["uro_dateins"] != DBNull.Value)
                        vrlUserRole.DateInsert = Convert.ToDateTime(vrlSqlDataReader["uro_dateins"]);
                    if (vrlSqlDataReader["uro_us_idupd"] != DBNull.Value)
                        vrlUserRole.UserIdUpdate = Convert.ToInt32(vrlSqlDataReader["uro_us_idupd"]);
                    if (vrlSqlDataReader["uro_usnameupd"] != DBNull.Value)
                        vrlUserRole.UserNameUpdate = Convert.ToString(vrlSqlDataReader["uro_usnameupd"]);
                    if (vrlSqlDataReader["uro_dateupd"] != DBNull.Value)
                        vrlUserRole.DateUpdate = Convert.ToDateTime(vrlSqlDataReader["uro_dateupd"]);
                    if (vrlSqlDataReader["uro_pr_id"] != DBNull.Value)
                        vrlUserRole.ProgramId = Convert.ToInt32(vrlSqlDataReader["uro_pr_id"]);

                    vrlUserRoles.Add(vrlUserRole);
                }
            }
            // An empty result gives an empty list rather than null.
            return vrlUserRoles;
        }

        /// <summary>
        /// Zapisuje nowy (Id = 0) lub aktualizuje istniejący wpis.
        /// </summary>
        public void UserRoleUpdate(ClE_UserRole vrpUserRole)
        {
            UserRoleUpdate(Cl_Connection.Connection, vrpUserRole);
        }

        private void UserRoleUpdate(SqlConnection vrpConnection, ClE_UserRole vrpUserRole)
        {
            // Cl_ManagerUtils gets the entity with its Id selector so that, together with both
            // procedure names, it can build the command for a new or an existing role entry.
            Cl_ManagerUtils<ClE_UserRole> vrlManagerUtils = new Cl_ManagerUtils<ClE_UserRole>(vrpUserRole, x => x.Id);
            var vrlSqlCommand = vrlManagerUtils.GetCommand("sp_pri_UserRoleSave", "sp_pri_UserRoleUpdate");
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;

            // Sent as InputOutput so the procedure can return an id through @uro_id.
            SqlParameter vrluro_id = new SqlParameter("@uro_id", SqlDbType.Int) { Direction = ParameterDirection.InputOutput, Value = vrpUserRole.Id };

            // SetUserInfo is given the uro prefix shared by all parameter names below and the
            // command they go into.
            vrlManagerUtils.SetUserInfo("uro", vrlSqlCommand);
            vrlSqlCommand.Parameters.Add(vrluro_id);
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_us_id", SqlDbType.Int) { Value = vrpUserRole.UserId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_ro_id", SqlDbType.Int) { Value = vrpUserRole.RoleId });
            // Active is sent as Bit; the audit columns are not among the parameters set here.
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_active", SqlDbType.Bit) { Value = vrpUserRole.Active });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@uro_pr_id", SqlDbType.Int) { Value = vrpUserRole.ProgramId });
            vrlSqlCommand.Connection = vrpConnection;

            vrlSqlCommand.ExecuteNonQuery();
            // Runs only after ExecuteNonQuery, since the output value of @uro_id is available only
            // once the command has executed.
            vrlManagerUtils.AfterSave(vrluro_id);
        }
    }
}
