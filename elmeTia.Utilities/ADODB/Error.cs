/*
 * Declares a COM-imported ADO error interface that exposes only a read-only Description string.
 * Description is the default member and is marshalled as a BSTR.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ADODB
{
    [Guid("00000500-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    [DefaultMember("Description")]
    [TypeIdentifier]
    public interface Error
    {
        [DispId(0)]
        string Description
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
