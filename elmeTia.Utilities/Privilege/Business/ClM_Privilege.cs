/*
 * Reads and writes privilege records through stored procedures on the shared
 * Cl_Connection.Connection. Both public readers go through one private PrivilegeLoad. It always
 * sends all three keys (privilege id, group id and program id), with 0 for any key the caller did
 * not give, and maps each returned row into a ClE_Privilege. PrivilegeUpdate gets its command from
 * Cl_ManagerUtils, which receives both a save and an update procedure name. It then sends every
 * entity field and passes the id parameter back to Cl_ManagerUtils after execution. Neither path
 * opens the connection, so it must already be open.
 */
using elmeTia.Utilities.Privilege.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace elmeTia.Utilities.Privilege.Business
{
    /// <summary>
    /// Classe para o manager de privilégios.
    /// </summary>
    public class ClM_Privilege
    {
        #region Métodos Públicos

        /// <summary>
        /// Retorna os privilégios de um determinado grupo e programa.
        /// </summary>
        public IEnumerable<ClE_Privilege> PrivilegeLoad(int vrpPrivilegeGroupId, int vrpProgramId)
        {
            // Passes 0 as the privilege id, so only the group and program keys are non-zero. For
            // example, PrivilegeLoad(3, 12) sends @pv_id = 0, @pv_xpg_id = 3 and @pv_pr_id = 12.
            return PrivilegeLoad(Cl_Connection.Connection, 0, vrpPrivilegeGroupId, vrpProgramId);
        }
        /// <summary>
        /// Retorna o privilégio correspondente ao privilegeid.
        /// </summary>
        /// <param name="vrpPrivilegeId"></param>
        /// <returns></returns>
        public ClE_Privilege PrivilegeGet(int vrpPrivilegeId)
        {
            // Sends 0 for group and program. SingleOrDefault returns null when no row comes back
            // and throws InvalidOperationException when more than one row is returned for the id.
            return PrivilegeLoad(Cl_Connection.Connection, vrpPrivilegeId, 0, 0).SingleOrDefault();
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Retorna os privilégios de um determinado grupo e programa.
        /// </summary>
        private IEnumerable<ClE_Privilege> PrivilegeLoad(SqlConnection vrpConnection, int vrpPrivilegeId, int vrpPrivilegeGroupId, int vrpProgramId)
        {
            // Rows are copied into a list before returning, so the reader is closed by the time
            // the caller enumerates and the connection is free for other commands. No rows gives
            // an empty list, never null.
            List<ClE_Privilege> lClE_Privileges = new List<ClE_Privilege>();
            ClE_Privilege lClE_Privilege = null;

            SqlCommand lSqlCommand = new SqlCommand("sp_pri_PrivilegeLoad") { CommandType = CommandType.StoredProcedure };


            SqlParameter lpv_id = new SqlParameter("@pv_id", SqlDbType.Int);
            lpv_id.Direction = ParameterDirection.Input;
            SqlParameter lpv_xpg_id = new SqlParameter("@pv_xpg_id", SqlDbType.Int);
            lpv_xpg_id.Direction = ParameterDirection.Input;
            SqlParameter lpv_pr_id = new SqlParameter("@pv_pr_id", SqlDbType.Int);
            lpv_pr_id.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lpv_id);
            lSqlCommand.Parameters.Add(lpv_xpg_id);
            lSqlCommand.Parameters.Add(lpv_pr_id);

            lSqlCommand.Connection = vrpConnection;


            // Values are assigned after the parameters are added, and all three are always sent.
            lpv_id.Value = vrpPrivilegeId;
            lpv_xpg_id.Value = vrpPrivilegeGroupId;
            lpv_pr_id.Value = vrpProgramId;

            // ExecuteReader throws if the connection is not open. The using block disposes the
            // reader even when a row conversion throws.
            using (var lSqlDataReader = lSqlCommand.ExecuteReader())
            {
                while (lSqlDataReader.Read())
                {
                    // A new entity is created per row, so each list entry is a distinct object.
                    lClE_Privilege = new ClE_Privilege();

                    // Each column is copied only when it is not DBNull, so a null column leaves
                    // the property at its constructor default. Without the check, Convert.ToInt32
                    // and Convert.ToBoolean would throw InvalidCastException on DBNull, and
                    // Convert.ToString would turn it into an empty string.
                    if (lSqlDataReader["pv_id"] != DBNull.Value)
                    {
                        lClE_Privilege.Id = Convert.ToInt32(lSqlDataReader["pv_id"]);
                    }
                    if (lSqlDataReader["pv_xpg_id"] != DBNull.Value)
                    {
                        lClE_Privilege.GroupId = Convert.ToInt32(lSqlDataReader["pv_xpg_id"]);
                    }
                    if (lSqlDataReader["pv_symbol"] != DBNull.Value)
                    {
                        lClE_Privilege.Symbol = Convert.ToString(lSqlDataReader["pv_symbol"]);
                    }
                    if (lSqlDataReader["pv_name"] != DBNull.Value)
                    {
                        lClE_Privilege.Name = Convert.ToString(lSqlDataReader["pv_name"]);
                    }
                    if (lSqlDataReader["pv_desc"] != DBNull.Value)
                    {
                        lClE_Privilege.Description = Convert.ToString(lSqlDataReader["pv_desc"]);
                    }
                    if (lSqlDataReader["pv_pr_id"] != DBNull.Value)
                    {
                        lClE_Privilege.ProgramId = Convert.ToInt32(lSqlDataReader["pv_pr_id"]);
                    }
                    if (lSqlDataReader["pv_active"] != DBNull.Value)
                    {
                        // Convert.ToBoolean takes the bool a bit column returns, and also numeric
                        // values, where nonzero means true.
                        lClE_Privilege.Active = Convert.ToBoolean(lSqlDataReader["pv_active"]);
                    }

                    lClE_Privileges.Add(lClE_Privilege);
                }
                lSqlDataReader.Close();
            }
            return lClE_Privileges;
        }

        /// <summary>
        /// Atualiza um ClE_Privilege.
        /// </summary>
        public void PrivilegeUpdate(ClE_Privilege vrpPrivilege)
        {
            // Always uses the shared connection, because the overload that takes a connection is
            // private.
            PrivilegeUpdate(Cl_Connection.Connection, vrpPrivilege);
        }
        /// <summary>
        /// Atualiza um ClE_Privilege.
        /// </summary>
        private void PrivilegeUpdate(SqlConnection vrpConnection, ClE_Privilege vrpPrivilege)
        {
            // The manager receives the entity with a selector for its Id. GetCommand is given the
            // save and update procedure names, in that order, and returns the command configured
            // below.
            Cl_ManagerUtils<ClE_Privilege> lManagerUtils = new Cl_ManagerUtils<ClE_Privilege>(vrpPrivilege, x => x.Id);
            var lSqlCommand = lManagerUtils.GetCommand("sp_pri_PrivilegeSave", "sp_pri_PrivilegeUpdate");
            // CommandType is set here because the command comes from GetCommand rather than from
            // an initializer as in PrivilegeLoad.
            lSqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter lpv_id = new SqlParameter("@pv_id", SqlDbType.Int);
            // InputOutput lets the procedure write a value back into @pv_id, which can be read
            // from Value only after ExecuteNonQuery returns.
            lpv_id.Direction = ParameterDirection.InputOutput;
            SqlParameter lpv_xpg_id = new SqlParameter("@pv_xpg_id", SqlDbType.Int);
            lpv_xpg_id.Direction = ParameterDirection.Input;
            // No size is given, so ADO.NET infers the size of each string parameter from its value
            // at execution.
            SqlParameter lpv_symbol = new SqlParameter("@pv_symbol", SqlDbType.VarChar);
            lpv_symbol.Direction = ParameterDirection.Input;
            SqlParameter lpv_name = new SqlParameter("@pv_name", SqlDbType.VarChar);
            lpv_name.Direction = ParameterDirection.Input;
            SqlParameter lpv_desc = new SqlParameter("@pv_desc", SqlDbType.VarChar);
            lpv_desc.Direction = ParameterDirection.Input;
            SqlParameter lpv_pr_id = new SqlParameter("@pv_pr_id", SqlDbType.Int);
            lpv_pr_id.Direction = ParameterDirection.Input;
            SqlParameter lpv_active = new SqlParameter("@pv_active", SqlDbType.Bit);
            lpv_active.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lpv_id);
            lSqlCommand.Parameters.Add(lpv_xpg_id);
            lSqlCommand.Parameters.Add(lpv_symbol);
            lSqlCommand.Parameters.Add(lpv_name);
            lSqlCommand.Parameters.Add(lpv_desc);
            lSqlCommand.Parameters.Add(lpv_pr_id);
            lSqlCommand.Parameters.Add(lpv_active);

            lSqlCommand.Connection = vrpConnection;


            lpv_id.Value = vrpPrivilege.Id;
            lpv_xpg_id.Value = vrpPrivilege.GroupId;
            // A string property that is null is assigned as a plain null rather than DBNull.Value.
            // ADO.NET then does not send that parameter at all.
            lpv_symbol.Value = vrpPrivilege.Symbol;
            lpv_name.Value = vrpPrivilege.Name;
            lpv_desc.Value = vrpPrivilege.Description;
            lpv_pr_id.Value = vrpPrivilege.ProgramId;
            lpv_active.Value = vrpPrivilege.Active;

            // The affected-row count is ignored. A failure surfaces as a SqlException before
            // AfterSave is reached.
            lSqlCommand.ExecuteNonQuery();
            // Runs only after execution, when any value written to the id parameter is available.
            lManagerUtils.AfterSave(lpv_id);
        }

        #endregion

    }

}
