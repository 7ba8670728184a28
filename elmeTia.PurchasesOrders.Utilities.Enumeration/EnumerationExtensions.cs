using System;
using System.ComponentModel;
using System.Reflection;

namespace elmeTia.PurchasesOrders.Utilities.Enumeration
{
    /// <summary>
    /// Provides extension methods for working with enumeration values.
    /// </summary>
    public static class EnumerationExtensions
    {
        /// <summary>
        /// Retrieves the description associated with an enumeration value.
        /// </summary>
        /// <param name="vrlValue">The enumeration value for which to retrieve the description.</param>
        /// <returns>
        /// The description associated with the enumeration value if it exists; otherwise, the name of the enumeration value.
        /// </returns>
        public static string GetEnumDescription(Enum vrlValue)
        {
            // A value with no single named member, such as an undefined number or combined flags,
            // formats as digits or a comma list, so no field is found. A null argument throws
            // here.
            FieldInfo vrlField = vrlValue.GetType().GetField(vrlValue.ToString());
            if (vrlField == null)
            {
                return vrlValue.ToString();
            }
            DescriptionAttribute[] vrlAttributes = (DescriptionAttribute[])vrlField.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (vrlAttributes != null && vrlAttributes.Length > 0)
            {
                // Only the first description counts; a member without one falls back to its name.
                return vrlAttributes[0].Description;
            }
            else
            {
                return vrlValue.ToString();
            }
        }
    }
}
