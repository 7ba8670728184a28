/*
 * Loads and saves the links between roles and privileges through stored procedures on the shared
 * Cl_Connection.Connection. Both public readers call one private RolePrivilegeLoad, which always
 * sends four keys (link id, role id, privilege id and program id), with 0 for those not supplied.
 * It maps each row, including its audit columns, into a ClE_RolePrivilege. RolePrivilegeUpdate
 * gets its command from Cl_ManagerUtils, adds user information under the ppr prefix, sends the
 * link fields and passes the id parameter to AfterSave after execution. The connection must
 * already be open.
 */
using elmeTia.Utilities.Privilege.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace elmeTia.Utilities.Privilege.Business
{
    /// <summary>
    /// Classe para o manager do RolePrivilege.
    /// </summary>
    public class ClM_RolePrivilege
    {
        #region Métodos Públicos

        /// <summary>
        /// Retorna o RolePrivilege correspondente ao pRoleId e pPrivilege.
        /// </summary>
        /// <param name="vrpRoleId"></param>
        /// <param name="vrpPrivilegeId"></param>
        /// <returns></returns>
        public IEnumerable<ClE_RolePrivilege> RolePrivilegeLoad(int vrpRoleId, int vrpPrivilegeId)
        {
            // The link id and program id go as 0. For example, RolePrivilegeLoad(2, 9) sends
            // @ppr_id = 0, @ppr_ro_id = 2, @ppr_pv_id = 9 and @pv_pr_id = 0. The result is a
            // sequence, empty when no row comes back.
            return RolePrivilegeLoad(Cl_Connection.Connection, 0, vrpRoleId, vrpPrivilegeId, 0);
        }
        /// <summary>
        /// Retorna as RolePrivilege associadas a um Program
        /// </summary>
        /// <param name="vrpProgramId"></param>
        /// <returns></returns>
        public IEnumerable<ClE_RolePrivilege> RolePrivilegeLoad(int vrpProgramId)
        {
            // For example, RolePrivilegeLoad(7) sends 0, 0 and 0 for the link, role and privilege,
            // then @pv_pr_id = 7. This overload and the previous one differ only by parameter
            // count, so a single int argument selects this one.
            return RolePrivilegeLoad(Cl_Connection.Connection, 0, 0, 0, vrpProgramId);
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Retorna um RolePrivilege.
        /// </summary>
        private IEnumerable<ClE_RolePrivilege> RolePrivilegeLoad(SqlConnection vrpConnection, int vrpRolePrivilegeId, int vrpRoleId, int vrpPrivilegeId, int vrpProgramId)
        {
            // The list is filled completely before returning, so the reader is closed before
            // callers enumerate it, and no rows gives an empty list.
            List<ClE_RolePrivilege> lClE_RolePrivileges = new List<ClE_RolePrivilege>();
            ClE_RolePrivilege lClE_RolePrivilege = null;

            SqlCommand lSqlCommand = new SqlCommand("sp_pri_RolePrivilegeLoad") { CommandType = CommandType.StoredProcedure };

            SqlParameter lppr_id = new SqlParameter("@ppr_id", SqlDbType.Int);
            lppr_id.Direction = ParameterDirection.Input;
            SqlParameter lppr_ro_id = new SqlParameter("@ppr_ro_id", SqlDbType.Int);
            lppr_ro_id.Direction = ParameterDirection.Input;
            SqlParameter lppr_pv_id = new SqlParameter("@ppr_pv_id", SqlDbType.Int);
            lppr_pv_id.Direction = ParameterDirection.Input;
            // None of the columns read back holds a program id. The program acts only as a filter,
            // sent under the pv_ prefix rather than ppr_, and its name has to match the
            // procedure's parameter.
            SqlParameter lpv_pr_id = new SqlParameter("@pv_pr_id", SqlDbType.Int);
            lpv_pr_id.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lppr_id);
            lSqlCommand.Parameters.Add(lppr_ro_id);
            lSqlCommand.Parameters.Add(lppr_pv_id);
            lSqlCommand.Parameters.Add(lpv_pr_id);

            lSqlCommand.Connection = vrpConnection;


            // All four keys are always sent, with 0 for those the public overload left out.
            lppr_id.Value = vrpRolePrivilegeId;
            lppr_ro_id.Value = vrpRoleId;
            lppr_pv_id.Value = vrpPrivilegeId;
            lpv_pr_id.Value = vrpProgramId;


            // ExecuteReader needs an open connection. The using block disposes the reader even
            // when a row conversion throws.
            using (var lSqlDataReader = lSqlCommand.ExecuteReader())
            {
                while (lSqlDataReader.Read())
                {
                    // A new entity per row. Every column below is copied only when not DBNull,
                    // leaving constructor defaults for null columns.
                    lClE_RolePrivilege = new ClE_RolePrivilege();

                    if (lSqlDataReader["ppr_id"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.Id = Convert.ToInt32(lSqlDataReader["ppr_id"]);
                    }
                    if (lSqlDataReader["ppr_ro_id"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.RoleId = Convert.ToInt32(lSqlDataReader["ppr_ro_id"]);
                    }
                    if (lSqlDataReader["ppr_pv_id"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.PrivilegeId = Convert.ToInt32(lSqlDataReader["ppr_pv_id"]);
                    }
                    if (lSqlDataReader["ppr_active"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.Active = Convert.ToBoolean(lSqlDataReader["ppr_active"]);
                    }
                    // These are audit columns for the inserting and updating user and the dates.
                    // RolePrivilegeUpdate does not send these properties back.
                    if (lSqlDataReader["ppr_us_idins"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.UserIdInsert = Convert.ToInt32(lSqlDataReader["ppr_us_idins"]);
                    }
                    if (lSqlDataReader["ppr_usnameins"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.UserNameInsert = Convert.ToString(lSqlDataReader["ppr_usnameins"]);
                    }
                    if (lSqlDataReader["ppr_dateins"] != DBNull.Value)
                    {
                        // Convert.ToDateTime accepts the DateTime returned for a date column and
                        // would throw on DBNull, hence the check.
                        lClE_RolePrivilege.DateInsert = Convert.ToDateTime(lSqlDataReader["ppr_dateins"]);
                    }
                    if (lSqlDataReader["ppr_us_idupd"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.UserIdUpdate = Convert.ToInt32(lSqlDataReader["ppr_us_idupd"]);
                    }
                    if (lSqlDataReader["ppr_usnameupd"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.UserNameUpdate = Convert.ToString(lSqlDataReader["ppr_usnameupd"]);
                    }
                    if (lSqlDataReader["ppr_dateupd"] != DBNull.Value)
                    {
                        lClE_RolePrivilege.DateUpdate = Convert.ToDateTime(lSqlDataReader["ppr_dateupd"]);
                    }


                    lClE_RolePrivileges.Add(lClE_RolePrivilege);
                }
                lSqlDataReader.Close();
            }
            return lClE_RolePrivileges;
        }

        #endregion

        #region Métodos Públicos 2

        /// <summary>
        /// Cria ou atualiza um RolePrivilege.
        /// </summary>
        /// <param name="vrpRolePrivilege"></param>
        public void RolePrivilegeUpdate(ClE_RolePrivilege vrpRolePrivilege)
        {
            // Saving always uses the shared connection, because the overload taking a connection
            // is private.
            RolePrivilegeUpdate(Cl_Connection.Connection, vrpRolePrivilege);
        }

        /// <summary>
        /// Cria ou atualiza um RolePrivilege.
        /// </summary>
        /// <param name="vrpRolePrivilege"></param>
        private void RolePrivilegeUpdate(SqlConnection vrpConnection, ClE_RolePrivilege vrpRolePrivilege)
        {
            // The manager receives the link entity with a selector for its Id. GetCommand is given
            // the save and the update procedure names, in that order.
            Cl_ManagerUtils<ClE_RolePrivilege> lManagerUtils = new Cl_ManagerUtils<ClE_RolePrivilege>(vrpRolePrivilege, x => x.Id);
            var lSqlCommand = lManagerUtils.GetCommand("sp_pri_RolePrivilegeSave", "sp_pri_RolePrivilegeUpdate");
            lSqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter lppr_id = new SqlParameter("@ppr_id", SqlDbType.Int);
            // InputOutput, so a value the procedure writes to @ppr_id can be read after execution
            // and is handed to AfterSave.
            lppr_id.Direction = ParameterDirection.InputOutput;
            SqlParameter lppr_ro_id = new SqlParameter("@ppr_ro_id", SqlDbType.Int);
            lppr_ro_id.Direction = ParameterDirection.Input;
            SqlParameter lppr_pv_id = new SqlParameter("@ppr_pv_id", SqlDbType.Int);
            lppr_pv_id.Direction = ParameterDirection.Input;
            SqlParameter lppr_active = new SqlParameter("@ppr_active", SqlDbType.Bit);
            lppr_active.Direction = ParameterDirection.Input;
            // ProgramId is sent on save, but RolePrivilegeLoad does not map it from any column. On
            // a loaded entity it holds whatever the caller or the constructor set.
            SqlParameter lppr_pr_id = new SqlParameter("@ppr_pr_id", SqlDbType.Int);
            lppr_pr_id.Direction = ParameterDirection.Input;

            // SetUserInfo receives the ppr prefix, matching the ppr_ column names, and the
            // command. It runs before the link's own parameters are added.
            lManagerUtils.SetUserInfo("ppr", lSqlCommand);
            lSqlCommand.Parameters.Add(lppr_id);
            lSqlCommand.Parameters.Add(lppr_ro_id);
            lSqlCommand.Parameters.Add(lppr_pv_id);
            lSqlCommand.Parameters.Add(lppr_active);
            lSqlCommand.Parameters.Add(lppr_pr_id);
            lSqlCommand.Connection = vrpConnection;


            lppr_id.Value = vrpRolePrivilege.Id;
            lppr_ro_id.Value = vrpRolePrivilege.RoleId;
            lppr_pv_id.Value = vrpRolePrivilege.PrivilegeId;
            lppr_active.Value = vrpRolePrivilege.Active;
            lppr_pr_id.Value = vrpRolePrivilege.ProgramId;

            // The affected-row count is ignored. If execution throws, the exception propagates and
            // AfterSave is not reached.
            lSqlCommand.ExecuteNonQuery();
            lManagerUtils.AfterSave(lppr_id);
        }
        #endregion
    }
}
