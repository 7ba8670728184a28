using System;
using System.Data.SqlClient;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Session.Manager
{
    public class ClM_Blockade
    {
        private readonly SqlConnection vrcConnection;

        public ClM_Blockade(SqlConnection vrpConnection)
        {
            vrcConnection = vrpConnection;
        }

        public void Unblock(int vrpObjectId, int vrpObjectType, int vrpProgramId)
        {
            using (SqlCommand vrcCommand = vrcConnection.CreateCommand())
            {
                vrcCommand.CommandText = "delete from tb_sys_Blockade " +
                                         "where bl_obid = @bl_obid " +
                                         "and bl_obtype = @bl_obtype " +
                                         "and bl_prid = @bl_prid";

                vrcCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrcCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrcCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrcCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                vrcCommand.ExecuteNonQuery();
            }
        }

        public void Block(Guid vrpGuid, int vrpObjectId, int vrpObjectType, int vrpProgramId, int vrpUserId, string vrpUserName)
        {
            using (SqlCommand vrcCommand = vrcConnection.CreateCommand())
            {
                vrcCommand.CommandText = "insert into tb_sys_Blockade " +
                                         "(bl_obid, " +
                                         "bl_obtype, " +
                                         "bl_guid, " +
                                         "bl_us_id, " +
                                         "bl_usname, " +
                                         "bl_winusername, " +
                                         "bl_machinename, " +
                                         "bl_prid) " +
                                         "values " +
                                         "(@bl_obid, @bl_obtype, @bl_guid, @bl_us_id, @bl_usname, @bl_winusername, @bl_machinename, @bl_prid)";

                vrcCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_guid", System.Data.SqlDbType.UniqueIdentifier);
                vrcCommand.Parameters.Add("@bl_us_id", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_usname", System.Data.SqlDbType.VarChar, 100);
                vrcCommand.Parameters.Add("@bl_winusername", System.Data.SqlDbType.VarChar, 255);
                vrcCommand.Parameters.Add("@bl_machinename", System.Data.SqlDbType.VarChar, 255);
                vrcCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrcCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrcCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrcCommand.Parameters["@bl_guid"].Value = vrpGuid;
                vrcCommand.Parameters["@bl_us_id"].Value = vrpUserId;
                vrcCommand.Parameters["@bl_usname"].Value = vrpUserName;
                vrcCommand.Parameters["@bl_winusername"].Value = Environment.UserName;
                vrcCommand.Parameters["@bl_machinename"].Value = Cl_WorkstationGetter.GetWorkstationName();
                vrcCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                vrcCommand.ExecuteNonQuery();
            }
        }

        public void Delete(Guid vrpGuid)
        {
            using (SqlCommand vrcCommand = vrcConnection.CreateCommand())
            {
                vrcCommand.CommandText = "delete from tb_sys_Blockade where bl_guid = @bl_guid";

                vrcCommand.Parameters.Add("@bl_guid", System.Data.SqlDbType.UniqueIdentifier);
                vrcCommand.Parameters["@bl_guid"].Value = vrpGuid;

                vrcCommand.ExecuteNonQuery();
            }
        }
  
   public void UpdateTimestamp(int vrpObjectId, int vrpObjectType, int vrpProgramId, int vrpUserId)
        {
            using (SqlCommand vrcCommand = vrcConnection.CreateCommand())
            {
                vrcCommand.CommandText = "update tb_sys_Blockade set bl_timestamp = getdate() " +
                                         "where bl_obid = @bl_obid " +
                                         "and bl_obtype = @bl_obtype " +
                                         "and bl_us_id = @bl_us_id " +
                                         "and bl_prid = @bl_prid";

                vrcCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_us_id", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrcCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrcCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrcCommand.Parameters["@bl_us_id"].Value = vrpUserId;
                vrcCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                vrcCommand.ExecuteNonQuery();
            }
        }

        public ClE_Blockade GetBlockade(int vrpObjectId, int vrpObjectType, int vrpProgramId)
        {
            ClE_Blockade vrcEntity = null;
            using (SqlCommand vrcCommand = vrcConnection.CreateCommand())
            {
                vrcCommand.CommandText = "select * from tb_sys_Blockade " +
                                         "where bl_obid = @bl_obid " +
                                         "and bl_obtype = @bl_obtype " +
                                         "and datediff(minute, bl_timestamp, getdate()) <= 5 " +
                                         "and bl_prid = @bl_prid";

                vrcCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrcCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrcCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrcCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrcCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                using (SqlDataReader vrcReader = vrcCommand.ExecuteReader())
                {
                    if (vrcReader.Read())
                    {
                        vrcEntity = new ClE_Blockade();

                        if (vrcReader["bl_us_id"] != DBNull.Value)
                        {
                            vrcEntity.UserId = Convert.ToInt32(vrcReader["bl_us_id"]);
                        }

                        if (vrcReader["bl_createddate"] != DBNull.Value)
                        {
                            vrcEntity.Date = Convert.ToDateTime(vrcReader["bl_createddate"]);
                        }

                        if (vrcReader["bl_machinename"] != DBNull.Value)
                        {
                            vrcEntity.MachineName = Convert.ToString(vrcReader["bl_machinename"]);
                        }

                        if (vrcReader["bl_usname"] != DBNull.Value)
                        {
                            vrcEntity.UserName = Convert.ToString(vrcReader["bl_usname"]);
                        }

                        if (vrcReader["bl_guid"] != DBNull.Value)
                        {
                            vrcEntity.Guid = Guid.Parse(Convert.ToString(vrcReader["bl_guid"]));
                        }
                    }
                }
            }

            return vrcEntity;
        }
    }
}
