/*
 * Loads and saves roles through stored procedures on the shared Cl_Connection.Connection. Every
 * read goes through one private RoleLoad, which always sends a role id, a program id and a symbol,
 * with 0 or an empty string for filters the caller did not give. It maps each row, audit columns
 * included, into a ClE_Role. RoleGet narrows that list to at most one role, and one overload keeps
 * only active roles. RoleUpdate gets its command from Cl_ManagerUtils, adds user information under
 * the ro prefix, sends the editable fields and passes the id parameter to AfterSave. It also
 * offers a public overload taking a caller's connection.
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
    /// Classe para o manager do Role.
    /// </summary>
    public class ClM_Role
    {
        #region "Métodos Públicos"
        /// <summary>
        /// Retorna o Role correspondente ao RoleId.
        /// </summary>
        /// <param name="vrpRoleId"></param>
        /// <returns></returns>
        public ClE_Role RoleGet(int vrpRoleId)
        {
            // Passes 0 and an empty symbol for the other filters. SingleOrDefault returns null
            // when nothing matches and throws InvalidOperationException if more than one row comes
            // back.
            return RoleLoad(Cl_Connection.Connection, vrpRoleId, 0, string.Empty).SingleOrDefault();
        }
        /// <summary>
        /// Retorna o Role correspondente ao Symbol e Program.
        /// </summary>
        /// <param name="vrpProgramId"></param>
        /// <param name="vrpSymbol"></param>
        /// <returns></returns>
        public ClE_Role RoleGet(int vrpProgramId, string vrpSymbol)
        {
            // The predicate is applied after all rows are loaded, so inactive roles are dropped
            // first. Null is returned when no active role matches, and two or more active matches
            // throw InvalidOperationException. For example, rows with Active false then true
            // return the second; rows true, true throw.
            return RoleLoad(Cl_Connection.Connection, 0, vrpProgramId, vrpSymbol).SingleOrDefault(r => r.Active);
        }
        /// <summary>
        /// Retorna os Roles de um Program.
        /// </summary>
        public IEnumerable<ClE_Role> RoleLoad(int vrpProgramId)
        {
            // Returns every role the procedure yields for the program, active or not.
            return RoleLoad(Cl_Connection.Connection, 0, vrpProgramId, string.Empty);
        }
        #endregion

        #region "Métodos privados"

        /// <summary>
        /// Retorna um ClE_Role.
        /// </summary>
        private IEnumerable<ClE_Role> RoleLoad(SqlConnection vrpConnection, int vrpRoleId, int vrpProgramId, string vrpSymbol)
        {
            // Materialised into a list, so the reader is closed before the caller enumerates. No
            // rows gives an empty list.
            List<ClE_Role> lClE_Roles = new List<ClE_Role>();
            ClE_Role lClE_Role = null;

            SqlCommand lSqlCommand = new SqlCommand("sp_pri_RoleLoad") { CommandType = CommandType.StoredProcedure };

            SqlParameter lro_id = new SqlParameter("@ro_id", SqlDbType.Int);
            lro_id.Direction = ParameterDirection.Input;
            SqlParameter lro_pr_id = new SqlParameter("@ro_pr_id", SqlDbType.Int);
            lro_pr_id.Direction = ParameterDirection.Input;
            SqlParameter lro_symbol = new SqlParameter("@ro_symbol", SqlDbType.VarChar);
            lro_symbol.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lro_id);
            lSqlCommand.Parameters.Add(lro_pr_id);
            lSqlCommand.Parameters.Add(lro_symbol);

            lSqlCommand.Connection = vrpConnection;

            // All three filters are always sent. The id and program use 0 and the symbol uses an
            // empty string when the public overload does not supply them.
            lro_id.Value = vrpRoleId;
            lro_pr_id.Value = vrpProgramId;
            // RoleGet(int, string) forwards the caller's string unchanged. If it is null, Value is
            // a plain null and ADO.NET omits the parameter from the call.
            lro_symbol.Value = vrpSymbol;

            using (var lSqlDataReader = lSqlCommand.ExecuteReader())
            {
                while (lSqlDataReader.Read())
                {
                    // A new entity per row. Each column below is copied only when not DBNull, so a
                    // null column leaves the property at its constructor default.
                    lClE_Role = new ClE_Role();

                    if (lSqlDataReader["ro_id"] != DBNull.Value)
                    {
                        lClE_Role.Id = Convert.ToInt32(lSqlDataReader["ro_id"]);
                    }
                    if (lSqlDataReader["ro_symbol"] != DBNull.Value)
                    {
                        lClE_Role.Symbol = Convert.ToString(lSqlDataReader["ro_symbol"]);
                    }
                    if (lSqlDataReader["ro_name"] != DBNull.Value)
                    {
                        lClE_Role.Name = Convert.ToString(lSqlDataReader["ro_name"]);
                    }
                    if (lSqlDataReader["ro_desc"] != DBNull.Value)
                    {
                        lClE_Role.Description = Convert.ToString(lSqlDataReader["ro_desc"]);
                    }
                    if (lSqlDataReader["ro_pr_id"] != DBNull.Value)
                    {
                        lClE_Role.ProgramId = Convert.ToInt32(lSqlDataReader["ro_pr_id"]);
                    }
                    if (lSqlDataReader["ro_active"] != DBNull.Value)
                    {
                        lClE_Role.Active = Convert.ToBoolean(lSqlDataReader["ro_active"]);
                    }
                    // These are audit columns: the inserting and updating user's id and name, and
                    // the dates. RoleUpdate does not send these properties; its only user-related
                    // step is SetUserInfo.
                    if (lSqlDataReader["ro_us_idins"] != DBNull.Value)
                    {
                        lClE_Role.UserIdInsert = Convert.ToInt32(lSqlDataReader["ro_us_idins"]);
                    }
                    if (lSqlDataReader["ro_usnameins"] != DBNull.Value)
                    {
                        lClE_Role.UserNameInsert = Convert.ToString(lSqlDataReader["ro_usnameins"]);
                    }
                    if (lSqlDataReader["ro_dateins"] != DBNull.Value)
                    {
                        // Convert.ToDateTime accepts the DateTime the provider returns for a date
                        // column and would throw on DBNull, hence the check.
                        lClE_Role.DateInsert = Convert.ToDateTime(lSqlDataReader["ro_dateins"]);
                    }
                    if (lSqlDataReader["ro_us_idupd"] != DBNull.Value)
                    {
                        lClE_Role.UserIdUpdate = Convert.ToInt32(lSqlDataReader["ro_us_idupd"]);
                    }
                    if (lSqlDataReader["ro_usnameupd"] != DBNull.Value)
                    {
                        lClE_Role.UserNameUpdate = Convert.ToString(lSqlDataReader["ro_usnameupd"]);
                    }
                    if (lSqlDataReader["ro_dateupd"] != DBNull.Value)
                    {
                        lClE_Role.DateUpdate = Convert.ToDateTime(lSqlDataReader["ro_dateupd"]);
                    }

                    lClE_Roles.Add(lClE_Role);
                }
                lSqlDataReader.Close();
            }
            return lClE_Roles;
        }

        #endregion

        #region "Métodos Públicos 2"

        /// <summary>
        /// Atualiza ou insere um Role.
        /// </summary>
        /// <param name="vrpRole"></param>
        public void RoleUpdate(ClE_Role vrpRole)
        {
            // Uses the shared connection; the public overload below accepts another.
            RoleUpdate(Cl_Connection.Connection, vrpRole);
        }

        /// <summary>
        /// Atualiza ou insere um Role.
        /// </summary>
        /// <param name="vrpConnection"></param>
        /// <param name="vrpRole"></param>
        public void RoleUpdate(SqlConnection vrpConnection, ClE_Role vrpRole)
        {
            // A caller can run the save on its own connection, which must already be open. The
            // manager receives the role and its Id selector, and GetCommand the save and update
            // procedure names, in that order.
            Cl_ManagerUtils<ClE_Role> lManagerUtils = new Cl_ManagerUtils<ClE_Role>(vrpRole, x => x.Id);
            var lSqlCommand = lManagerUtils.GetCommand("sp_pri_RoleSave", "sp_pri_RoleUpdate");
            lSqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter lro_id = new SqlParameter("@ro_id", SqlDbType.Int);
            // InputOutput, so a value the procedure writes to @ro_id can be read after execution
            // and reaches AfterSave.
            lro_id.Direction = ParameterDirection.InputOutput;
            SqlParameter lro_symbol = new SqlParameter("@ro_symbol", SqlDbType.VarChar);
            lro_symbol.Direction = ParameterDirection.Input;
            SqlParameter lro_name = new SqlParameter("@ro_name", SqlDbType.VarChar);
            lro_name.Direction = ParameterDirection.Input;
            SqlParameter lro_desc = new SqlParameter("@ro_desc", SqlDbType.VarChar);
            lro_desc.Direction = ParameterDirection.Input;
            SqlParameter lro_pr_id = new SqlParameter("@ro_pr_id", SqlDbType.Int);
            lro_pr_id.Direction = ParameterDirection.Input;
            SqlParameter lro_active = new SqlParameter("@ro_active", SqlDbType.Bit);
            lro_active.Direction = ParameterDirection.Input;

            // SetUserInfo receives the ro prefix, matching the ro_ column names read in RoleLoad,
            // along with the command. It runs before the role's own parameters are added.
            lManagerUtils.SetUserInfo("ro", lSqlCommand);
            lSqlCommand.Parameters.Add(lro_id);
            lSqlCommand.Parameters.Add(lro_symbol);
            lSqlCommand.Parameters.Add(lro_name);
            lSqlCommand.Parameters.Add(lro_desc);
            lSqlCommand.Parameters.Add(lro_pr_id);
            lSqlCommand.Parameters.Add(lro_active);
            lSqlCommand.Connection = vrpConnection;


            lro_id.Value = vrpRole.Id;
            lro_symbol.Value = vrpRole.Symbol;
            lro_name.Value = vrpRole.Name;
            lro_desc.Value = vrpRole.Description;
            lro_pr_id.Value = vrpRole.ProgramId;
            lro_active.Value = vrpRole.Active;


            // If ExecuteNonQuery throws, AfterSave is not reached and the exception propagates to
            // the caller.
            lSqlCommand.ExecuteNonQuery();
            lManagerUtils.AfterSave(lro_id);
        }
        #endregion
    }
}
