using System.Reflection;

namespace elmeTia.Utilities.DynamicQueryCreator
{
    /// <summary>
    /// Kolumna generowanego obiektu.
    /// </summary>
    public class Cl_Column
    {
        #region properties
        /// <summary>
        /// Column name. It is stored separately from Property.
        /// </summary>
        public string Name{ get; set; }

        /// <summary>
        /// Reflection handle of the generated object's property that this column maps to.
        /// </summary>
        public PropertyInfo Property{ get; set; }

        /// <summary>
        /// Pole określa czy dana kolumna jest kolumną identity w bazie.
        /// </summary>
        public bool IsIdentity{ get; set; }

        /// <summary>
        /// Pole określa czy dana kolumna jest kluczem głównym.
        /// </summary>
        public bool IsPrimaryKey { get; set; }
        #endregion
    }
}
