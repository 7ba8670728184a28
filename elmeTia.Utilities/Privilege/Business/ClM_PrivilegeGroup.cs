/*
 * Loads, saves and deletes privilege groups through stored procedures on the shared
 * Cl_Connection.Connection. Both public readers use one private PrivilegeGroupLoad, which always
 * sends a group id and a program id, with 0 for the one not supplied, and maps each row into a
 * ClE_PrivilegeGroup. PrivilegeGroupSave and PrivilegeGroupDelete are thin public wrappers over
 * private versions that take the connection explicitly. The save path uses Cl_ManagerUtils to
 * obtain its command and to process the id parameter after execution. The connection has to be
 * open before any of these calls.
 */
using elmeTia.Utilities.Privilege.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace elmeTia.Utilities.Privilege.Business
{
    /// <summary>
    /// Classe para o manager do PrivilegeGroup.
    /// </summary>
    public class ClM_PrivilegeGroup
    {
        #region Métodos Públicos

        /// <summary>
        /// Retorna o PrivilegeGroup correspondente ao privilegegroupid.
        /// </summary>
        public IEnumerable<ClE_PrivilegeGroup> PrivilegeGroupGet(int vrpPrivilegeGroupId)
        {
            // Returns a sequence, not a single group. It is empty when no row matches and holds
            // several entries if several rows come back. For example, PrivilegeGroupGet(5) sends
            // @xpg_id = 5 and 0 as the program key.
            return PrivilegeGroupLoad(Cl_Connection.Connection, vrpPrivilegeGroupId, 0);
        }
        /// <summary>
        /// Retorna os PrivilegeGroups de um Program.
        /// </summary>
        public IEnumerable<ClE_PrivilegeGroup> PrivilegeGroupLoad(int vrpProgramId)
        {
            // Sends 0 as the group id, so only the program key is non-zero.
            return PrivilegeGroupLoad(Cl_Connection.Connection, 0, vrpProgramId);
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Retorna um privilegeGroup.
        /// </summary>
        private IEnumerable<ClE_PrivilegeGroup> PrivilegeGroupLoad(SqlConnection vrpConnection, int vrpPrivilegeGroupId, int vrpProgramId)
        {
            // The list is filled completely before returning, so the reader is closed before
            // callers enumerate it, and no rows gives an empty list.
            List<ClE_PrivilegeGroup> lClE_PrivilegeGroups = new List<ClE_PrivilegeGroup>();
            ClE_PrivilegeGroup lClE_PrivilegeGroup = null;

            SqlCommand lSqlCommand = new SqlCommand("sp_pri_GroupLoad") { CommandType = CommandType.StoredProcedure };

            SqlParameter lxpg_id = new SqlParameter("@xpg_id", SqlDbType.Int);
            lxpg_id.Direction = ParameterDirection.Input;
            SqlParameter lpr_id = new SqlParameter("@pv_pr_id", SqlDbType.Int);
            lpr_id.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lxpg_id);
            lSqlCommand.Parameters.Add(lpr_id);

            lSqlCommand.Connection = vrpConnection;

            // Both keys are always sent, and the unused one arrives as 0.
            lxpg_id.Value = vrpPrivilegeGroupId;
            lpr_id.Value = vrpProgramId;

            // ExecuteReader needs the connection already open. The using block disposes the reader
            // even if a conversion throws.
            using (var lSqlDataReader = lSqlCommand.ExecuteReader())
            {
                while (lSqlDataReader.Read())
                {
                    lClE_PrivilegeGroup = new ClE_PrivilegeGroup();

                    // Only the id, name and description columns are mapped, each only when not
                    // DBNull. Other properties, such as ProgramId, keep their constructor defaults
                    // on loaded groups.
                    if (lSqlDataReader["xpg_id"] != DBNull.Value)
                    {
                        lClE_PrivilegeGroup.Id = Convert.ToInt32(lSqlDataReader["xpg_id"]);
                    }
                    if (lSqlDataReader["xpg_name"] != DBNull.Value)
                    {
                        lClE_PrivilegeGroup.Name = Convert.ToString(lSqlDataReader["xpg_name"]);
                    }
                    if (lSqlDataReader["xpg_desc"] != DBNull.Value)
                    {
                        lClE_PrivilegeGroup.Description = Convert.ToString(lSqlDataReader["xpg_desc"]);
                    }

                    lClE_PrivilegeGroups.Add(lClE_PrivilegeGroup);
                }
                lSqlDataReader.Close();
            }

            return lClE_PrivilegeGroups;
        }

        /// <summary>
        /// Atualiza um ClE_PrivilegeGroup
        /// </summary>
        private void PrivilegeGroupUpdate(SqlConnection vrpConnection, ClE_PrivilegeGroup vrpPrivilegeGroup)
        {
            // The manager receives the entity and a selector for its Id. GetCommand is given the
            // save and the update procedure names, in that order.
            Cl_ManagerUtils<ClE_PrivilegeGroup> lManagerUtils = new Cl_ManagerUtils<ClE_PrivilegeGroup>(vrpPrivilegeGroup, x => x.Id);
            var lSqlCommand = lManagerUtils.GetCommand("sp_pri_GroupSave", "sp_pri_GroupUpdate");
            lSqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter lxpg_id = new SqlParameter("@xpg_id", SqlDbType.Int);
            // InputOutput, so any value the procedure writes to the id can be read after
            // ExecuteNonQuery and handed to AfterSave.
            lxpg_id.Direction = ParameterDirection.InputOutput;
            SqlParameter lxpg_name = new SqlParameter("@xpg_name", SqlDbType.VarChar);
            lxpg_name.Direction = ParameterDirection.Input;
            SqlParameter lxpg_desc = new SqlParameter("@xpg_desc", SqlDbType.VarChar);
            lxpg_desc.Direction = ParameterDirection.Input;
            SqlParameter lpr_id = new SqlParameter("xpg_pr_id", SqlDbType.Int);
            lpr_id.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lxpg_id);
            lSqlCommand.Parameters.Add(lxpg_name);
            lSqlCommand.Parameters.Add(lxpg_desc);
            lSqlCommand.Parameters.Add(lpr_id);

            lSqlCommand.Connection = vrpConnection;

            lxpg_id.Value = vrpPrivilegeGroup.Id;
            lxpg_name.Value = vrpPrivilegeGroup.Name;
            lxpg_desc.Value = vrpPrivilegeGroup.Description;
            lpr_id.Value = vrpPrivilegeGroup.ProgramId;

            // If execution throws, AfterSave is not reached.
            lSqlCommand.ExecuteNonQuery();
            lManagerUtils.AfterSave(lxpg_id);
        }

        /// <summary>
        /// Excluir um ClE_PrivilegeGroup.
        /// </summary>
        private void PrivilegeGroupDelete(SqlConnection vrpConnection, ClE_PrivilegeGroup vrpPrivilegeGroup)
        {
            // Deletion reads only the group's Id from the entity. The affected-row count is not
            // checked, so deleting a group that does not exist raises nothing here unless the
            // procedure itself raises an error.
            SqlCommand lSqlCommand = new SqlCommand("sp_pri_GroupDelete") { CommandType = CommandType.StoredProcedure };

            SqlParameter lxpg_id = new SqlParameter("@xpg_id", SqlDbType.VarChar);
            lxpg_id.Direction = ParameterDirection.Input;

            lSqlCommand.Parameters.Add(lxpg_id);

            lSqlCommand.Connection = vrpConnection;

            lxpg_id.Value = vrpPrivilegeGroup.Id;

            lSqlCommand.ExecuteNonQuery();
        }

        #endregion

        #region Métodos Publicos 2

        /// <summary>
        /// Salva um ClE_PrivilegeGroup.
        /// </summary>
        /// <param name="vrpPrivilegeGroup"></param>
        public void PrivilegeGroupSave(ClE_PrivilegeGroup vrpPrivilegeGroup)
        {
            // Saving always goes through the private PrivilegeGroupUpdate on the shared
            // connection.
            PrivilegeGroupUpdate(Cl_Connection.Connection, vrpPrivilegeGroup);
        }

        /// <summary>
        /// Exclui um ClE_PrivilegeGroup.
        /// </summary>
        /// <param name="vrpPrivilegeGroup"></param>
        public void PrivilegeGroupDelete(ClE_PrivilegeGroup vrpPrivilegeGroup)
        {
            // Overload resolution picks the private two-argument PrivilegeGroupDelete, not this
            // method, so there is no recursion.
            PrivilegeGroupDelete(Cl_Connection.Connection, vrpPrivilegeGroup);
        }
        #endregion

    }
}
