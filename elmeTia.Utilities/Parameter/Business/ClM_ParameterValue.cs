/*
 * Reads and writes stored parameter values, each with a parameter id, user id and workstation,
 * through SQL Server stored procedures, following the same pattern as ClM_Parameter. Overloads
 * without a connection pass Cl_Connection.Connection, LoadParameter narrows LoadParameters to one
 * row, and UpdateParameter picks an insert or an update procedure depending on whether Id is zero.
 * Unlike ClM_Parameter, this class holds no state and reads the audit user from
 * Cl_ProgramProperties.User on each save. Rows are mapped to ClE_ParameterValue with DBNull
 * columns skipped, and every command runs on a connection that must already be open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using elmeTia.Utilities.Parameter.Entity;

namespace elmeTia.Utilities.Parameter.Business
{
    public class ClM_ParameterValue
    {
        public ClE_ParameterValue LoadParameter(int vrpId, int vrpParameterId, int vrpUserId, string vrpWorkstationId)
        {
            // Only this overload turns a loaded row whose Id is still 0 into null, so such a row
            // counts as not found here, while the connection overload returns it unchanged.
            var parameter = LoadParameter(Cl_Connection.Connection, vrpId, vrpParameterId, vrpUserId, vrpWorkstationId);
            if (parameter == null || parameter.Id == 0) parameter = null;
            return parameter;
        }

        /// <summary>  
        /// Saves the configuration of the program  
        /// </summary>  
        public void UpdateParameter(ClE_ParameterValue vrpParameter)
        {
            UpdateParameter(Cl_Connection.Connection, vrpParameter);
        }

        /// <summary>
        /// Loads the configuration of the program
        /// </summary>
        public ClE_ParameterValue LoadParameter(SqlConnection vrpConnection, int vrpId, int vrpParameterId, int vrpUserId, string vrpWorkstationId)
        {
            // Returns null when nothing matches and throws InvalidOperationException when the
            // procedure returns more than one row, so the four search values should identify a
            // single stored value.
            return LoadParameters(vrpConnection, vrpId, vrpParameterId, vrpUserId, vrpWorkstationId).SingleOrDefault();
        }

        /// <summary>  
        /// Loads the configuration of the program  
        /// </summary>  
        public IEnumerable<ClE_ParameterValue> LoadParameters(int vrpId, int vrpParameterId, int vrpUserId, string vrpWorkstationId)
        {
            return LoadParameters(Cl_Connection.Connection, vrpId, vrpParameterId, vrpUserId, vrpWorkstationId);
        }

        /// <summary>
        /// Loads the configuration from SQL Server
        /// </summary>
        public IEnumerable<ClE_ParameterValue> LoadParameters(SqlConnection vrpConnection, int vrpId, int vrpParameterId, int vrpUserId, string vrpWorkstationId)
        {
            List<ClE_ParameterValue> vrlListParameter = new List<ClE_ParameterValue>();
            // sp_par_ParameterValueLoad receives the value id, parameter id, user id and
            // workstation as inputs; the filtering rules live in the procedure.
            SqlCommand vrlSqlCommand = new SqlCommand("sp_par_ParameterValueLoad")
            {
                CommandType = CommandType.StoredProcedure,
            };
            SqlParameter vrlSqlParameter1 = new SqlParameter("@pv_id", SqlDbType.Int);
            vrlSqlParameter1.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter2 = new SqlParameter("@pv_pa_id", SqlDbType.Int);
            vrlSqlParameter2.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter3 = new SqlParameter("@pv_userid", SqlDbType.Int);
            vrlSqlParameter3.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter4 = new SqlParameter("@pv_workstation", SqlDbType.VarChar);
            vrlSqlParameter4.Direction = ParameterDirection.Input;
            vrlSqlCommand.Parameters.Add(vrlSqlParameter1);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter2);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter3);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter4);
            vrlSqlCommand.Connection = vrpConnection;

            //Parametry wyszukiwania
            vrlSqlParameter1.Value = vrpId;
            vrlSqlParameter2.Value = vrpParameterId;
            vrlSqlParameter3.Value = vrpUserId;
            vrlSqlParameter4.Value = vrpWorkstationId;

            // The using block disposes the reader even if a conversion throws, and the connection
            // is left as the caller supplied it.
            using (SqlDataReader reader = vrlSqlCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    ClE_ParameterValue vrlParameter = new ClE_ParameterValue();
                    // Each column is copied only when it is not DBNull, so the property otherwise
                    // keeps the default of a new ClE_ParameterValue; a missing column name throws
                    // IndexOutOfRangeException from the reader.
                    if (reader["pv_id"] != DBNull.Value)
                    {
                        vrlParameter.Id = Convert.ToInt32(reader["pv_id"]);
                    }
                    if (reader["pv_pa_id"] != DBNull.Value)
                    {
                        vrlParameter.ParameterId = Convert.ToInt32(reader["pv_pa_id"]);
                    }
                    if (reader["pv_value"] != DBNull.Value)
                    {
                        vrlParameter.Value = Convert.ToString(reader["pv_value"]);
                    }
                    if (reader["pv_userid"] != DBNull.Value)
                    {
                        vrlParameter.UserId = Convert.ToInt32(reader["pv_userid"]);
                    }
                    if (reader["pv_workstation"] != DBNull.Value)
                    {
                        vrlParameter.Workstation = Convert.ToString(reader["pv_workstation"]);
                    }
                    if (reader["pv_us_idins"] != DBNull.Value)
                    {
                        vrlParameter.UserIdInsert = Convert.ToInt32(reader["pv_us_idins"]);
                    }
                    if (reader["pv_usnameins"] != DBNull.Value)
                    {
                        vrlParameter.UserNameInsert = Convert.ToString(reader["pv_usnameins"]);
                    }
                    if (reader["pv_dateins"] != DBNull.Value)
                    {
                        vrlParameter.DateInsert = Convert.ToDateTime(reader["pv_dateins"]);
                    }
                    if (reader["pv_us_idupd"] != DBNull.Value)
                    {
                        vrlParameter.UserIdUpdate = Convert.ToInt32(reader["pv_us_idupd"]);
                    }
                    if (reader["pv_usnameupd"] != DBNull.Value)
                    {
                        vrlParameter.UserNameUpdate = Convert.ToString(reader["pv_usnameupd"]);
                    }
                    if (reader["pv_dateupd"] != DBNull.Value)
                    {
                        vrlParameter.DateUpdate = Convert.ToDateTime(reader["pv_dateupd"]);
                    }
                    vrlListParameter.Add(vrlParameter);
                }
                reader.Close();
            }
            // The list is fully built before it is returned, so enumerating it again does not
            // rerun the procedure.
            return vrlListParameter;
        }

        /// <summary>
        /// Saves the configuration in SQL Server
        /// </summary>
        public void UpdateParameter(SqlConnection vrpConnection, ClE_ParameterValue vrpParameter)
        {
            // The audit identity comes from Cl_ProgramProperties.User at call time rather than
            // from an instance field; an entity with UserIdInsert 0 gets the insert pair filled,
            // and the update pair is overwritten on every save, changing the caller's object
            // before the command runs.
            if (vrpParameter.UserIdInsert == 0)
            {
                vrpParameter.UserIdInsert = Cl_ProgramProperties.User.Id;
                vrpParameter.UserNameInsert = Cl_ProgramProperties.User.FullName;
            }

            vrpParameter.UserIdUpdate = Cl_ProgramProperties.User.Id;
            vrpParameter.UserNameUpdate = Cl_ProgramProperties.User.FullName;

            SqlCommand vrlSqlCommand = null;
            // Id 0 selects sp_par_ParameterValueSave and any other value selects
            // sp_par_ParameterValueUpdate; the matching branch below adds the extra arguments each
            // procedure takes, so both tests must stay in step.
            if (vrpParameter.Id == 0)
            {
                vrlSqlCommand = new SqlCommand("sp_par_ParameterValueSave");
            }
            else
            {
                vrlSqlCommand = new SqlCommand("sp_par_ParameterValueUpdate");
            }

            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter vrlSqlParameter1 = new SqlParameter("@pv_pa_id", SqlDbType.Int);
            vrlSqlParameter1.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter2 = new SqlParameter("@pv_value", SqlDbType.VarChar);
            vrlSqlParameter2.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter3 = new SqlParameter("@pv_userid", SqlDbType.Int);
            vrlSqlParameter3.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter4 = new SqlParameter("@pv_workstation", SqlDbType.VarChar);
            vrlSqlParameter4.Direction = ParameterDirection.Input;

            vrlSqlCommand.Parameters.Add(vrlSqlParameter1);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter2);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter3);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter4);
            vrlSqlCommand.Connection = vrpConnection;

            vrlSqlParameter1.Value = vrpParameter.ParameterId;
            // A null Value is passed as DBNull.Value rather than as a null reference.
            if (vrpParameter.Value == null)
            {
                vrlSqlParameter2.Value = DBNull.Value;
            }
            else
            {
                vrlSqlParameter2.Value = vrpParameter.Value;
            }
            vrlSqlParameter3.Value = vrpParameter.UserId;
            vrlSqlParameter4.Value = vrpParameter.Workstation;

            // The insert path sends the insert audit pair and reads the new ID and DateInsert from
            // the first row; the result of Read is not checked, so a procedure that returns no row
            // makes the column read throw.
            if (vrpParameter.Id == 0)
            {
                SqlParameter vrlSqlParameter5 = new SqlParameter("@pv_us_idins", SqlDbType.Int);
                vrlSqlParameter5.Direction = ParameterDirection.Input;
                SqlParameter vrlSqlParameter6 = new SqlParameter("@pv_usnameins", SqlDbType.VarChar);
                vrlSqlParameter6.Direction = ParameterDirection.Input;
                vrlSqlCommand.Parameters.Add(vrlSqlParameter5);
                vrlSqlCommand.Parameters.Add(vrlSqlParameter6);

                vrlSqlParameter5.Value = vrpParameter.UserIdInsert;
                vrlSqlParameter6.Value = vrpParameter.UserNameInsert;

                using (SqlDataReader reader = vrlSqlCommand.ExecuteReader())
                {
                    reader.Read();
                    // Writing the generated ID back means a second save of the same object goes
                    // through sp_par_ParameterValueUpdate. For example, if the procedure returns
                    // ID 15, the next UpdateParameter call sends @pv_id 15 with the current user
                    // as the update pair.
                    vrpParameter.Id = Convert.ToInt32(reader["ID"]);
                    vrpParameter.DateInsert = Convert.ToDateTime(reader["DateInsert"]);
                }
            }
            else
            {
                // The update path identifies the row by @pv_id, sends the update audit pair and
                // stores the returned DateUpdate; the insert audit fields are not sent on this
                // path.
                SqlParameter vrlSqlParameter5 = new SqlParameter("@pv_id", SqlDbType.Int);
                vrlSqlParameter5.Direction = ParameterDirection.Input;
                SqlParameter vrlSqlParameter6 = new SqlParameter("@pv_us_idupd", SqlDbType.Int);
                vrlSqlParameter6.Direction = ParameterDirection.Input;
                SqlParameter vrlSqlParameter7 = new SqlParameter("@pv_usnameupd", SqlDbType.VarChar);
                vrlSqlParameter7.Direction = ParameterDirection.Input;

                vrlSqlCommand.Parameters.Add(vrlSqlParameter5);
                vrlSqlCommand.Parameters.Add(vrlSqlParameter6);
                vrlSqlCommand.Parameters.Add(vrlSqlParameter7);

                vrlSqlParameter5.Value = vrpParameter.Id;
                vrlSqlParameter6.Value = vrpParameter.UserIdUpdate;
                vrlSqlParameter7.Value = vrpParameter.UserNameUpdate;

                using (SqlDataReader reader = vrlSqlCommand.ExecuteReader())
                {
                    reader.Read();
                    vrpParameter.DateUpdate = Convert.ToDateTime(reader["DateUpdate"]);
                }
            }
        }
    }
}
