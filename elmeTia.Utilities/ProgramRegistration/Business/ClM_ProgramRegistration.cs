using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using elmeTia.Utilities.ProgramRegistration.Entity;

namespace elmeTia.Utilities.ProgramRegistration.Business
{
    public class ClM_ProgramRegistration
    {
        public void ProgramRegistrationSave(SqlConnection vrpConnection, ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand zzrSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationSave");
            SqlParameter zzrPreId = new SqlParameter("@pre_id", SqlDbType.Int);
            zzrPreId.Direction = ParameterDirection.InputOutput;
            SqlParameter zzrPrePrId = new SqlParameter("@pre_prid", SqlDbType.Int);
            zzrPrePrId.Direction = ParameterDirection.Input;
            SqlParameter zzrPreAppFrameVer = new SqlParameter("@pre_appframver", SqlDbType.VarChar);
            zzrPreAppFrameVer.Direction = ParameterDirection.Input;
            SqlParameter zzrPreProgramName = new SqlParameter("@pre_programname", SqlDbType.VarChar);
            zzrPreProgramName.Direction = ParameterDirection.Input;
            SqlParameter zzrPreProgramVer = new SqlParameter("@pre_programver", SqlDbType.VarChar);
            zzrPreProgramVer.Direction = ParameterDirection.Input;
            SqlParameter zzrPreLicense = new SqlParameter("@pre_license", SqlDbType.VarChar);
            zzrPreLicense.Direction = ParameterDirection.Input;
            SqlParameter zzrPreScriptsVer = new SqlParameter("@pre_scriptsver", SqlDbType.VarChar);
            zzrPreScriptsVer.Direction = ParameterDirection.Input;
            zzrSqlCommand.Parameters.Add(zzrPreId);
            zzrSqlCommand.Parameters.Add(zzrPrePrId);
            zzrSqlCommand.Parameters.Add(zzrPreAppFrameVer);
            zzrSqlCommand.Parameters.Add(zzrPreProgramName);
            zzrSqlCommand.Parameters.Add(zzrPreProgramVer);
            zzrSqlCommand.Parameters.Add(zzrPreLicense);
            zzrSqlCommand.Parameters.Add(zzrPreScriptsVer);
            zzrSqlCommand.Connection = vrpConnection;
            zzrSqlCommand.CommandType = CommandType.StoredProcedure;
            zzrPrePrId.Value = vrpProgramRegistration.ProgramId;
            zzrPreId.Value = vrpProgramRegistration.Id;
            zzrPreAppFrameVer.Value = vrpProgramRegistration.ApplicationFrameVersion;
            zzrPreProgramName.Value = vrpProgramRegistration.ProgramName;
            zzrPreProgramVer.Value = vrpProgramRegistration.ProgramVersion;
            zzrPreLicense.Value = vrpProgramRegistration.License;
            zzrPreScriptsVer.Value = vrpProgramRegistration.ProgramScriptsVersion;
            zzrSqlCommand.ExecuteNonQuery();
            vrpProgramRegistration.Id = Convert.ToInt32(zzrPreId.Value);
        }

        public void ProgramRegistrationUpdate(SqlConnection vrpConnection, ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand zzrSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationUpdate");
            SqlParameter zzrPrePrId = new SqlParameter("@pre_prid", SqlDbType.Int);
            zzrPrePrId.Direction = ParameterDirection.Input;
            SqlParameter zzrPreAppFrameVer = new SqlParameter("@pre_appframver", SqlDbType.VarChar);
            zzrPreAppFrameVer.Direction = ParameterDirection.Input;
            SqlParameter zzrPreProgramName = new SqlParameter("@pre_programname", SqlDbType.VarChar);
            zzrPreProgramName.Direction = ParameterDirection.Input;
            SqlParameter zzrPreProgramVer = new SqlParameter("@pre_programver", SqlDbType.VarChar);
            zzrPreProgramVer.Direction = ParameterDirection.Input;
            SqlParameter zzrPreLicense = new SqlParameter("@pre_license", SqlDbType.VarChar);
            zzrPreLicense.Direction = ParameterDirection.Input;
            SqlParameter zzrPreScriptsVer = new SqlParameter("@pre_scriptsver", SqlDbType.VarChar);
            zzrPreScriptsVer.Direction = ParameterDirection.Input;
            zzrSqlCommand.Parameters.Add(zzrPrePrId);
            zzrSqlCommand.Parameters.Add(zzrPreAppFrameVer);
            zzrSqlCommand.Parameters.Add(zzrPreProgramName);
            zzrSqlCommand.Parameters.Add(zzrPreProgramVer);
            zzrSqlCommand.Parameters.Add(zzrPreLicense);
            zzrSqlCommand.Parameters.Add(zzrPreScriptsVer);
            zzrSqlCommand.Connection = vrpConnection;
            zzrSqlCommand.CommandType = CommandType.StoredProcedure;
            zzrPrePrId.Value = vrpProgramRegistration.ProgramId;
            zzrPreAppFrameVer.Value = vrpProgramRegistration.ApplicationFrameVersion;
            zzrPreProgramName.Value = vrpProgramRegistration.ProgramName;
            zzrPreProgramVer.Value = vrpProgramRegistration.ProgramVersion;
            zzrPreLicense.Value = vrpProgramRegistration.License;
            zzrPreScriptsVer.Value = vrpProgramRegistration.ProgramScriptsVersion;
            zzrSqlCommand.ExecuteNonQuery();
        }

        public void ProgramRegistrationUpdate(ClE_ProgramRegistration vrpProgramRegistration)
        {
            ProgramRegistrationUpdate(Cl_Connection.Connection, vrpProgramRegistration);
        }

        public void ProgramRegistrationSave(ClE_ProgramRegistration vrpProgramRegistration)
        {
            ProgramRegistrationSave(Cl_Connection.Connection, vrpProgramRegistration);
        }

        public IEnumerable<ClE_ProgramRegistration> ProgramRegistrationLoad(SqlConnection vrpConnection, int vrpProgramRegistrationId = 0, string vrpApplicationFrameVersion = "")
        {
            List<ClE_ProgramRegistration> xzrList = new List<ClE_ProgramRegistration>();
            SqlCommand zzrSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationLoad");
            SqlParameter zzrPrePrId = new SqlParameter("@pre_prid", SqlDbType.Int);
            zzrPrePrId.Direction = ParameterDirection.Input;
            SqlParameter zzrPreAppFrameVer = new SqlParameter("@pre_appframver", SqlDbType.VarChar, 10);
            zzrPreAppFrameVer.Direction = ParameterDirection.Input;
            zzrSqlCommand.Parameters.Add(zzrPrePrId);
            zzrSqlCommand.Parameters.Add(zzrPreAppFrameVer);
            zzrSqlCommand.Connection = vrpConnection;
            zzrSqlCommand.CommandType = CommandType.StoredProcedure;
            zzrPrePrId.Value = vrpProgramRegistrationId;
            zzrPreAppFrameVer.Value = vrpApplicationFrameVersion;

            using (SqlDataReader zzrSqlDataReader = zzrSqlCommand.ExecuteReader())
            {
                while (zzrSqlDataReader.Read())
                {
                    ClE_ProgramRegistration zzrProgramRegistration = new ClE_ProgramRegistration();

                    if (zzrSqlDataReader["pre_id"] != DBNull.Value)
                    {
                        zzrProgramRegistration.Id = Convert.ToInt32(zzrSqlDataReader["pre_id"]);
                    }

                    if (zzrSqlDataReader["pre_prid"] != DBNull.Value)
                    {
                        zzrProgramRegistration.ProgramId = Convert.ToInt32(zzrSqlDataReader["pre_prid"]);
                    }

                    if (zzrSqlDataReader["pre_appframver"] != DBNull.Value)
                    {
                        zzrProgramRegistration.ApplicationFrameVersion = Convert.ToString(zzrSqlDataReader["pre_appframver"]);
                    }

                    if (zzrSqlDataReader["pre_programname"] != DBNull.Value)
                    {
                        zzrProgramRegistration.ProgramName = Convert.ToString(zzrSqlDataReader["pre_programname"]);
                    }

                    if (zzrSqlDataReader["pre_programver"] != DBNull.Value)
                    {
                        zzrProgramRegistration.ProgramVersion = Convert.ToString(zzrSqlDataReader["pre_programver"]);
                    }

                    if (zzrSqlDataReader["pre_license"] != DBNull.Value)
                    {
                        zzrProgramRegistration.License = Convert.ToString(zzrSqlDataReader["pre_license"]);
                    }

                    if (zzrSqlDataReader["pre_scriptsver"] != DBNull.Value)
                    {
                        zzrProgramRegistration.ProgramScriptsVersion = Convert.ToString(zzrSqlDataReader["pre_scriptsver"]);
                    }
                    xzrList.Add(zzrProgramRegistration);
                }
                zzrSqlDataReader.Close();
            }
            return xzrList;
        }

        public IEnumerable<ClE_ProgramRegistration> ProgramRegistrationLoad(int vrpProgramId = 0, string vrpApplicationFrameVersion = "")
        {
            Cl_DatabaseManager zzrControl = new Cl_DatabaseManager();
            if (zzrControl.IsTableExists("tb_pre_ProgramRegistration"))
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
            SqlCommand xzrSqlCommand = null;
            if (vrpProgramRegistration.Id == 0)
            {
                xzrSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationSave");
            }
            else
            {
                xzrSqlCommand = new SqlCommand("sp_pre_ProgramRegistrationUpdate");
            }
            return xzrSqlCommand;
        }

        // history

        public IEnumerable<ClE_ProgramRegistrationHistory> HistoryLoad(SqlConnection vrpConnection, int vrpProgramRegistrationHistoryId = 0, string vrpApplicationFrameVersion = "")
        {
            List<ClE_ProgramRegistrationHistory> xzrList = new List<ClE_ProgramRegistrationHistory>();
            SqlCommand zzrSqlCommand = new SqlCommand("sp_pre_HistoryLoad");
            SqlParameter zzrPrhPrId = new SqlParameter("@prh_prid", SqlDbType.Int);
            zzrPrhPrId.Direction = ParameterDirection.Input;
            SqlParameter zzrPrhAppFrameVer = new SqlParameter("@prh_appframver", SqlDbType.VarChar, 10);
            zzrPrhAppFrameVer.Direction = ParameterDirection.Input;
            zzrSqlCommand.Parameters.Add(zzrPrhPrId);
            zzrSqlCommand.Parameters.Add(zzrPrhAppFrameVer);
            zzrSqlCommand.Connection = vrpConnection;
            zzrSqlCommand.CommandType = CommandType.StoredProcedure;
            zzrPrhPrId.Value = vrpProgramRegistrationHistoryId;
            zzrPrhAppFrameVer.Value = vrpApplicationFrameVersion;

            using (SqlDataReader zzrSqlDataReader = zzrSqlCommand.ExecuteReader())
            {
                while (zzrSqlDataReader.Read())
                {
                    ClE_ProgramRegistrationHistory zzrProgramRegistrationHistory = new ClE_ProgramRegistrationHistory();

                    if (zzrSqlDataReader["prh_id"] != DBNull.Value)
                    {
                        zzrProgramRegistrationHistory.Id = Convert.ToInt32(zzrSqlDataReader["prh_id"]);
                    }

                    if (zzrSqlDataReader["prh_prid"] != DBNull.Value)
                    {
                        zzrProgramRegistrationHistory.ProgramId = Convert.ToInt32(zzrSqlDataReader["prh_prid"]);
                    }

                    if (zzrSqlDataReader["prh_appframver"] != DBNull.Value)
                    {
                        zzrProgramRegistrationHistory.ApplicationFrameVersion = Convert.ToString(zzrSqlDataReader["prh_appframver"]);
                    }

                    if (zzrSqlDataReader["prh_programname"] != DBNull.Value)
                    {
                        zzrProgramRegistrationHistory.ProgramName = Convert.ToString(zzrSqlDataReader["prh_programname"]);
                    }

                    if (zzrSqlDataReader["prh_programver"] != DBNull.Value)
                    {
                        zzrProgramRegistrationHistory.ProgramVersion = Convert.ToString(zzrSqlDataReader["prh_programver"]);
                    }

                    if (zzrSqlDataReader["prh_license"] != DBNull.Value)
                    {
                        zzrProgramRegistrationHistory.License = Convert.ToString(zzrSqlDataReader["prh_license"]);
                    }

                    xzrList.Add(zzrProgramRegistrationHistory);
                }
                zzrSqlDataReader.Close();
            }
            return xzrList;
        }

        public IEnumerable<ClE_ProgramRegistrationHistory> HistoryLoad(int vrpProgramRegistrationHistoryId = 0, string vrpApplicationFrameVersion = "")
        {
            return HistoryLoad(Cl_Connection.Connection, vrpProgramRegistrationHistoryId, vrpApplicationFrameVersion);
        }

        public void AddToHistory(SqlConnection vrpConnection, ClE_ProgramRegistration vrpProgramRegistration)
        {
            SqlCommand zzrSqlCommand = new SqlCommand("sp_pre_HistorySave");
            SqlParameter zzrPrhPreId = new SqlParameter("@prh_pre_id", SqlDbType.Int);
            zzrPrhPreId.Direction = ParameterDirection.Input;
            SqlParameter zzrPrhPrId = new SqlParameter("@prh_prid", SqlDbType.Int);
            zzrPrhPrId.Direction = ParameterDirection.Input;
            SqlParameter zzrPrhAppFrameVer = new SqlParameter("@prh_appframver", SqlDbType.VarChar);
            zzrPrhAppFrameVer.Direction = ParameterDirection.Input;
            SqlParameter zzrPrhProgramName = new SqlParameter("@prh_programname", SqlDbType.VarChar);
            zzrPrhProgramName.Direction = ParameterDirection.Input;
            SqlParameter zzrPrhProgramVer = new SqlParameter("@prh_programver", SqlDbType.VarChar);
            zzrPrhProgramVer.Direction = ParameterDirection.Input;
            SqlParameter zzrPrhLicense = new SqlParameter("@prh_license", SqlDbType.VarChar);
            zzrPrhLicense.Direction = ParameterDirection.Input;
            zzrSqlCommand.Parameters.Add(zzrPrhPreId);
            zzrSqlCommand.Parameters.Add(zzrPrhPrId);
            zzrSqlCommand.Parameters.Add(zzrPrhAppFrameVer);
            zzrSqlCommand.Parameters.Add(zzrPrhProgramName);
            zzrSqlCommand.Parameters.Add(zzrPrhProgramVer);
            zzrSqlCommand.Parameters.Add(zzrPrhLicense);
            zzrSqlCommand.Connection = vrpConnection;
            zzrSqlCommand.CommandType = CommandType.StoredProcedure;
            zzrPrhPreId.Value = vrpProgramRegistration.Id;
            zzrPrhPrId.Value = vrpProgramRegistration.ProgramId;
            zzrPrhAppFrameVer.Value = vrpProgramRegistration.ApplicationFrameVersion;
            zzrPrhProgramName.Value = vrpProgramRegistration.ProgramName;
            zzrPrhProgramVer.Value = vrpProgramRegistration.ProgramVersion;
            zzrPrhLicense.Value = vrpProgramRegistration.License;
            zzrSqlCommand.ExecuteNonQuery();
        }

        public void AddToHistory(ClE_ProgramRegistration vroProgramRegistration)
        {
            AddToHistory(Cl_Connection.Connection, vroProgramRegistration);
        }
    }
}
