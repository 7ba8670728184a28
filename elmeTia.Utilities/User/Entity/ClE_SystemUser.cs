/*
 * Holds one row of the system user table as filled by ClM_User and keeps the table's own property
 * names. Explicit interface members map them onto I_User: FirstName reads Name, LastName reads
 * Surname, and Symbol reads Identyfikator. Description, GroupName and Barcode always return an
 * empty string. These members are reachable only through an I_User reference; on the class itself,
 * only the table-named properties exist.
 */
using elmeTia.Utilities.User.Interface;
using System;

namespace elmeTia.Utilities.User.Entity
{
    public class ClE_SystemUser : I_UserEntity, I_User
    {
        #region Właściwości użytkownika
        public Int32 Id { get; set; }               // Id
        public String Identyfikator { get; set; }   // Identyfikator
        public String Surname { get; set; }         // Nazwisko
        public String Name { get; set; }            // Imię
        public String FullName
        {
            // The first name comes first, and Trim drops the space when one part is missing, so
            // Name "X" with Surname null gives "X".
            get { return String.Format("{0} {1}", this.Name, this.Surname).Trim(); }
        }                        // Pełne nazwa                     
        public String Login { get; set; }           // Login
        public String Password { get; set; }        // Hasło
        public Boolean Status { get; set; }         // Status
        public Int32 CashRegisterId { get; set; }   // Id kasy
        public Boolean CashRegisterBlockade { get; set; } // Blokada kasy
        public Int32 WarhouseId { get; set; }       // Id magazynu
        public Int32 Program { get; set; }          // Program
        public Boolean RemoteWork { get; set; }     // Praca zdalna
        public Int32 EmployeeId { get; set; }       // Id pracownika
        public Int32 CompositionId { get; set; }    // Id kompozycji
        public Int32 GroupId { get; set; }          // Id grupy
        public String EMail { get; set; }           // Email
        public String GaduGadu { get; set; }        // Numer Gadu Gadu
        public String Skype { get; set; }           // Numer skype
        String I_User.FirstName
        {
            get { return Name; }
        }
        String I_User.LastName
        {
            get { return Surname; }
        }
        String I_User.Description
        {
            get { return String.Empty; }
        }
        String I_User.GroupName
        {
            get { return String.Empty; }
        }
        /// <summary>
        /// Callers that use I_User see Identyfikator as the symbol, which is how this entity fits
        /// code written for ClE_ElmeTiaUser.
        /// </summary>
        String I_User.Symbol
        {
            get { return this.Identyfikator; }
        }
        String I_User.Barcode
        {
            get { return String.Empty; }
        }
        #endregion
    }
}
