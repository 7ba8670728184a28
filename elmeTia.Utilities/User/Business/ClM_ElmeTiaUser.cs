/*
 * Reads and synchronizes rows of the ElmeTia user table through stored procedures on the shared
 * connection Cl_Connection.Connection. SynchronizeUsers gets its command from GetCommand, which
 * takes the procedure name from GetCommandName, and runs it without reading any result. All public
 * reading methods go through one private UserLoad, which sends four filter values to
 * sp_usr_UserLoad, using zero or an empty string for the filters a caller does not set, and maps
 * each returned row to a ClE_ElmeTiaUser. None of these methods opens the connection itself, so it
 * has to be open by the time a command executes.
 */
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.User.Entity;
using elmeTia.Utilities.User.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace elmeTia.Utilities.User.Business
{
    public class ClM_ElmeTiaUser : I_UsersLoader
    {
        #region Synchronizacja
        /// <summary>
        /// Uruchamia procedurę synchronizacji użytkowników z tabeli użytkowników ElmeTia w zadanym systemie
        /// </summary>
        /// <param name="vrpSystemType">Typ systemu</param>
        public void SynchronizeUsers(E_SystemType vrpSystemType)
        {
           // The using disposes only the command; the shared connection it borrows is left open
           // for other callers.
           using (SqlCommand Command = this.GetCommand(vrpSystemType))
           {
               Command.Connection = Cl_Connection.Connection;
               // A failure inside the procedure reaches the caller as a SqlException, and no rows
               // or output values are read back.
               Command.ExecuteNonQuery();
           }
        }
        /// <summary>
        /// Udostępnia polecenie do synchronizacji użytkowników
        /// </summary>
        /// <param name="vrpSystemType">Typ systemu</param>
        /// <returns>SqlCommand</returns>
        private SqlCommand GetCommand(E_SystemType vrpSystemType)
        {
            // GetCommandName runs first, so an unsupported system type throws before any parameter
            // is built.
            var Command = new SqlCommand(this.GetCommandName(vrpSystemType));
            Command.CommandType = CommandType.StoredProcedure;

            // Subiekt and Navireo share one procedure, so @systemtype tells it which of the two to
            // sync; Nexo has its own procedure and gets no parameter.
            if (vrpSystemType == E_SystemType.Navireo || vrpSystemType == E_SystemType.Subiekt)
            {
                var Parameter = new SqlParameter("@systemtype", SqlDbType.Int);
                Parameter.Direction = ParameterDirection.Input;
                Command.Parameters.Add(Parameter);
                // The enum's underlying integer is sent, so the procedure depends on the numeric
                // values of E_SystemType staying the same.
                Parameter.Value = (Int32)vrpSystemType;
            }
            return Command;
        }
        /// <summary>
        /// Udostępnia nazwę polecenia do synchronizacji użytkowników
        /// </summary>
        /// <param name="vrpSystemType">Typ systemu</param>
        /// <returns>Nazwa</returns>
        private String GetCommandName(E_SystemType vrpSystemType)
        {
            // Any system type other than Subiekt, Navireo or Nexo ends in
            // InvalidOperationException, which reaches SynchronizeUsers and its synchronizer
            // callers.
            switch (vrpSystemType)
            {
                case E_SystemType.Subiekt:
                    return "sp_usr_SyncSubiektNavireo";
                case E_SystemType.Navireo:
                    return "sp_usr_SyncSubiektNavireo";
                case E_SystemType.Nexo:
                    return "sp_usr_SyncNexo";
                default:
                    throw new InvalidOperationException("Podany system jest nieobsługiwany");
            }
        }
        #endregion

        #region Odczyt użytkowników

        /// <summary>
        /// Looks up by the id in the source system and its type, with ElmeTia id 0 and an empty
        /// barcode. SingleOrDefault gives null when no row comes back and throws
        /// InvalidOperationException when more than one does.
        /// </summary>
        public ClE_ElmeTiaUser UserGet(Int32 vrpSystemUserId, E_SystemType vrpSystemType)
        {
            return this.UserLoad(Cl_Connection.Connection, 0, vrpSystemUserId, (Int32)vrpSystemType, String.Empty).SingleOrDefault();
        }

        /// <summary>
        /// Looks up by barcode, with both ids and the system type set to 0; the SingleOrDefault
        /// rules above apply.
        /// </summary>
        public ClE_ElmeTiaUser UserGet(String vrpBarcode)
        {
            return this.UserLoad(Cl_Connection.Connection, 0, 0, 0, vrpBarcode).SingleOrDefault();
        }

        /// <summary>
        /// Looks up by ElmeTia id, with the other filters at 0 or empty.
        /// </summary>
        public ClE_ElmeTiaUser UserGet(Int32 vrpId)
        {
            return this.UserLoad(Cl_Connection.Connection, vrpId, 0, 0, String.Empty).SingleOrDefault();
        }

        /// <summary>
        /// Passes no filters and returns every row, inactive users included.
        /// </summary>
        public IEnumerable<ClE_ElmeTiaUser> UserLoad()
        {
            return this.UserLoad(Cl_Connection.Connection, 0, 0, 0, String.Empty);
        }

        /// <summary>
        /// Dostarcza użytkowników z tabeli elmeTia_Users
        /// </summary>
        /// <param name="vrpConnection">Połączenie do bazy</param>
        /// <param name="vrpId">Id użytkownika</param>
        /// <param name="vrpSystemUserId">Id użytkownika w systemie</param>
        /// <param name="vrpSystemType">Typ systemu</param>
        /// <param name="vrpBarcode">Kod kreskowy</param>
        private IEnumerable<ClE_ElmeTiaUser> UserLoad(SqlConnection vrpConnection, Int32 vrpId, Int32 vrpSystemUserId, Int32 vrpSystemType, String vrpBarcode)
        {
            // The whole list is filled before returning, so the reader is finished before the
            // caller enumerates the result.
            var UserList = new List<ClE_ElmeTiaUser>();
            ClE_ElmeTiaUser User = null;

            // The using declaration disposes the command when the method returns.
            using var Command = new SqlCommand("sp_usr_UserLoad");
            Command.CommandType = CommandType.StoredProcedure;

            var ParameterId = new SqlParameter("@us_id", SqlDbType.Int);
            ParameterId.Direction = ParameterDirection.Input;
            var ParameterSystemUserId = new SqlParameter("@us_idsys", SqlDbType.Int);
            ParameterSystemUserId.Direction = ParameterDirection.Input;
            var ParameterSystemType = new SqlParameter("@us_systype", SqlDbType.Int);
            ParameterSystemUserId.Direction = ParameterDirection.Input;
            var ParameterBarcode = new SqlParameter("@us_barcode", SqlDbType.VarChar);
            ParameterBarcode.Direction = ParameterDirection.Input;

            Command.Parameters.Add(ParameterId);
            Command.Parameters.Add(ParameterSystemUserId);
            Command.Parameters.Add(ParameterSystemType);
            Command.Parameters.Add(ParameterBarcode);
            
            // The caller's connection is used as given; it is neither opened nor closed here.
            Command.Connection = vrpConnection;
            
            ParameterId.Value = vrpId;
            ParameterSystemUserId.Value = vrpSystemUserId;
            ParameterSystemType.Value = vrpSystemType;
            ParameterBarcode.Value = vrpBarcode;
            
            using (var Reader = Command.ExecuteReader())
            {
                while (Reader.Read())
                {
                    User = new ClE_ElmeTiaUser();
                    // Each column is checked for DBNull first; a null column leaves the property
                    // at its default, which is 0, null or false, and null for SystemType.
                    if (Reader["us_id"] != DBNull.Value)
                        User.Id = Convert.ToInt32(Reader["us_id"]);
                    if (Reader["us_systype"] != DBNull.Value)
                        User.SystemType = (E_SystemType)Convert.ToInt32(Reader["us_systype"]);
                    if (Reader["us_symbol"] != DBNull.Value)
                        User.Symbol = Convert.ToString(Reader["us_symbol"]);
                    if (Reader["us_firstname"] != DBNull.Value)
                        User.FirstName = Convert.ToString(Reader["us_firstname"]);
                    if (Reader["us_lastname"] != DBNull.Value)
                        User.LastName = Convert.ToString(Reader["us_lastname"]);
                    if (Reader["us_desc"] != DBNull.Value)
                        User.Description = Convert.ToString(Reader["us_desc"]);
                    if (Reader["us_barcode"] != DBNull.Value)
                        User.Barcode = Convert.ToString(Reader["us_barcode"]);
                    if (Reader["us_idsys"] != DBNull.Value)
                        User.SystemUserId = Convert.ToInt32(Reader["us_idsys"]);
                    if (Reader["us_xug_id"] != DBNull.Value)
                        User.GroupId = Convert.ToInt32(Reader["us_xug_id"]);
                    // Active stays false when the column is null, so such a user is dropped by
                    // UsersLoad.
                    if (Reader["us_active"] != DBNull.Value)
                        User.Active = Convert.ToBoolean(Reader["us_active"]);
                    UserList.Add(User);
                }
                Reader.Close();
            }
            return UserList;
        }
        /// <summary>
        /// Dostarcza aktywnych użytkowników z tabeli elmeTia_Users
        /// </summary>
        IEnumerable<I_User> I_UsersLoader.UsersLoad()
        {
            // Filtering happens in memory: every user is loaded and inactive ones are removed
            // afterwards.
            return this.UserLoad().Where(u => u.Active);
        }
        #endregion
    }
}
