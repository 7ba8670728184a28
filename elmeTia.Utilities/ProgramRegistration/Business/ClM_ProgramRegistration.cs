/*
 * Reads and writes program registration records and their history rows through SQL Server stored
 * procedures. Each operation has one overload that takes a SqlConnection, which must already be
 * open, and one that uses Cl_Connection.Connection. Save sends the record's Id as an input-output
 * parameter and writes the returned value back onto the entity. AddToHistory links a history row
 * to a registration through that same Id. Loads map each reader row to a new entity and leave a
 * property at its default when its column is NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using elmeTia.Utilities.ProgramRegistration.Entity;

namespace elmeTia.Utilities.ProgramRegistration.Business
{
    public class ClM_ProgramRegistration
    {
        /// <summary>
        /// Stores a registration through sp_pre_ProgramRegistrationSave and refreshes the entity's
        /// Id from the procedure's output.
        /// </summary>
        public void ProgramRegistrationSave(SqlConnection vrpConnection, ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand vrlSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationSave");
            SqlParameter vrlPreId = new SqlParameter("@pre_id", SqlDbType.Int);
            // InputOutput lets the procedure read the current Id and hand back the stored one in
            // the same parameter.
            vrlPreId.Direction = ParameterDirection.InputOutput;
            SqlParameter vrlPrePrId = new SqlParameter("@pre_prid", SqlDbType.Int);
            vrlPrePrId.Direction = ParameterDirection.Input;
            // The VarChar parameters here have no size, so ADO.NET infers it from each assigned
            // string value.
            SqlParameter vrlPreAppFrameVer = new SqlParameter("@pre_appframver", SqlDbType.VarChar);
            vrlPreAppFrameVer.Direction = ParameterDirection.Input;
            SqlParameter vrlPreProgramName = new SqlParameter("@pre_programname", SqlDbType.VarChar);
            vrlPreProgramName.Direction = ParameterDirection.Input;
            SqlParameter vrlPreProgramVer = new SqlParameter("@pre_programver", SqlDbType.VarChar);
            vrlPreProgramVer.Direction = ParameterDirection.Input;
            SqlParameter vrlPreLicense = new SqlParameter("@pre_license", SqlDbType.VarChar);
            vrlPreLicense.Direction = ParameterDirection.Input;
            SqlParameter vrlPreScriptsVer = new SqlParameter("@pre_scriptsver", SqlDbType.VarChar);
            vrlPreScriptsVer.Direction = ParameterDirection.Input;
            // The order within the collection does not matter, because SqlClient passes stored
            // procedure parameters by name.
            vrlSqlCommand.Parameters.Add(vrlPreId);
            vrlSqlCommand.Parameters.Add(vrlPrePrId);
            vrlSqlCommand.Parameters.Add(vrlPreAppFrameVer);
            vrlSqlCommand.Parameters.Add(vrlPreProgramName);
            vrlSqlCommand.Parameters.Add(vrlPreProgramVer);
            vrlSqlCommand.Parameters.Add(vrlPreLicense);
            vrlSqlCommand.Parameters.Add(vrlPreScriptsVer);
            vrlSqlCommand.Connection = vrpConnection;
            // StoredProcedure makes the command text a procedure name rather than a SQL statement.
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            // Values are set after the parameters are added. This works because the collection
            // holds the same parameter objects.
            vrlPrePrId.Value = vrpProgramRegistration.ProgramId;
            vrlPreId.Value = vrpProgramRegistration.Id;
            // A null string property leaves Value null, which ADO.NET treats as not supplying the
            // parameter at all, unlike DBNull.Value.
            vrlPreAppFrameVer.Value = vrpProgramRegistration.ApplicationFrameVersion;
            vrlPreProgramName.Value = vrpProgramRegistration.ProgramName;
            vrlPreProgramVer.Value = vrpProgramRegistration.ProgramVersion;
            vrlPreLicense.Value = vrpProgramRegistration.License;
            vrlPreScriptsVer.Value = vrpProgramRegistration.ProgramScriptsVersion;
            vrlSqlCommand.ExecuteNonQuery();
            // Example: if an entity with Id 0 goes in and the procedure sets @pre_id to 12, the
            // entity leaves with Id 12. A NULL output makes Convert.ToInt32 throw
            // InvalidCastException.
            vrpProgramRegistration.Id = Convert.ToInt32(vrlPreId.Value);
        }

        /// <summary>
        /// Sends the program id and field values to sp_pre_ProgramRegistrationUpdate. Unlike Save,
        /// it passes no registration Id and reads nothing back.
        /// </summary>
        public void ProgramRegistrationUpdate(SqlConnection vrpConnection, ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand vrlSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationUpdate");
            SqlParameter vrlPrePrId = new SqlParameter("@pre_prid", SqlDbType.Int);
            vrlPrePrId.Direction = ParameterDirection.Input;
            SqlParameter vrlPreAppFrameVer = new SqlParameter("@pre_appframver", SqlDbType.VarChar);
            vrlPreAppFrameVer.Direction = ParameterDirection.Input;
            SqlParameter vrlPreProgramName = new SqlParameter("@pre_programname", SqlDbType.VarChar);
            vrlPreProgramName.Direction = ParameterDirection.Input;
            SqlParameter vrlPreProgramVer = new SqlParameter("@pre_programver", SqlDbType.VarChar);
            vrlPreProgramVer.Direction = ParameterDirection.Input;
            SqlParameter vrlPreLicense = new SqlParameter("@pre_license", SqlDbType.VarChar);
            vrlPreLicense.Direction = ParameterDirection.Input;
            SqlParameter vrlPreScriptsVer = new SqlParameter("@pre_scriptsver", SqlDbType.VarChar);
            vrlPreScriptsVer.Direction = ParameterDirection.Input;
            vrlSqlCommand.Parameters.Add(vrlPrePrId);
            vrlSqlCommand.Parameters.Add(vrlPreAppFrameVer);
            vrlSqlCommand.Parameters.Add(vrlPreProgramName);
            vrlSqlCommand.Parameters.Add(vrlPreProgramVer);
            vrlSqlCommand.Parameters.Add(vrlPreLicense);
            vrlSqlCommand.Parameters.Add(vrlPreScriptsVer);
            vrlSqlCommand.Connection = vrpConnection;
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            vrlPrePrId.Value = vrpProgramRegistration.ProgramId;
            vrlPreAppFrameVer.Value = vrpProgramRegistration.ApplicationFrameVersion;
            vrlPreProgramName.Value = vrpProgramRegistration.ProgramName;
            vrlPreProgramVer.Value = vrpProgramRegistration.ProgramVersion;
            vrlPreLicense.Value = vrpProgramRegistration.License;
            vrlPreScriptsVer.Value = vrpProgramRegistration.ProgramScriptsVersion;
            // ExecuteNonQuery returns only an affected-row count, and the count is discarded.
            vrlSqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs the update on the shared Cl_Connection.Connection.
        /// </summary>
        public void ProgramRegistrationUpdate(ClE_ProgramRegistration vrpProgramRegistration)
        {
            ProgramRegistrationUpdate(Cl_Connection.Connection, vrpProgramRegistration);
        }

        /// <summary>
        /// Runs the save on the shared connection, so the entity's Id is refreshed the same way as
        /// in the overload above.
        /// </summary>
        public void ProgramRegistrationSave(ClE_ProgramRegistration vrpProgramRegistration)
        {
            ProgramRegistrationSave(Cl_Connection.Connection, vrpProgramRegistration);
        }

        public IEnumerable<ClE_ProgramRegistration> ProgramRegistrationLoad(SqlConnection vrpConnection, int vrpProgramRegistrationId = 0, string vrpApplicationFrameVersion = "")
        {
            List<ClE_ProgramRegistration> vrlList = new List<ClE_ProgramRegistration>();
            SqlCommand vrlSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationLoad");
            SqlParameter vrlPrePrId = new SqlParameter("@pre_prid", SqlDbType.Int);
            vrlPrePrId.Direction = ParameterDirection.Input;
            // Size 10 caps the filter: a longer version string is cut to its first 10 characters
            // before it is sent.
            SqlParameter vrlPreAppFrameVer = new SqlParameter("@pre_appframver", SqlDbType.VarChar, 10);
            vrlPreAppFrameVer.Direction = ParameterDirection.Input;
            vrlSqlCommand.Parameters.Add(vrlPrePrId);
            vrlSqlCommand.Parameters.Add(vrlPreAppFrameVer);
            vrlSqlCommand.Connection = vrpConnection;
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            vrlPrePrId.Value = vrpProgramRegistrationId;
            vrlPreAppFrameVer.Value = vrpApplicationFrameVersion;

            // The using block disposes the reader even if mapping a row throws; the connection
            // itself stays open for the caller.
            using (SqlDataReader vrlSqlDataReader = vrlSqlCommand.ExecuteReader())
            {
                while (vrlSqlDataReader.Read())
                {
                    ClE_ProgramRegistration vrlProgramRegistration = new ClE_ProgramRegistration();

                    // Each column is checked for DBNull first. Convert.ToInt32 would throw on
                    // DBNull, and for string columns the check keeps the default instead of the
                    // empty string that Convert.ToString returns.
                    if (vrlSqlDataReader["pre_id"] != DBNull.Value)
                    {
                        vrlProgramRegistration.Id = Convert.ToInt32(vrlSqlDataReader["pre_id"]);
                    }

                    if (vrlSqlDataReader["pre_prid"] != DBNull.Value)
                    {
                        vrlProgramRegistration.ProgramId = Convert.ToInt32(vrlSqlDataReader["pre_prid"]);
                    }

                    if (vrlSqlDataReader["pre_appframver"] != DBNull.Value)
                    {
                        vrlProgramRegistration.ApplicationFrameVersion = Convert.ToString(vrlSqlDataReader["pre_appframver"]);
                    }

                    if (vrlSqlDataReader["pre_programname"] != DBNull.Value)
                    {
                        vrlProgramRegistration.ProgramName = Convert.ToString(vrlSqlDataReader["pre_programname"]);
                    }

                    if (vrlSqlDataReader["pre_programver"] != DBNull.Value)
                    {
                        vrlProgramRegistration.ProgramVersion = Convert.ToString(vrlSqlDataReader["pre_programver"]);
                    }

                    if (vrlSqlDataReader["pre_license"] != DBNull.Value)
                    {
                        vrlProgramRegistration.License = Convert.ToString(vrlSqlDataReader["pre_license"]);
                    }

                    if (vrlSqlDataReader["pre_scriptsver"] != DBNull.Value)
                    {
                        vrlProgramRegistration.ProgramScriptsVersion = Convert.ToString(vrlSqlDataReader["pre_scriptsver"]);
                    }
                    // Rows are collected into a list, so every row is read before the method
                    // returns rather than during later enumeration.
                    vrlList.Add(vrlProgramRegistration);
                }
                vrlSqlDataReader.Close();
            }
            return vrlList;
        }

        public IEnumerable<ClE_ProgramRegistration> ProgramRegistrationLoad(int vrpProgramId = 0, string vrpApplicationFrameVersion = "")
        {
            // If tb_pre_ProgramRegistration does not exist, an empty list is returned without
            // calling the procedure, so callers can load before the table is created.
            if (new Cl_DatabaseManager().IsTableExists("tb_pre_ProgramRegistration"))
            {
                return ProgramRegistrationLoad(Cl_Connection.Connection, vrpProgramId, vrpApplicationFrameVersion);
            }
            else
            {
                return new List<ClE_ProgramRegistration>();
            }
        }

        private SqlCommand ChooseStorageProcedure(ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand vrlSqlCommand = null;
            if (vrpProgramRegistration.Id == 0)
            {
                vrlSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationSave");
            }
            else
            {
                vrlSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationUpdate");
            }
            return vrlSqlCommand;
        }

        // history

        public IEnumerable<ClE_ProgramRegistrationHistory> HistoryLoad(SqlConnection vrpConnection, int vrpProgramRegistrationHistoryId = 0, string vrpApplicationFrameVersion = "")
        {
            List<ClE_ProgramRegistrationHistory> vrlList = new List<ClE_ProgramRegistrationHistory>();
            // Follows the same pattern as the registration load, against sp_pre_HistoryLoad, with
            // the same 10-character cap on the version filter.
            SqlCommand vrlSqlCommand = new SqlCommand("sp_pre_HistoryLoad");
            SqlParameter vrlPrhPrId = new SqlParameter("@prh_prid", SqlDbType.Int);
            vrlPrhPrId.Direction = ParameterDirection.Input;
            SqlParameter vrlPrhAppFrameVer = new SqlParameter("@prh_appframver", SqlDbType.VarChar, 10);
            vrlPrhAppFrameVer.Direction = ParameterDirection.Input;
            vrlSqlCommand.Parameters.Add(vrlPrhPrId);
            vrlSqlCommand.Parameters.Add(vrlPrhAppFrameVer);
            vrlSqlCommand.Connection = vrpConnection;
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            // The argument named as a history id goes to @prh_prid, just as the registration load
            // sends its id to @pre_prid.
            vrlPrhPrId.Value = vrpProgramRegistrationHistoryId;
            vrlPrhAppFrameVer.Value = vrpApplicationFrameVersion;

            using (SqlDataReader vrlSqlDataReader = vrlSqlCommand.ExecuteReader())
            {
                while (vrlSqlDataReader.Read())
                {
                    ClE_ProgramRegistrationHistory vrlProgramRegistrationHistory = new ClE_ProgramRegistrationHistory();

                    // Uses the same NULL handling as the registration load: a NULL column leaves
                    // the history property at its default.
                    if (vrlSqlDataReader["prh_id"] != DBNull.Value)
                    {
                        vrlProgramRegistrationHistory.Id = Convert.ToInt32(vrlSqlDataReader["prh_id"]);
                    }

                    if (vrlSqlDataReader["prh_prid"] != DBNull.Value)
                    {
                        vrlProgramRegistrationHistory.ProgramId = Convert.ToInt32(vrlSqlDataReader["prh_prid"]);
                    }

                    if (vrlSqlDataReader["prh_appframver"] != DBNull.Value)
                    {
                        vrlProgramRegistrationHistory.ApplicationFrameVersion = Convert.ToString(vrlSqlDataReader["prh_appframver"]);
                    }

                    if (vrlSqlDataReader["prh_programname"] != DBNull.Value)
                    {
                        vrlProgramRegistrationHistory.ProgramName = Convert.ToString(vrlSqlDataReader["prh_programname"]);
                    }

                    if (vrlSqlDataReader["prh_programver"] != DBNull.Value)
                    {
                        vrlProgramRegistrationHistory.ProgramVersion = Convert.ToString(vrlSqlDataReader["prh_programver"]);
                    }

                    if (vrlSqlDataReader["prh_license"] != DBNull.Value)
                    {
                        vrlProgramRegistrationHistory.License = Convert.ToString(vrlSqlDataReader["prh_license"]);
                    }

                    // All rows are gathered before returning, so the reader is closed by the time
                    // the caller enumerates the list.
                    vrlList.Add(vrlProgramRegistrationHistory);
                }
                vrlSqlDataReader.Close();
            }
            return vrlList;
        }

        /// <summary>
        /// Queries the shared connection directly, without the table-existence test that the
        /// registration load overload makes.
        /// </summary>
        public IEnumerable<ClE_ProgramRegistrationHistory> HistoryLoad(int vrpProgramRegistrationHistoryId = 0, string vrpApplicationFrameVersion = "")
        {
            return HistoryLoad(Cl_Connection.Connection, vrpProgramRegistrationHistoryId, vrpApplicationFrameVersion);
        }

        /// <summary>
        /// Writes a history row for the given registration through sp_pre_HistorySave, copying its
        /// program id, framework version, program name, program version and license.
        /// </summary>
        public void AddToHistory(SqlConnection vrpConnection, ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand vrlSqlCommand = new SqlCommand("sp_pre_HistorySave");
            // @prh_pre_id takes the registration's Id, so the record should come from Save or a
            // load, where Id holds the stored value.
            SqlParameter vrlPrhPreId = new SqlParameter("@prh_pre_id", SqlDbType.Int);
            vrlPrhPreId.Direction = ParameterDirection.Input;
            SqlParameter vrlPrhPrId = new SqlParameter("@prh_prid", SqlDbType.Int);
            vrlPrhPrId.Direction = ParameterDirection.Input;
            SqlParameter vrlPrhAppFrameVer = new SqlParameter("@prh_appframver", SqlDbType.VarChar);
            vrlPrhAppFrameVer.Direction = ParameterDirection.Input;
            SqlParameter vrlPrhProgramName = new SqlParameter("@prh_programname", SqlDbType.VarChar);
            vrlPrhProgramName.Direction = ParameterDirection.Input;
            SqlParameter vrlPrhProgramVer = new SqlParameter("@prh_programver", SqlDbType.VarChar);
            vrlPrhProgramVer.Direction = ParameterDirection.Input;
            SqlParameter vrlPrhLicense = new SqlParameter("@prh_license", SqlDbType.VarChar);
            vrlPrhLicense.Direction = ParameterDirection.Input;
            vrlSqlCommand.Parameters.Add(vrlPrhPreId);
            vrlSqlCommand.Parameters.Add(vrlPrhPrId);
            vrlSqlCommand.Parameters.Add(vrlPrhAppFrameVer);
            vrlSqlCommand.Parameters.Add(vrlPrhProgramName);
            vrlSqlCommand.Parameters.Add(vrlPrhProgramVer);
            vrlSqlCommand.Parameters.Add(vrlPrhLicense);
            vrlSqlCommand.Connection = vrpConnection;
            vrlSqlCommand.CommandType = CommandType.StoredProcedure;
            vrlPrhPreId.Value = vrpProgramRegistration.Id;
            vrlPrhPrId.Value = vrpProgramRegistration.ProgramId;
            vrlPrhAppFrameVer.Value = vrpProgramRegistration.ApplicationFrameVersion;
            vrlPrhProgramName.Value = vrpProgramRegistration.ProgramName;
            vrlPrhProgramVer.Value = vrpProgramRegistration.ProgramVersion;
            vrlPrhLicense.Value = vrpProgramRegistration.License;
            // As with the update, any row count the procedure reports is discarded.
            vrlSqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes the history row on the shared Cl_Connection.Connection.
        /// </summary>
        public void AddToHistory(ClE_ProgramRegistration vrpProgramRegistration)
        {
            AddToHistory(Cl_Connection.Connection, vrpProgramRegistration);
        }
    }
}
