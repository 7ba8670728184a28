/*
 * Declares a COM interface whose single member is the default property at dispatch id 0, which
 * returns the connection string marshalled as a BSTR.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ADODB
{
    [Guid("903BEDBD-BCC5-46D7-B5E3-31D934F548FC")]
    [ComImport]
    [DefaultMember("ConnectionString")]
    public interface Connection
    {
        [DispId(0)]
        string ConnectionString
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
