/*
 * Implements I_User as a simple value holder, built either from five separate values or by copying
 * from another I_User. The copying constructor reads the five fields once, so later changes to the
 * source are not seen, even though the source reference is kept in vrcUser. Description and
 * GroupName always return an empty string.
 */
using System;
using elmeTia.Utilities.User.Interface;

namespace elmeTia.Utilities.User
{
    public class Cl_User : I_User
    {
        /// <summary>
        /// Holds the I_User the object was copied from; the value constructor sets it to null.
        /// </summary>
        private I_User vrcUser = null;
        public Cl_User(Int32 vrpId, String vrpFirstName, String vrpLastName, String vrpSymbol, String vrpBarcode)
        {
            this.Id = vrpId;
            this.FirstName = vrpFirstName;
            this.LastName = vrpLastName;
            this.Symbol = vrpSymbol;
            this.Barcode = vrpBarcode;

            this.vrcUser = null;
        }
        /// <summary>
        /// vrpUser must not be null, because UpdateFields reads its properties right away and would
        /// throw NullReferenceException.
        /// </summary>
        public Cl_User(I_User vrpUser)
        {
            this.vrcUser = vrpUser;
            this.UpdateFields(vrpUser);
        }

        private void UpdateFields(I_User vrpUser)
        {
            this.Id = vrpUser.Id;
            this.FirstName = vrpUser.FirstName;
            this.LastName = vrpUser.LastName;
            this.Symbol = vrpUser.Symbol;
            this.Barcode = vrpUser.Barcode;
        }

        #region Pola użytkownika
        public Int32 Id { get; set; }                       // Id
        public String FirstName { get; set; }               // Imie
        public String LastName { get; set; }                // Nazwisko
        public String FullName
        {
            // Trim removes the joining space when a part is missing: FirstName "X" with LastName
            // null gives "X ", trimmed to "X", and both null give an empty string.
            get { return String.Format("{0} {1}", this.FirstName, this.LastName).Trim(); }
        }                     // Pełne nazwa                   
        public String Symbol { get; set; }                  // Identyfikator
        public String Barcode { get; set; }                 // Kod kreskowy
        #endregion
        #region Pola niewykorzystywane
        public String Description                           // Opis      
        {
            get { return String.Empty; }                    
        }
        public String GroupName
        {
            get { return String.Empty; }
        }
        #endregion
    }
}
