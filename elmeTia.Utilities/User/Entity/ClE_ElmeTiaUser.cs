/*
 * Holds one row of the ElmeTia user table as filled by ClM_ElmeTiaUser.UserLoad and exposes it
 * through I_User. Only GroupId is stored, so GroupName read through I_User is always an empty
 * string.
 */
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.User.Interface;
using System;

namespace elmeTia.Utilities.User.Entity
{
    public class ClE_ElmeTiaUser : I_User
    {
        #region Pola użytkownika
        public Int32 Id { get; set; }                                   // Id
        /// <summary>
        /// Nullable, so a row with a null system type stays null instead of taking the enum's zero
        /// value.
        /// </summary>
        public E_SystemType? SystemType { get; set; }                   // Typ systemu
        public String Symbol { get; set; }                              // Symbol użytkownika
        public String FirstName { get; set; }                           // Imię
        public String LastName { get; set; }                            // Nazwisko
        public String Description { get; set; }                         // Opis
        public String Barcode { get; set; }                             // Kod kreskowy
        public Int32 SystemUserId { get; set; }                         // Id użytkownika systemowego
        public Int32 GroupId { get; set; }                              // Id Grupy
        String I_User.GroupName                                         // nazwa grupy
        {
            get { return String.Empty; }
        }
        /// <summary>
        /// ClM_ElmeTiaUser's UsersLoad keeps only users with this set to true.
        /// </summary>
        public Boolean Active { get; set; }                             // Aktywny
        #endregion
    }
}
