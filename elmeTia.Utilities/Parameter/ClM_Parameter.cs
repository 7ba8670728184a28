/*
 * Reads and writes named parameter records through the stored procedures sp_prm_ParameterLoad,
 * sp_prm_ParameterUpdate and sp_prm_ParameterInsert, mapping result columns onto ClE_Parameter.
 * Loading one parameter, updating and inserting each have two forms. One takes a connection string
 * and opens and disposes its own SqlConnection. The other takes an SqlConnection that the caller
 * must already have opened and that stays open. The first two methods take no connection and pass
 * Cl_Connection.Connection to whichever overload matches its type. Saving goes through
 * UpdateParameter, which stamps the audit user fields on the passed object and then either updates
 * the existing row or, when Id is 0, hands off to InsertParameter, which writes the new row's id
 * back into the object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace elmeTia.Utilities.Parameter.Obsolete
{

    [Obsolete("1.0.1.3 - korzystać z elmeTia.Utilities.Cl_ParameterBase")]
    public static class ClM_Parameter
    {

        #region staticPublics

        /// <summary>
        /// Returns null instead of an empty object when nothing was found. The inner overload
        /// leaves Id at 0 when the procedure returns no row, or a row whose pa_id is null, and that
        /// 0 is what is tested here. For example, an unknown name gives Id 0 and so null.
        /// </summary>
        public static ClE_Parameter LoadParameter(int vrpPrId, string vrpName)
        {
            ClE_Parameter rE_parameter = LoadParameter(Cl_Connection.Connection, vrpPrId, vrpName);

            if (rE_parameter.Id == 0)
                rE_parameter = null;

            return rE_parameter;
        }

        /// <summary>
        /// Saves through Cl_Connection.Connection; the overloads below do the audit stamping and
        /// choose between insert and update.
        /// </summary>
        public static void UpdateParameter(ClE_Parameter vrpParameter)
        {
            UpdateParameter(Cl_Connection.Connection, vrpParameter);
        }

        #endregion

        #region staticPublicsWithSqlConnectionString

        /// <summary>
        /// Opens and disposes its own connection, so it can be called without any connection being
        /// open. Unlike the overload without a connection, it never returns null: when no row comes
        /// back, the result is a fresh ClE_Parameter with Id 0 and every other property at its
        /// default.
        /// </summary>
        public static ClE_Parameter LoadParameter(string vrpConnectionString, int vrpPrId, string vrpName)
        {

            // Created up front so the method returns an object even when no row matches.
            ClE_Parameter rE_parameter = new ClE_Parameter();

            // The command is built before the connection exists and is attached to it inside the
            // using block. Parameter values are set only after opening, which works because they
            // only need to be in place before ExecuteReader.
            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterLoad");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            // VarChar with no explicit size; SqlClient takes the size from the value assigned
            // below.
            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);


            // The using block closes the connection even when Open or ExecuteReader throws.
            using (SqlConnection pSqlConnection = new SqlConnection(vrpConnectionString))
            {

                pSqlCommand.Connection = pSqlConnection;

                pSqlConnection.Open();

                pSqlParameter_pa_prid.Value = vrpPrId;
                pSqlParameter_pa_name.Value = vrpName;


                using (SqlDataReader pSqlDataReader = pSqlCommand.ExecuteReader())
                {
                    // Only the first row is mapped; if the procedure matches several rows, the one
                    // it returns first wins.
                    while (pSqlDataReader.Read())
                    {

                        // Each column is checked against DBNull before conversion because
                        // Convert.ToInt32 and Convert.ToDateTime throw on DBNull. A null column
                        // leaves the property at its default: 0 for Id and PrId, null for the
                        // rest.
                        if (pSqlDataReader["pa_id"] != DBNull.Value)
                            rE_parameter.Id = Convert.ToInt32(pSqlDataReader["pa_id"]);

                        if (pSqlDataReader["pa_nazwa"] != DBNull.Value)
                            rE_parameter.Name = Convert.ToString(pSqlDataReader["pa_nazwa"]);

                        // The value column is stored as the reader returns it, with no conversion,
                        // so its type follows the column's SQL type.
                        if (pSqlDataReader["pa_wartosc"] != DBNull.Value)
                            rE_parameter.Value = pSqlDataReader["pa_wartosc"];

                        if (pSqlDataReader["pa_opis"] != DBNull.Value)
                            rE_parameter.Description = Convert.ToString(pSqlDataReader["pa_opis"]);

                        if (pSqlDataReader["pa_prid"] != DBNull.Value)
                            rE_parameter.PrId = Convert.ToInt32(pSqlDataReader["pa_prid"]);

                        if (pSqlDataReader["pa_uz_idins"] != DBNull.Value)
                            rE_parameter.UserIdInsert = Convert.ToInt32(pSqlDataReader["pa_uz_idins"]);

                        if (pSqlDataReader["pa_uznazwains"] != DBNull.Value)
                            rE_parameter.UserNameInsert = Convert.ToString(pSqlDataReader["pa_uznazwains"]);

                        if (pSqlDataReader["pa_datains"] != DBNull.Value)
                            rE_parameter.DataInsert = Convert.ToDateTime(pSqlDataReader["pa_datains"]);

                        if (pSqlDataReader["pa_uz_idupd"] != DBNull.Value)
                            rE_parameter.UserIdUpdate = Convert.ToInt32(pSqlDataReader["pa_uz_idupd"]);

                        if (pSqlDataReader["pa_uznazwaupd"] != DBNull.Value)
                            rE_parameter.UserNameUpdate = Convert.ToString(pSqlDataReader["pa_uznazwaupd"]);

                        if (pSqlDataReader["pa_dataupd"] != DBNull.Value)
                            rE_parameter.DataUpdate = Convert.ToDateTime(pSqlDataReader["pa_dataupd"]);

                        // Leaves the loop after one row. Without this, later rows would overwrite
                        // fields, but only the fields that are not null in those rows, mixing
                        // values from different rows.
                        break;
                    }

                    pSqlDataReader.Close();
                }

            }

            return rE_parameter;
        }

        #endregion

        #region staticPublicsWithSqlConnection

        /// <summary>
        /// Same mapping as the connection-string overload, but on a connection the caller owns. It
        /// must already be open, since ExecuteReader on a closed SqlConnection throws, and it stays
        /// open afterwards.
        /// </summary>
        public static ClE_Parameter LoadParameter(SqlConnection vrpConnection, int vrpPrId, string vrpName)
        {

            ClE_Parameter rE_parameter = new ClE_Parameter();

            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterLoad");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);
            pSqlCommand.Connection = vrpConnection;

            pSqlParameter_pa_prid.Value = vrpPrId;
            pSqlParameter_pa_name.Value = vrpName;


            // Disposing the reader at the end of this block matters on a shared connection:
            // without multiple active result sets, another command on that connection fails while
            // a reader is still open.
            using (SqlDataReader pSqlDataReader = pSqlCommand.ExecuteReader())
            {
                while (pSqlDataReader.Read())
                {

                    if (pSqlDataReader["pa_id"] != DBNull.Value)
                        rE_parameter.Id = Convert.ToInt32(pSqlDataReader["pa_id"]);

                    if (pSqlDataReader["pa_nazwa"] != DBNull.Value)
                        rE_parameter.Name = Convert.ToString(pSqlDataReader["pa_nazwa"]);

                    if (pSqlDataReader["pa_wartosc"] != DBNull.Value)
                        rE_parameter.Value = pSqlDataReader["pa_wartosc"];

                    if (pSqlDataReader["pa_opis"] != DBNull.Value)
                        rE_parameter.Description = Convert.ToString(pSqlDataReader["pa_opis"]);

                    if (pSqlDataReader["pa_prid"] != DBNull.Value)
                        rE_parameter.PrId = Convert.ToInt32(pSqlDataReader["pa_prid"]);

                    if (pSqlDataReader["pa_uz_idins"] != DBNull.Value)
                        rE_parameter.UserIdInsert = Convert.ToInt32(pSqlDataReader["pa_uz_idins"]);

                    if (pSqlDataReader["pa_uznazwains"] != DBNull.Value)
                        rE_parameter.UserNameInsert = Convert.ToString(pSqlDataReader["pa_uznazwains"]);

                    if (pSqlDataReader["pa_datains"] != DBNull.Value)
                        rE_parameter.DataInsert = Convert.ToDateTime(pSqlDataReader["pa_datains"]);

                    if (pSqlDataReader["pa_uz_idupd"] != DBNull.Value)
                        rE_parameter.UserIdUpdate = Convert.ToInt32(pSqlDataReader["pa_uz_idupd"]);

                    if (pSqlDataReader["pa_uznazwaupd"] != DBNull.Value)
                        rE_parameter.UserNameUpdate = Convert.ToString(pSqlDataReader["pa_uznazwaupd"]);

                    if (pSqlDataReader["pa_dataupd"] != DBNull.Value)
                        rE_parameter.DataUpdate = Convert.ToDateTime(pSqlDataReader["pa_dataupd"]);

                    break;
                }

                pSqlDataReader.Close();
            }

            return rE_parameter;
        }

        /// <summary>
        /// Returns every row the load procedure yields for the given PrId and name, one new object
        /// per row, instead of just the first. No rows give an empty list, never null.
        /// </summary>
        public static IEnumerable<ClE_Parameter> LoadParameters(SqlConnection vrpConnection, int vrpPrId, string vrpName)
        {
            List<ClE_Parameter> rE_parameterList = new List<ClE_Parameter>();


            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterLoad");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);
            pSqlCommand.Connection = vrpConnection;

            pSqlParameter_pa_prid.Value = vrpPrId;
            pSqlParameter_pa_name.Value = vrpName;


            using (SqlDataReader pSqlDataReader = pSqlCommand.ExecuteReader())
            {
                // Unlike the single loaders there is no break, so every row is mapped.
                while (pSqlDataReader.Read())
                {

                    // A new object per row is needed; reusing one instance would make every list
                    // entry the same object holding the last row's values.
                    ClE_Parameter rE_parameter = new ClE_Parameter();

                    if (pSqlDataReader["pa_id"] != DBNull.Value)
                        rE_parameter.Id = Convert.ToInt32(pSqlDataReader["pa_id"]);

                    if (pSqlDataReader["pa_nazwa"] != DBNull.Value)
                        rE_parameter.Name = Convert.ToString(pSqlDataReader["pa_nazwa"]);

                    if (pSqlDataReader["pa_wartosc"] != DBNull.Value)
                        rE_parameter.Value = pSqlDataReader["pa_wartosc"];

                    if (pSqlDataReader["pa_opis"] != DBNull.Value)
                        rE_parameter.Description = Convert.ToString(pSqlDataReader["pa_opis"]);

                    if (pSqlDataReader["pa_prid"] != DBNull.Value)
                        rE_parameter.PrId = Convert.ToInt32(pSqlDataReader["pa_prid"]);

                    if (pSqlDataReader["pa_uz_idins"] != DBNull.Value)
                        rE_parameter.UserIdInsert = Convert.ToInt32(pSqlDataReader["pa_uz_idins"]);

                    if (pSqlDataReader["pa_uznazwains"] != DBNull.Value)
                        rE_parameter.UserNameInsert = Convert.ToString(pSqlDataReader["pa_uznazwains"]);

                    if (pSqlDataReader["pa_datains"] != DBNull.Value)
                        rE_parameter.DataInsert = Convert.ToDateTime(pSqlDataReader["pa_datains"]);

                    if (pSqlDataReader["pa_uz_idupd"] != DBNull.Value)
                        rE_parameter.UserIdUpdate = Convert.ToInt32(pSqlDataReader["pa_uz_idupd"]);

                    if (pSqlDataReader["pa_uznazwaupd"] != DBNull.Value)
                        rE_parameter.UserNameUpdate = Convert.ToString(pSqlDataReader["pa_uznazwaupd"]);

                    if (pSqlDataReader["pa_dataupd"] != DBNull.Value)
                        rE_parameter.DataUpdate = Convert.ToDateTime(pSqlDataReader["pa_dataupd"]);


                    rE_parameterList.Add(rE_parameter);
                }

                pSqlDataReader.Close();
            }

            // The List is returned typed as IEnumerable. It is already fully built and the reader
            // is closed, so enumerating it later does no database work and the connection can be
            // reused at once.
            return rE_parameterList;
        }

        #endregion

        #region privates

        /// <summary>
        /// Saves vrpParameter and changes it first. The insert stamp is set only while UserIdInsert
        /// is null, so a loaded record keeps its original inserter, while the update stamp is
        /// overwritten on every call. Both stamps come from Cl_ProgramProperties.User.
        /// </summary>
        public static void UpdateParameter(string vrpConnectionString, ClE_Parameter vrpParameter)
        {
            if (vrpParameter.UserIdInsert == null)
            {
                vrpParameter.UserIdInsert = Cl_ProgramProperties.User.Id;
                vrpParameter.UserNameInsert = Cl_ProgramProperties.User.FullName;
            }

            vrpParameter.UserIdUpdate = Cl_ProgramProperties.User.Id;
            vrpParameter.UserNameUpdate = Cl_ProgramProperties.User.FullName;

            // Id 0 means the record is not stored yet. Example: new ClE_Parameter("x", "1", "d",
            // 5) has Id 0 and UserIdInsert null, so both stamps get the same user, InsertParameter
            // runs and sets Id, and a second call with that object then takes the update path.
            if (vrpParameter.Id == 0)
            {
                InsertParameter(vrpConnectionString, vrpParameter);
                return;
            }


            // The update sends the row id and the editable fields; the insert audit fields are not
            // passed, so only the update user reaches the procedure.
            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterUpdate");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter pSqlParameter_pa_id = new SqlParameter("@pa_id", System.Data.SqlDbType.Int);
            pSqlParameter_pa_id.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_value = new SqlParameter("@pa_value", System.Data.SqlDbType.Text);
            pSqlParameter_pa_value.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_description = new SqlParameter("@pa_description", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_description.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_id = new SqlParameter("@uz_id", System.Data.SqlDbType.Int);
            pSqlParameter_uz_id.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_name = new SqlParameter("@uzname", System.Data.SqlDbType.VarChar);
            pSqlParameter_uz_name.Direction = System.Data.ParameterDirection.Input;


            pSqlCommand.Parameters.Add(pSqlParameter_pa_id);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_value);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_description);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_id);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_name);


            // A new connection is opened for each call and disposed at the end of the block, even
            // if ExecuteNonQuery throws.
            using (SqlConnection pSqlConnection = new SqlConnection(vrpConnectionString))
            {

                pSqlCommand.Connection = pSqlConnection;

                pSqlConnection.Open();

                pSqlParameter_pa_id.Value = vrpParameter.Id;
                pSqlParameter_pa_name.Value = vrpParameter.Name;
                // Value is passed as whatever object it holds; a value loaded earlier keeps the
                // type the reader gave it.
                pSqlParameter_pa_value.Value = vrpParameter.Value;
                pSqlParameter_pa_description.Value = vrpParameter.Description;
                pSqlParameter_pa_prid.Value = vrpParameter.PrId;
                // @uz_id and @uzname carry the update user here; InsertParameter fills the same
                // names with the insert user.
                pSqlParameter_uz_id.Value = vrpParameter.UserIdUpdate;
                pSqlParameter_uz_name.Value = vrpParameter.UserNameUpdate;

                pSqlCommand.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Same flow as the connection-string overload, on a caller-owned connection that must
        /// already be open. An insert is passed to the SqlConnection form of InsertParameter, so
        /// both paths use the same connection.
        /// </summary>
        public static void UpdateParameter(SqlConnection vrpConnection, ClE_Parameter vrpParameter)
        {
            if (vrpParameter.UserIdInsert == null)
            {
                vrpParameter.UserIdInsert = Cl_ProgramProperties.User.Id;
                vrpParameter.UserNameInsert = Cl_ProgramProperties.User.FullName;
            }

            vrpParameter.UserIdUpdate = Cl_ProgramProperties.User.Id;
            vrpParameter.UserNameUpdate = Cl_ProgramProperties.User.FullName;

            if (vrpParameter.Id == 0)
            {
                InsertParameter(vrpConnection, vrpParameter);
                return;
            }

            // The command is built only on the update path; on an insert the method has already
            // returned.
            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterUpdate");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter pSqlParameter_pa_id = new SqlParameter("@pa_id", System.Data.SqlDbType.Int);
            pSqlParameter_pa_id.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_value = new SqlParameter("@pa_value", System.Data.SqlDbType.Text);
            pSqlParameter_pa_value.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_description = new SqlParameter("@pa_description", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_description.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_id = new SqlParameter("@uz_id", System.Data.SqlDbType.Int);
            pSqlParameter_uz_id.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_name = new SqlParameter("@uzname", System.Data.SqlDbType.VarChar);
            pSqlParameter_uz_name.Direction = System.Data.ParameterDirection.Input;


            pSqlCommand.Parameters.Add(pSqlParameter_pa_id);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_value);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_description);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_id);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_name);
            pSqlCommand.Connection = vrpConnection;

            pSqlParameter_pa_id.Value = vrpParameter.Id;
            pSqlParameter_pa_name.Value = vrpParameter.Name;
            pSqlParameter_pa_value.Value = vrpParameter.Value;
            pSqlParameter_pa_description.Value = vrpParameter.Description;
            pSqlParameter_pa_prid.Value = vrpParameter.PrId;
            pSqlParameter_uz_id.Value = vrpParameter.UserIdUpdate;
            pSqlParameter_uz_name.Value = vrpParameter.UserNameUpdate;

            pSqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes a new row and copies the id returned by the procedure into vrpParameter.Id, so
        /// the caller's object can afterwards be saved again as an update. Called only from
        /// UpdateParameter, after the audit fields are stamped.
        /// </summary>
        private static void InsertParameter(string vrpConnectionString, ClE_Parameter vrpParameter)
        {
            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterInsert");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;


            // Output direction: the procedure supplies the new row's id through this parameter,
            // which is read back after execution.
            SqlParameter pSqlParameter_pa_id = new SqlParameter("@pa_id", System.Data.SqlDbType.Int);
            pSqlParameter_pa_id.Direction = System.Data.ParameterDirection.Output;

            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_value = new SqlParameter("@pa_value", System.Data.SqlDbType.Text);
            pSqlParameter_pa_value.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_description = new SqlParameter("@pa_description", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_description.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_id = new SqlParameter("@uz_id", System.Data.SqlDbType.Int);
            pSqlParameter_uz_id.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_name = new SqlParameter("@uzname", System.Data.SqlDbType.VarChar);
            pSqlParameter_uz_name.Direction = System.Data.ParameterDirection.Input;


            pSqlCommand.Parameters.Add(pSqlParameter_pa_id);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_value);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_description);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_id);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_name);

            using (SqlConnection pSqlConnection = new SqlConnection(vrpConnectionString))
            {

                pSqlCommand.Connection = pSqlConnection;

                pSqlConnection.Open();

                // @pa_id is an output parameter; the object's Id is later taken from this
                // parameter after execution, not from the value assigned here.
                pSqlParameter_pa_id.Value = vrpParameter.Id;
                pSqlParameter_pa_name.Value = vrpParameter.Name;
                pSqlParameter_pa_value.Value = vrpParameter.Value;
                pSqlParameter_pa_description.Value = vrpParameter.Description;
                pSqlParameter_pa_prid.Value = vrpParameter.PrId;
                // The insert user, not the update user, is sent under @uz_id and @uzname.
                pSqlParameter_uz_id.Value = vrpParameter.UserIdInsert;
                pSqlParameter_uz_name.Value = vrpParameter.UserNameInsert;

                pSqlCommand.ExecuteNonQuery();

                // Output values can be read only after ExecuteNonQuery has completed. If the
                // procedure leaves @pa_id null, Convert.ToInt32 throws on DBNull and Id stays 0.
                vrpParameter.Id = Convert.ToInt32(pSqlParameter_pa_id.Value);
            }
        }

        /// <summary>
        /// Same insert as above, on a caller-owned connection that is already open and stays open
        /// afterwards.
        /// </summary>
        private static void InsertParameter(SqlConnection vrpConnection, ClE_Parameter vrpParameter)
        {
            SqlCommand pSqlCommand = new SqlCommand("sp_prm_ParameterInsert");
            pSqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter pSqlParameter_pa_id = new SqlParameter("@pa_id", System.Data.SqlDbType.Int);
            pSqlParameter_pa_id.Direction = System.Data.ParameterDirection.Output;

            SqlParameter pSqlParameter_pa_name = new SqlParameter("@pa_name", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_name.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_value = new SqlParameter("@pa_value", System.Data.SqlDbType.Text);
            pSqlParameter_pa_value.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_description = new SqlParameter("@pa_description", System.Data.SqlDbType.VarChar);
            pSqlParameter_pa_description.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_pa_prid = new SqlParameter("@pa_prid", System.Data.SqlDbType.Int);
            pSqlParameter_pa_prid.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_id = new SqlParameter("@uz_id", System.Data.SqlDbType.Int);
            pSqlParameter_uz_id.Direction = System.Data.ParameterDirection.Input;

            SqlParameter pSqlParameter_uz_name = new SqlParameter("@uzname", System.Data.SqlDbType.VarChar);
            pSqlParameter_uz_name.Direction = System.Data.ParameterDirection.Input;


            pSqlCommand.Parameters.Add(pSqlParameter_pa_id);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_name);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_value);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_description);
            pSqlCommand.Parameters.Add(pSqlParameter_pa_prid);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_id);
            pSqlCommand.Parameters.Add(pSqlParameter_uz_name);
            pSqlCommand.Connection = vrpConnection;

            pSqlParameter_pa_id.Value = vrpParameter.Id;
            pSqlParameter_pa_name.Value = vrpParameter.Name;
            pSqlParameter_pa_value.Value = vrpParameter.Value;
            pSqlParameter_pa_description.Value = vrpParameter.Description;
            pSqlParameter_pa_prid.Value = vrpParameter.PrId;
            pSqlParameter_uz_id.Value = vrpParameter.UserIdInsert;
            pSqlParameter_uz_name.Value = vrpParameter.UserNameInsert;

            pSqlCommand.ExecuteNonQuery();

            // The new id is copied back here as well; the null case behaves as in the
            // connection-string overload.
            vrpParameter.Id = Convert.ToInt32(pSqlParameter_pa_id.Value);
        }


        #endregion

    }


}
