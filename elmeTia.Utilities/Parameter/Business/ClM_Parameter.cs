/*
 * Reads and writes program parameter definitions through SQL Server stored procedures, turning
 * each result row into a ClE_Parameter and sending an entity's fields back as procedure arguments.
 * Each public operation has one overload that takes a SqlConnection and one that passes
 * Cl_Connection.Connection instead, and LoadParameter narrows LoadParameters to at most one row.
 * The user id and name given at construction are the only instance state. UpdateParameter writes
 * them into the entity's audit fields and then picks an insert or an update procedure depending on
 * whether the entity's Id is zero. Every command runs on the connection as given, so that
 * connection must already be open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using elmeTia.Utilities.Parameter.Entity;

namespace elmeTia.Utilities.Parameter.Business
{
    /// <summary>
    /// Business class that loads and saves program parameters in the database.
    /// </summary>
    public class ClM_Parameter
    {
        #region Pola prywatne
        /// <summary>
        /// Name of the user saving the parameters.
        /// </summary>
        readonly string vrcUserName;
        /// <summary>
        /// Id of the user saving the parameters.
        /// </summary>
        readonly int vrcUserId;
        #endregion

        #region Konstruktor
        /// <summary>
        /// Business class that loads and saves program parameters in the database.
        /// </summary>
        /// <param name="vrpUserName"></param>
        /// <param name="vrpUserId"></param>
        public ClM_Parameter(int vrpUserId, string vrpUserName)
        {
            // These two values stay fixed for the life of the instance, and UpdateParameter writes
            // them into the audit fields; the parameterless constructor copies them from
            // Cl_ProgramProperties.User once, so an existing instance does not see a later change
            // there.
            vrcUserName = vrpUserName;
            vrcUserId = vrpUserId;
        }

        /// <summary>
        /// Business class that loads and saves program parameters in the database.
        /// </summary>
        public ClM_Parameter() : this(Cl_ProgramProperties.User.Id, Cl_ProgramProperties.User.FullName) { }
        #endregion

        #region Konfiguracja
        /// <summary>  
        /// Loads the configuration of the program  
        /// </summary>  
        public IEnumerable<ClE_Parameter> LoadParameters(int vrpParameterId, int vrpPrId, string vrpName)
        {
            // Same lookup as the connection overload below, run on Cl_Connection.Connection; the
            // id, program id and name are passed straight through as the procedure's search
            // arguments.
            return LoadParameters(Cl_Connection.Connection, vrpParameterId, vrpPrId, vrpName);
        }

        /// <summary>  
        /// Loads the configuration of the program  
        /// </summary>  
        public ClE_Parameter LoadParameter(int vrpParameterId, int vrpPrId, string vrpName)
        {
            // Runs on Cl_Connection.Connection and has the same at-most-one-row rule as the
            // connection overload of LoadParameter.
            return LoadParameter(Cl_Connection.Connection, vrpParameterId, vrpPrId, vrpName);
        }

        /// <summary>  
        /// Saves the configuration of the program  
        /// </summary>  
        public void UpdateParameter(ClE_Parameter vrpParameter)
        {
            // Saves through Cl_Connection.Connection; the connection overload describes how insert
            // and update are chosen and which entity fields it changes.
            UpdateParameter(Cl_Connection.Connection, vrpParameter);
        }

        /// <summary>
        /// Loads the configuration of the program
        /// </summary>
        public ClE_Parameter LoadParameter(SqlConnection vrpConnection, int vrpParameterId, int vrpProgramId, string vrpName)
        {
            // SingleOrDefault returns the default value when the procedure returns no rows and
            // throws InvalidOperationException when it returns more than one, so the three search
            // values are expected to match at most one parameter.
            return LoadParameters(vrpConnection, vrpParameterId, vrpProgramId, vrpName).SingleOrDefault();
        }

        /// <summary>
        /// Loads the configuration from SQL Server
        /// </summary>
        public IEnumerable<ClE_Parameter> LoadParameters(SqlConnection vrpConnection, int vrpParameterId, int vrpPrId, string vrpName)
        {
            List<ClE_Parameter> vrlListParameter = new List<ClE_Parameter>();
            // sp_par_ParameterLoad receives the id, program id and name as typed input arguments;
            // how it filters on them is decided in the database.
            SqlCommand vrlSqlCommand = new SqlCommand("sp_par_ParameterLoad")
            {
                CommandType = CommandType.StoredProcedure,
            };
            SqlParameter vrlSqlParameter1 = new SqlParameter("@pa_id", SqlDbType.Int);
            vrlSqlParameter1.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter2 = new SqlParameter("@pa_prid", SqlDbType.Int);
            vrlSqlParameter2.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter3 = new SqlParameter("@pa_name", SqlDbType.VarChar);
            vrlSqlParameter3.Direction = ParameterDirection.Input;
            vrlSqlCommand.Parameters.Add(vrlSqlParameter1);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter2);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter3);
            vrlSqlCommand.Connection = vrpConnection;

            //Parametry wyszukiwania
            vrlSqlParameter1.Value = vrpParameterId;
            vrlSqlParameter2.Value = vrpPrId;
            vrlSqlParameter3.Value = vrpName;

            // ExecuteReader needs an open connection, and this method neither opens nor closes it;
            // the using block disposes only the reader, and does so even when a conversion below
            // throws.
            using (SqlDataReader reader = vrlSqlCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Each column is copied only when it is not DBNull, so a null column leaves
                    // the property at the default of a new ClE_Parameter instead of failing in
                    // Convert; a column name absent from the result throws
                    // IndexOutOfRangeException from the reader.
                    ClE_Parameter vrlParameter = new ClE_Parameter();
                    if (reader["pa_id"] != DBNull.Value)
                    {
                        vrlParameter.Id = Convert.ToInt32(reader["pa_id"]);
                    }
                    if (reader["pa_name"] != DBNull.Value)
                    {
                        vrlParameter.Name = Convert.ToString(reader["pa_name"]);
                    }
                    if (reader["pa_defaultvalue"] != DBNull.Value)
                    {
                        vrlParameter.DefaultValue = Convert.ToString(reader["pa_defaultvalue"]);
                    }
                    if (reader["pa_desc"] != DBNull.Value)
                    {
                        vrlParameter.Description = Convert.ToString(reader["pa_desc"]);
                    }
                    if (reader["pa_prid"] != DBNull.Value)
                    {
                        vrlParameter.ProgramId = Convert.ToInt32(reader["pa_prid"]);
                    }
                    if (reader["pa_type"] != DBNull.Value)
                    {
                        // Type, Level and ValueType go through Convert.ToByte, which throws
                        // OverflowException for values outside 0 to 255; this matches the TinyInt
                        // arguments that UpdateParameter sends.
                        vrlParameter.Type = Convert.ToByte(reader["pa_type"]);
                    }
                    if (reader["pa_level"] != DBNull.Value)
                    {
                        vrlParameter.Level = Convert.ToByte(reader["pa_level"]);
                    }
                    if (reader["pa_valuetype"] != DBNull.Value)
                    {
                        vrlParameter.ValueType = Convert.ToByte(reader["pa_valuetype"]);
                    }
                    if (reader["pa_validationrule"] != DBNull.Value)
                    {
                        vrlParameter.ValidationRule = Convert.ToString(reader["pa_validationrule"]);
                    }
                    if (reader["pa_us_idins"] != DBNull.Value)
                    {
                        vrlParameter.UserIdInsert = Convert.ToInt32(reader["pa_us_idins"]);
                    }
                    if (reader["pa_usnameins"] != DBNull.Value)
                    {
                        vrlParameter.UserNameInsert = Convert.ToString(reader["pa_usnameins"]);
                    }
                    if (reader["pa_dateins"] != DBNull.Value)
                    {
                        vrlParameter.DateInsert = Convert.ToDateTime(reader["pa_dateins"]);
                    }
                    if (reader["pa_us_idupd"] != DBNull.Value)
                    {
                        vrlParameter.UserIdUpdate = Convert.ToInt32(reader["pa_us_idupd"]);
                    }
                    if (reader["pa_usnameupd"] != DBNull.Value)
                    {
                        vrlParameter.UserNameUpdate = Convert.ToString(reader["pa_usnameupd"]);
                    }
                    if (reader["pa_dateupd"] != DBNull.Value)
                    {
                        vrlParameter.DateUpdate = Convert.ToDateTime(reader["pa_dateupd"]);
                    }
                    vrlListParameter.Add(vrlParameter);
                }
                reader.Close();
            }
            // The list is fully built before it is returned, so the reader is already closed and
            // callers can enumerate the result more than once without running the procedure again.
            return vrlListParameter;
        }

        /// <summary>
        /// Saves the configuration in SQL Server
        /// </summary>
        public void UpdateParameter(SqlConnection vrpConnection, ClE_Parameter vrpParameter)
        {
            // A zero UserIdInsert is treated as not yet stamped, so the insert audit pair is
            // filled from this instance, while a non-zero value, such as one loaded from
            // pa_us_idins, is kept. Example: a new entity saved by an instance built for user 7
            // gets UserIdInsert 7 and UserIdUpdate 7; saving it again through an instance for user
            // 9 keeps UserIdInsert 7 and sets UserIdUpdate to 9.
            if (vrpParameter.UserIdInsert == 0)
            {
                vrpParameter.UserIdInsert = vrcUserId;
                vrpParameter.UserNameInsert = vrcUserName;
            }

            // The update audit pair is overwritten on every call, and these assignments change the
            // caller's entity before any command runs, so they stay in place even if the database
            // call throws.
            vrpParameter.UserIdUpdate = vrcUserId;
            vrpParameter.UserNameUpdate = vrcUserName;

            SqlCommand vrlSqlCommand = null;
            // Id zero selects sp_par_ParameterSave and any other value selects
            // sp_par_ParameterUpdate; the second Id test further down must agree with this one,
            // because it adds the arguments and reads the result columns specific to each
            // procedure.
            if (vrpParameter.Id == 0)
            {
                vrlSqlCommand = new SqlCommand("sp_par_ParameterSave");
            }
            else
            {
                vrlSqlCommand = new SqlCommand("sp_par_ParameterUpdate");
            }

            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter vrlSqlParameter1 = new SqlParameter("@pa_name", SqlDbType.VarChar);
            vrlSqlParameter1.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter2 = new SqlParameter("@pa_defaultvalue", SqlDbType.VarChar);
            vrlSqlParameter2.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter3 = new SqlParameter("@pa_desc", SqlDbType.VarChar);
            vrlSqlParameter3.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter4 = new SqlParameter("@pa_prid", SqlDbType.Int);
            vrlSqlParameter4.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter5 = new SqlParameter("@pa_type", SqlDbType.TinyInt);
            vrlSqlParameter5.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter6 = new SqlParameter("@pa_level", SqlDbType.TinyInt);
            vrlSqlParameter6.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter7 = new SqlParameter("@pa_valuetype", SqlDbType.TinyInt);
            vrlSqlParameter7.Direction = ParameterDirection.Input;
            SqlParameter vrlSqlParameter8 = new SqlParameter("@pa_validationrule", SqlDbType.VarChar);
            vrlSqlParameter8.Direction = ParameterDirection.Input;

            vrlSqlCommand.Parameters.Add(vrlSqlParameter1);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter2);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter3);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter4);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter5);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter6);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter7);
            vrlSqlCommand.Parameters.Add(vrlSqlParameter8);
            vrlSqlCommand.Connection = vrpConnection;

            vrlSqlParameter1.Value = vrpParameter.Name;
            // DefaultValue and ValidationRule are sent as DBNull.Value when null, and ValueType is
            // too when it has no value, but a null Description is sent as an empty string, so
            // these columns receive different values for a missing entry.
            if (vrpParameter.DefaultValue == null)
            {
                vrlSqlParameter2.Value = DBNull.Value;
            }
            else
            {
                vrlSqlParameter2.Value = vrpParameter.DefaultValue;
            }
            vrlSqlParameter3.Value = vrpParameter.Description ?? String.Empty;
            vrlSqlParameter4.Value = vrpParameter.ProgramId;
            vrlSqlParameter5.Value = vrpParameter.Type;
            vrlSqlParameter6.Value = vrpParameter.Level;
            if (vrpParameter.ValueType.HasValue)
            {
                vrlSqlParameter7.Value = vrpParameter.ValueType.Value;
            }
            else
            {
                vrlSqlParameter7.Value = DBNull.Value;
            }
            if (vrpParameter.ValidationRule == null)
            {
                vrlSqlParameter8.Value = DBNull.Value;
            }
            else
            {
                vrlSqlParameter8.Value = vrpParameter.ValidationRule;
            }

            // The insert branch adds the insert audit pair and reads the generated ID and
            // DateInsert from the first row; the result of Read is not checked, so a procedure
            // that returns no row makes the column read throw.
            if (vrpParameter.Id == 0)
            {
                SqlParameter vrlSqlParameter9 = new SqlParameter("@pa_us_idins", SqlDbType.Int);
                vrlSqlParameter9.Direction = ParameterDirection.Input;
                SqlParameter vrlSqlParameter10 = new SqlParameter("@pa_usnameins", SqlDbType.VarChar);
                vrlSqlParameter10.Direction = ParameterDirection.Input;
                vrlSqlCommand.Parameters.Add(vrlSqlParameter9);
                vrlSqlCommand.Parameters.Add(vrlSqlParameter10);

                vrlSqlParameter9.Value = vrpParameter.UserIdInsert;
                vrlSqlParameter10.Value = vrpParameter.UserNameInsert;

                using (SqlDataReader reader = vrlSqlCommand.ExecuteReader())
                {
                    reader.Read();
                    // The new key is written back into the entity, so a second UpdateParameter
                    // call with the same object takes the update path.
                    vrpParameter.Id = Convert.ToInt32(reader["ID"]);
                    vrpParameter.DateInsert = Convert.ToDateTime(reader["DateInsert"]);
                }
            }
            else
            {
                // The update branch identifies the row by @pa_id, passes the update audit pair set
                // above and takes DateUpdate from the first returned row; DateInsert and the
                // insert audit fields are not sent on this path.
                SqlParameter vrlSqlParameter9 = new SqlParameter("@pa_id", SqlDbType.Int);
                vrlSqlParameter9.Direction = ParameterDirection.Input;
                SqlParameter vrlSqlParameter10 = new SqlParameter("@pa_us_idupd", SqlDbType.Int);
                vrlSqlParameter10.Direction = ParameterDirection.Input;
                SqlParameter vrlSqlParameter11 = new SqlParameter("@pa_usnameupd", SqlDbType.VarChar);
                vrlSqlParameter11.Direction = ParameterDirection.Input;

                vrlSqlCommand.Parameters.Add(vrlSqlParameter9);
                vrlSqlCommand.Parameters.Add(vrlSqlParameter10);
                vrlSqlCommand.Parameters.Add(vrlSqlParameter11);

                vrlSqlParameter9.Value = vrpParameter.Id;
                vrlSqlParameter10.Value = vrpParameter.UserIdUpdate;
                vrlSqlParameter11.Value = vrpParameter.UserNameUpdate;

                using (SqlDataReader reader = vrlSqlCommand.ExecuteReader())
                {
                    reader.Read();
                    vrpParameter.DateUpdate = Convert.ToDateTime(reader["DateUpdate"]);
                }
            }
        }


        #endregion
    }
}
