/*
 * Declares the COM document interface SuDokument, which derives from _Obiekt. Its read-only
 * Identyfikator property is the default member, has dispatch id 0 and is returned as a VARIANT.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace InsERT
{
    [Guid("B87D03F2-9801-483C-AF9E-B00C2532226E")]
    [DefaultMember("Identyfikator")]
    [ComImport]
    [TypeIdentifier]
    public interface SuDokument : _Obiekt
    {
        [DispId(0)]
        object Identyfikator
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
    }
}
