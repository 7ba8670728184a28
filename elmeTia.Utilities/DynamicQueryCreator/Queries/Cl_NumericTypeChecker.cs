/*
 * Classifies a type as numeric by its TypeCode: every built-in integer, decimal and floating-point
 * type qualifies, and Nullable of one of them qualifies after unwrapping. Everything else,
 * including char, bool and string, does not.
 */
using System;

namespace elmeTia.Utilities.DynamicQueryCreator.Queries
{
    /// <summary>
    /// Checks wether object is numeric type
    /// </summary>
    public class Cl_NumericTypeChecker
    {
        public bool IsNumericType(object vrpObject)
        {
            // vrpObject must not be null, since its runtime type is read.
            return IsNumericType(vrpObject.GetType());
        }

        public bool IsNumericType(Type vrpType)
        {
            // Type.GetTypeCode reports an enum by its underlying type, so enums count as numeric
            // too.
            var vrlTypeCode = Type.GetTypeCode(vrpType);

            switch (vrlTypeCode)
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                case TypeCode.Object:
                    return vrpType.IsGenericType
                           && (vrpType.GetGenericTypeDefinition() == typeof(Nullable<>)
                               && IsNumericType(Nullable.GetUnderlyingType(vrpType)));
                default:
                    return false;
            }
        }
    }
}
