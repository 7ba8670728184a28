/*
 * Records and queries locks on objects in tb_sys_Blockade, each identified by object id, object
 * type and program id. Block inserts a row tagged with a Guid, the application user, the Windows
 * user and the workstation name. UpdateTimestamp refreshes the holder's timestamp, and GetBlockade
 * reports a lock only while that timestamp is at most five minutes old. Unblock removes the rows
 * for an object key, and Delete removes them by Guid. Every method runs one parameterised command
 * on the caller's connection, which must already be open, and no state is kept between calls.
 */
using System;
using System.Data.SqlClient;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Session.Manager
{
    public class ClM_Blockade
    {
        /// <summary>
        /// Borrowed connection: this class never opens, closes or disposes it, so the caller owns
        /// its lifetime.
        /// </summary>
        private readonly SqlConnection vrcConnection;

        public ClM_Blockade(SqlConnection vrpConnection)
        {
            vrcConnection = vrpConnection;
        }

        /// <summary>
        /// Deletes every row for the object and program whichever user or Guid holds it, unlike
        /// Delete, which matches only the Guid.
        /// </summary>
        public void Unblock(int vrpObjectId, int vrpObjectType, int vrpProgramId)
        {
            using (SqlCommand vrlCommand = vrcConnection.CreateCommand())
            {
                vrlCommand.CommandText = "delete from tb_sys_Blockade " +
                                         "where bl_obid = @bl_obid " +
                                         "and bl_obtype = @bl_obtype " +
                                         "and bl_prid = @bl_prid";

                vrlCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                vrlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts without first checking for an existing lock on the same object. bl_timestamp is
        /// not written here, so GetBlockade sees the row only if the database fills that column or
        /// UpdateTimestamp sets it.
        /// </summary>
        public void Block(Guid vrpGuid, int vrpObjectId, int vrpObjectType, int vrpProgramId, int vrpUserId, string vrpUserName)
        {
            using (SqlCommand vrlCommand = vrcConnection.CreateCommand())
            {
                vrlCommand.CommandText = "insert into tb_sys_Blockade " +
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

                vrlCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_guid", System.Data.SqlDbType.UniqueIdentifier);
                vrlCommand.Parameters.Add("@bl_us_id", System.Data.SqlDbType.Int);
                // When a Size is given, longer string values are cut to that length by
                // SqlParameter: 100 characters for the user name, 255 for the Windows user and the
                // machine.
                vrlCommand.Parameters.Add("@bl_usname", System.Data.SqlDbType.VarChar, 100);
                vrlCommand.Parameters.Add("@bl_winusername", System.Data.SqlDbType.VarChar, 255);
                vrlCommand.Parameters.Add("@bl_machinename", System.Data.SqlDbType.VarChar, 255);
                vrlCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_guid"].Value = vrpGuid;
                vrlCommand.Parameters["@bl_us_id"].Value = vrpUserId;
                vrlCommand.Parameters["@bl_usname"].Value = vrpUserName;
                // The Windows user and workstation come from the process running this code, not
                // from arguments.
                vrlCommand.Parameters["@bl_winusername"].Value = Environment.UserName;
                vrlCommand.Parameters["@bl_machinename"].Value = Cl_WorkstationGetter.GetWorkstationName();
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                vrlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes every row carrying this Guid, across all objects and programs, so it clears
        /// every lock taken under one Guid at once.
        /// </summary>
        public void Delete(Guid vrpGuid)
        {
            using (SqlCommand vrlCommand = vrcConnection.CreateCommand())
            {
                vrlCommand.CommandText = "delete from tb_sys_Blockade where bl_guid = @bl_guid";

                vrlCommand.Parameters.Add("@bl_guid", System.Data.SqlDbType.UniqueIdentifier);
                vrlCommand.Parameters["@bl_guid"].Value = vrpGuid;

                vrlCommand.ExecuteNonQuery();
            }
        }
  
   /// <summary>
   /// Refreshes bl_timestamp from the server clock only when bl_us_id matches, so a call for
   /// another user changes no rows and raises no error. A holder has to refresh within the
   /// five-minute window to stay visible to GetBlockade.
   /// </summary>
   public void UpdateTimestamp(int vrpObjectId, int vrpObjectType, int vrpProgramId, int vrpUserId)
        {
            using (SqlCommand vrlCommand = vrcConnection.CreateCommand())
            {
                vrlCommand.CommandText = "update tb_sys_Blockade set bl_timestamp = getdate() " +
                                         "where bl_obid = @bl_obid " +
                                         "and bl_obtype = @bl_obtype " +
                                         "and bl_us_id = @bl_us_id " +
                                         "and bl_prid = @bl_prid";

                vrlCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_us_id", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_us_id"].Value = vrpUserId;
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                vrlCommand.ExecuteNonQuery();
            }
        }

        public ClE_Blockade GetBlockade(int vrpObjectId, int vrpObjectType, int vrpProgramId)
        {
            ClE_Blockade vrlEntity = null;
            using (SqlCommand vrlCommand = vrcConnection.CreateCommand())
            {
                // datediff(minute, ...) counts minute boundaries crossed, not elapsed time. For
                // example, a timestamp of 10:00:59 still matches at 10:05:30 (value 5) but not at
                // 10:06:00 (value 6). Older rows stay in the table but are treated as absent, and
                // a null timestamp never matches.
                vrlCommand.CommandText = "select * from tb_sys_Blockade " +
                                         "where bl_obid = @bl_obid " +
                                         "and bl_obtype = @bl_obtype " +
                                         "and datediff(minute, bl_timestamp, getdate()) <= 5 " +
                                         "and bl_prid = @bl_prid";

                vrlCommand.Parameters.Add("@bl_obid", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", System.Data.SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_prid", System.Data.SqlDbType.Int);

                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;

                using (SqlDataReader vrlReader = vrlCommand.ExecuteReader())
                {
                    // Only the first row read is used, and no match leaves the result null.
                    if (vrlReader.Read())
                    {
                        vrlEntity = new ClE_Blockade();

                        // Each column is copied only when it is not null, so missing values leave
                        // the defaults: 0, DateTime.MinValue, null or Guid.Empty.
                        if (vrlReader["bl_us_id"] != DBNull.Value)
                        {
                            vrlEntity.UserId = Convert.ToInt32(vrlReader["bl_us_id"]);
                        }

                        // Date comes from bl_createddate, which Block does not write, not from
                        // bl_timestamp.
                        if (vrlReader["bl_createddate"] != DBNull.Value)
                        {
                            vrlEntity.Date = Convert.ToDateTime(vrlReader["bl_createddate"]);
                        }

                        if (vrlReader["bl_machinename"] != DBNull.Value)
                        {
                            vrlEntity.MachineName = Convert.ToString(vrlReader["bl_machinename"]);
                        }

                        if (vrlReader["bl_usname"] != DBNull.Value)
                        {
                            vrlEntity.UserName = Convert.ToString(vrlReader["bl_usname"]);
                        }

                        if (vrlReader["bl_guid"] != DBNull.Value)
                        {
                            // The uniqueidentifier value is turned into text and parsed back into
                            // a Guid.
                            vrlEntity.Guid = Guid.Parse(Convert.ToString(vrlReader["bl_guid"]));
                        }
                    }
                }
            }

            return vrlEntity;
        }
    }
}
