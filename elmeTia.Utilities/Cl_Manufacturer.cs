/*
 * Supplies fixed manufacturer contact data for I_Manufacturer. Every property is virtual, so a
 * derived class can replace single values.
 */
namespace elmeTia.Utilities
{
    public class Cl_Manufacturer : I_Manufacturer
    {
        #region I_Manufacturer

        public virtual string Address
        {
            get
            {
                return "ul. Przykładowa 1 , 00-000 Przykładowo";
            }
        }

        public virtual string Email
        {
            get
            {
                return "elmetia@elmetia.example";
            }
        }

        public virtual string WWW
        {
            get
            {
                return "www.elmetia.example";
            }
        }

        /// <summary>
        /// A single space, not an empty string; Fax does the same.
        /// </summary>
        public virtual string Phone2
        {
            get
            {
                return " ";
            }
        }

        public virtual string Phone1
        {
            get
            {
                return "(00) 000-00-00";
            }
        }
        
        public virtual string Name
        {
            get
            {
                return "elmeTia";
            }
        }

        public virtual string Fax
        {
            get
            {
                return " ";
            }
        }

        #endregion
    }
}
