/*
 * Reads and writes user-privilege rows through stored procedures and turns each result row into a
 * ClE_UserPrivilege. The public methods run on the shared static Cl_Connection.Connection, which
 * must already be open, and pass it to private overloads that accept any connection. Loading
 * filters by program id and returns a list that is fully read before the method returns. Saving
 * hands the entity, its Id selector and both procedure names to Cl_ManagerUtils to build the
 * command, and passes the id parameter back to it after the call.
 */
using elmeTia.Utilities.Privilege.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace elmeTia.Utilities.Privilege.Business
{
    /// <summary>
    /// Manager uprawnień użytkowników (procedury sp_pri_UserPrivilegeLoad/Save/Update).
    /// </summary>
    public class ClM_UserPrivilege
    {
        /// <summary>
        /// Zwraca uprawnień użytkowników programu.
        /// </summary>
        public IEnumerable<ClE_UserPrivilege> UserPrivilegeLoad(int vrpProgramId)
        {
            // Passes 0 for the entry, user and privilege id parameters, so only the program id
            // carries a chosen value; what 0 selects is decided by sp_pri_UserPrivilegeLoad.
            return UserPrivilegeLoad(Cl_Connection.Connection, 0, 0, 0, vrpProgramId);
        }

        private IEnumerable<ClE_UserPrivilege> UserPrivilegeLoad(SqlConnection vrpConnection, int vrpUserPrivilegeId, int vrpUserId, int vrpPrivilegeId, int vrpProgramId)
        {
            List<ClE_UserPrivilege> vrlUserPrivileges = new List<ClE_UserPrivilege>();

            SqlCommand vrlSqlCommand = new SqlCommand("sp_pri_UserPrivilegeLoad") { CommandType = CommandType.StoredProcedure };
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_id", SqlDbType.Int) { Value = vrpUserPrivilegeId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_us_id", SqlDbType.Int) { Value = vrpUserId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_pv_id", SqlDbType.Int) { Value = vrpPrivilegeId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_pr_id", SqlDbType.Int) { Value = vrpProgramId });
            vrlSqlCommand.Connection = vrpConnection;

            // ExecuteReader throws unless the connection assigned above is open; the reader is
            // disposed when the loop ends.
            using (var vrlSqlDataReader = vrlSqlCommand.ExecuteReader())
            {
                while (vrlSqlDataReader.Read())
                {
                    ClE_UserPrivilege vrlUserPrivilege = new ClE_UserPrivilege();

                    // Each column is copied only when it is not DBNull, so a NULL leaves the
                    // property at the default of a new ClE_UserPrivilege. A column missing from
                    // the result set makes the indexer throw IndexOutOfRangeException.
                    if (vrlSqlDataReader["upv_id"] != DBNull.Value)
                        vrlUserPrivilege.Id = Convert.ToInt32(vrlSqlDataReader["upv_id"]);
                    if (vrlSqlDataReader["upv_us_id"] != DBNull.Value)
                        vrlUserPrivilege.UserId = Convert.ToInt32(vrlSqlDataReader["upv_us_id"]);
                    if (vrlSqlDataReader["upv_pv_id"] != DBNull.Value)
                        vrlUserPrivilege.PrivilegeId = Convert.ToInt32(vrlSqlDataReader["upv_pv_id"]);
                    if (vrlSqlDataReader["upv_active"] != DBNull.Value)
                        vrlUserPrivilege.Active = Convert.ToBoolean(vrlSqlDataReader["upv_active"]);
                    if (vrlSqlDataReader["upv_us_idins"] != DBNull.Value)
                        vrlUserPrivilege.UserIdInsert = Convert.ToInt32(vrlSqlDataReader["upv_us_idins"]);
                    if (vrlSqlDataReader["upv_usnameins"] != DBNull.Value)
                        vrlUserPrivilege.UserNameInsert = Convert.ToString(vrlSqlDataReader["upv_usnameins"]);
                    if (vrlSqlDataReader["upv_dateins"] != DBNull.Value)
                        vrlUserPrivilege.DateInsert = Convert.ToDateTime(vrlSqlDataReader["upv_dateins"]);
                    if (vrlSqlDataReader["upv_us_idupd"] != DBNull.Value)
                        vrlUserPrivilege.UserIdUpdate = Convert.ToInt32(vrlSqlDataReader["upv_us_idupd"]);
                    if (vrlSqlDataReader["upv_usnameupd"] != DBNull.Value)
                        vrlUserPrivilege.UserNameUpdate = Convert.ToString(vrlSqlDataReader["upv_usnameupd"]);
                    if (vrlSqlDataReader["upv_dateupd"] != DBNull.Value)
                        vrlUserPrivilege.DateUpdate = Convert.ToDateTime(vrlSqlDataReader["upv_dateupd"]);
                    if (vrlSqlDataReader["upv_pr_id"] != DBNull.Value)
                        vrlUserPrivilege.ProgramId = Convert.ToInt32(vrlSqlDataReader["upv_pr_id"]);

                    vrlUserPrivileges.Add(vrlUserPrivilege);
                }
            }
            // No rows give an empty list, not null; since the list is complete, callers can
            // enumerate it after the reader is closed.
            return vrlUserPrivileges;
        }

        /// <summary>
        /// Zapisuje nowy (Id = 0) lub aktualizuje istniejący wpis.
        /// </summary>
        public void UserPrivilegeUpdate(ClE_UserPrivilege vrpUserPrivilege)
        {
            UserPrivilegeUpdate(Cl_Connection.Connection, vrpUserPrivilege);
        }

        private void UserPrivilegeUpdate(SqlConnection vrpConnection, ClE_UserPrivilege vrpUserPrivilege)
        {
            // The Id selector and both procedure names let Cl_ManagerUtils build the command for
            // either a new or an existing entry.
            Cl_ManagerUtils<ClE_UserPrivilege> vrlManagerUtils = new Cl_ManagerUtils<ClE_UserPrivilege>(vrpUserPrivilege, x => x.Id);
            var vrlSqlCommand = vrlManagerUtils.GetCommand("sp_pri_UserPrivilegeSave", "sp_pri_UserPrivilegeUpdate");
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;

            // InputOutput sends the current Id and lets the procedure write an id back into the
            // same parameter.
            SqlParameter vrlupv_id = new SqlParameter("@upv_id", SqlDbType.Int) { Direction = ParameterDirection.InputOutput, Value = vrpUserPrivilege.Id };

            // SetUserInfo receives the same upv prefix that the parameter names below use,
            // together with the command they are added to.
            vrlManagerUtils.SetUserInfo("upv", vrlSqlCommand);
            vrlSqlCommand.Parameters.Add(vrlupv_id);
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_us_id", SqlDbType.Int) { Value = vrpUserPrivilege.UserId });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_pv_id", SqlDbType.Int) { Value = vrpUserPrivilege.PrivilegeId });
            // Only the ids, Active and ProgramId are sent; the insert and update audit columns
            // that the loader reads are not passed as parameters here.
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_active", SqlDbType.Bit) { Value = vrpUserPrivilege.Active });
            vrlSqlCommand.Parameters.Add(new SqlParameter("@upv_pr_id", SqlDbType.Int) { Value = vrpUserPrivilege.ProgramId });
            vrlSqlCommand.Connection = vrpConnection;

            vrlSqlCommand.ExecuteNonQuery();
            // Must follow ExecuteNonQuery, because SqlClient fills the output value of @upv_id
            // only after the command has run.
            vrlManagerUtils.AfterSave(vrlupv_id);
        }
    }
}
