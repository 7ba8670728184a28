/*
 * Declares a COM interface with a single Dodaj method, dispatch id 110. Dodaj takes a VARIANT
 * argument and returns an IWcDokument.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InsERT
{
    [Guid("9707325D-4FAE-4EF2-8C94-B37628E38695")]
    [ComImport]
    [TypeIdentifier]
    public interface InwentaryzacjaManager : _GTA
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(110)]
        IWcDokument Dodaj([In][MarshalAs(UnmanagedType.Struct)] object vData);
    }
}
