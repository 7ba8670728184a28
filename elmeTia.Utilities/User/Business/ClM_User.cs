/*
 * Loads rows of the system's own user table through sp_uti_UserLoad and maps each one to
 * ClE_SystemUser. Two private UserLoad overloads do the same work: one takes a connection string
 * and opens and closes its own connection, the other runs on a connection supplied by the caller,
 * which must already be open. The public UserGet and UserLoad methods pick one of these, passing a
 * user id, or 0 for the list methods. The interface UsersLoad uses the shared
 * Cl_Connection.Connection. The two overloads repeat the same column-to-property mapping, so a
 * change to one has to be made in the other as well.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using elmeTia.Utilities.User.Entity;
using elmeTia.Utilities.User.Interface;

namespace elmeTia.Utilities.User.Business
{
    public class ClM_User : I_UsersLoader
    {
        #region Odczyt użytkowników

        /// <summary>
        /// Udostępnia parametry użytkownika
        /// </summary>
        /// <param name="vrpConnectionString">Ciąg do połączenia</param>
        /// <param name="vrpUserId">Id użytkownika do załadowania</param>
        /// <returns>ClE_SystemUser</returns>
        public ClE_SystemUser UserGet(String vrpConnectionString, Int32 vrpUserId)
        {
            // SingleOrDefault gives null when the id matches no row and throws
            // InvalidOperationException when more than one row comes back.
            return this.UserLoad(vrpConnectionString, vrpUserId).SingleOrDefault();
        }
        /// <summary>
        /// Same as the string overload, but on a connection the caller has already opened.
        /// </summary>
        public ClE_SystemUser UserGet(SqlConnection vrpConnection, Int32 vrpUserId)
        {
            return this.UserLoad(vrpConnection, vrpUserId).SingleOrDefault();
        }

        /// <summary>
        /// Dostarcza użytkowników określonego systemu
        /// </summary>
        /// <param name="vrpConnectionString">Ciąg do połączenia</param>
        /// <returns>List<ClE_SystemUser></returns>
        public IEnumerable<ClE_SystemUser> UserLoad(String vrpConnectionString)
        {
            // Id 0 is sent as the filter value for the list.
            return this.UserLoad(vrpConnectionString, 0);
        }

        public IEnumerable<ClE_SystemUser> UserLoad(SqlConnection vrpConnection)
        {
            // Id 0 again, on the caller's connection.
            return this.UserLoad(vrpConnection, 0);
        }

        /// <summary>
        /// Dostarcza parametry użytkowników
        /// </summary>
        /// <param name="vrpConnectionString">Ciąg do połączenia</param>
        /// <param name="vrpUserId">Id użytkownika</param>
        /// <returns>List<ClE_SystemUser>, jeśli dostarczy pusty List, wtedy nie ma żadnych użytkowników</returns>
        private List<ClE_SystemUser> UserLoad(String vrpConnectionString, Int32 vrpUserId)
        {
            List<ClE_SystemUser> UserList = new List<ClE_SystemUser>();
            ClE_SystemUser User = null;

            // The command is built before the connection exists and is attached to it inside the
            // using block.
            SqlCommand Command = new SqlCommand("sp_uti_UserLoad");
            Command.CommandType = CommandType.StoredProcedure;
            SqlParameter Parameter0 = new SqlParameter("@uz_Id", SqlDbType.Int);
            Parameter0.Direction = ParameterDirection.Input;
            Command.Parameters.Add(Parameter0);
            // This connection is owned here, so the using closes it even when reading throws.
            using (SqlConnection Connection = new SqlConnection(vrpConnectionString))
            {
                Command.Connection = Connection;
                // The connection is opened before execution, so an invalid connection string or an
                // unreachable server fails here.
                Connection.Open();
                Parameter0.Value = vrpUserId;
                using (SqlDataReader Reader = Command.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        User = new ClE_SystemUser();
                        // A null column leaves the property at its default, which is 0, null or
                        // false.
                        if (Reader["uz_Id"] != DBNull.Value)
                            User.Id = Convert.ToInt32(Reader["uz_Id"]);
                        if (Reader["uz_Identyfikator"] != DBNull.Value)
                            User.Identyfikator = Convert.ToString(Reader["uz_Identyfikator"]);
                        if (Reader["uz_Nazwisko"] != DBNull.Value)
                            User.Surname = Convert.ToString(Reader["uz_Nazwisko"]);
                        if (Reader["uz_Imie"] != DBNull.Value)
                            User.Name = Convert.ToString(Reader["uz_Imie"]);
                        if (Reader["uz_Login"] != DBNull.Value)
                            User.Login = Convert.ToString(Reader["uz_Login"]);
                        if (Reader["uz_Haslo"] != DBNull.Value)
                            User.Password = Convert.ToString(Reader["uz_Haslo"]);
                        // Convert.ToBoolean takes a bit column as is; a numeric column would
                        // become true for any nonzero value.
                        if (Reader["uz_Status"] != DBNull.Value)
                            User.Status = Convert.ToBoolean(Reader["uz_Status"]);
                        if (Reader["uz_IdKasy"] != DBNull.Value)
                            User.CashRegisterId = Convert.ToInt32(Reader["uz_IdKasy"]);
                        if (Reader["uz_BlokadaKasy"] != DBNull.Value)
                            User.CashRegisterBlockade = Convert.ToBoolean(Reader["uz_BlokadaKasy"]);
                        // The value goes into the property spelled WarhouseId, which is the name
                        // callers must use.
                        if (Reader["uz_IdMagazynu"] != DBNull.Value)
                            User.WarhouseId = Convert.ToInt32(Reader["uz_IdMagazynu"]);
                        if (Reader["uz_Program"] != DBNull.Value)
                            User.Program = Convert.ToInt32(Reader["uz_Program"]);
                        if (Reader["uz_PracaZdalna"] != DBNull.Value)
                            User.RemoteWork = Convert.ToBoolean(Reader["uz_PracaZdalna"]);
                        if (Reader["uz_IdPracownika"] != DBNull.Value)
                            User.EmployeeId = Convert.ToInt32(Reader["uz_IdPracownika"]);
                        if (Reader["uz_IdKompozycji"] != DBNull.Value)
                            User.CompositionId = Convert.ToInt32(Reader["uz_IdKompozycji"]);
                        if (Reader["uz_IdGrupy"] != DBNull.Value)
                            User.GroupId = Convert.ToInt32(Reader["uz_IdGrupy"]);
                        if (Reader["uz_EMail"] != DBNull.Value)
                            User.EMail = Convert.ToString(Reader["uz_EMail"]);
                        if (Reader["uz_GaduGadu"] != DBNull.Value)
                            User.GaduGadu = Convert.ToString(Reader["uz_GaduGadu"]);
                        if (Reader["uz_Skype"] != DBNull.Value)
                            User.Skype = Convert.ToString(Reader["uz_Skype"]);
                        // Each row becomes its own entity, so the list holds one item per returned
                        // row and is empty when none come back.
                        UserList.Add(User);
                    }
                    Reader.Close();
                }
            }
            return UserList;
        }
        /// <summary>
        /// Dostarcza parametry użytkowników
        /// </summary>
        /// <param name="vrpConnection">Połączenie</param>
        /// <param name="vrpUserId">Id użytkownika</param>
        /// <returns>List<ClE_SystemUser></returns>
        private List<ClE_SystemUser> UserLoad(SqlConnection vrpConnection, Int32 vrpUserId)
        {
            List<ClE_SystemUser> UserList = new List<ClE_SystemUser>();
            ClE_SystemUser User = null;

            SqlCommand Command = new SqlCommand("sp_uti_UserLoad");
            Command.CommandType = CommandType.StoredProcedure;
            SqlParameter Parameter0 = new SqlParameter("@uz_Id", SqlDbType.Int);
            Parameter0.Direction = ParameterDirection.Input;
            Command.Parameters.Add(Parameter0);

            // The caller's connection is neither opened nor closed here. ExecuteReader throws
            // InvalidOperationException if the connection is closed, or if another reader is still
            // open on it and the connection does not allow multiple active result sets.
            Command.Connection = vrpConnection;
            Parameter0.Value = vrpUserId;
            using (SqlDataReader Reader = Command.ExecuteReader())
            {
                while (Reader.Read())
                {
                    User = new ClE_SystemUser();
                    // The mapping matches the connection-string overload column for column.
                    if (Reader["uz_Id"] != DBNull.Value)
                        User.Id = Convert.ToInt32(Reader["uz_Id"]);
                    if (Reader["uz_Identyfikator"] != DBNull.Value)
                        User.Identyfikator = Convert.ToString(Reader["uz_Identyfikator"]);
                    if (Reader["uz_Nazwisko"] != DBNull.Value)
                        User.Surname = Convert.ToString(Reader["uz_Nazwisko"]);
                    if (Reader["uz_Imie"] != DBNull.Value)
                        User.Name = Convert.ToString(Reader["uz_Imie"]);
                    if (Reader["uz_Login"] != DBNull.Value)
                        User.Login = Convert.ToString(Reader["uz_Login"]);
                    if (Reader["uz_Haslo"] != DBNull.Value)
                        User.Password = Convert.ToString(Reader["uz_Haslo"]);
                    if (Reader["uz_Status"] != DBNull.Value)
                        User.Status = Convert.ToBoolean(Reader["uz_Status"]);
                    if (Reader["uz_IdKasy"] != DBNull.Value)
                        User.CashRegisterId = Convert.ToInt32(Reader["uz_IdKasy"]);
                    if (Reader["uz_BlokadaKasy"] != DBNull.Value)
                        User.CashRegisterBlockade = Convert.ToBoolean(Reader["uz_BlokadaKasy"]);
                    if (Reader["uz_IdMagazynu"] != DBNull.Value)
                        User.WarhouseId = Convert.ToInt32(Reader["uz_IdMagazynu"]);
                    if (Reader["uz_Program"] != DBNull.Value)
                        User.Program = Convert.ToInt32(Reader["uz_Program"]);
                    if (Reader["uz_PracaZdalna"] != DBNull.Value)
                        User.RemoteWork = Convert.ToBoolean(Reader["uz_PracaZdalna"]);
                    if (Reader["uz_IdPracownika"] != DBNull.Value)
                        User.EmployeeId = Convert.ToInt32(Reader["uz_IdPracownika"]);
                    if (Reader["uz_IdKompozycji"] != DBNull.Value)
                        User.CompositionId = Convert.ToInt32(Reader["uz_IdKompozycji"]);
                    if (Reader["uz_IdGrupy"] != DBNull.Value)
                        User.GroupId = Convert.ToInt32(Reader["uz_IdGrupy"]);
                    if (Reader["uz_EMail"] != DBNull.Value)
                        User.EMail = Convert.ToString(Reader["uz_EMail"]);
                    if (Reader["uz_GaduGadu"] != DBNull.Value)
                        User.GaduGadu = Convert.ToString(Reader["uz_GaduGadu"]);
                    if (Reader["uz_Skype"] != DBNull.Value)
                        User.Skype = Convert.ToString(Reader["uz_Skype"]);
                    UserList.Add(User);
                }
                Reader.Close();
            }
            return UserList;
        }
        /// <summary>
        /// Dostarcza użytkowników systemowych
        /// </summary>
        IEnumerable<I_User> I_UsersLoader.UsersLoad()
        {
            // No Status filter is applied here, unlike the ElmeTia loader, so every returned row
            // is passed on. The List<ClE_SystemUser> converts to IEnumerable<I_User> through
            // interface covariance, and callers see the explicit I_User members of ClE_SystemUser.
            return this.UserLoad(Cl_Connection.Connection);
        }
        #endregion
    }
}
