/*
 * Declares COM interop types for the InsERT automation library. It contains an authentication-mode
 * enum, the Aplikacja interface whose default member returns a Baza, and the IWcDokument interface
 * whose default member Identyfikator is returned as a VARIANT. E_InsertSystem sits outside the
 * namespace and names three InsERT systems.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace InsERT
{
    [TypeIdentifier("F1E91071-83CC-4766-90BA-E038B005ACE5", "InsERT.AutentykacjaEnum")]
    public enum AutentykacjaEnum
    {
        gtaAutentykacjaMieszana,
        gtaAutentykacjaWindows
    }

    [DefaultMember("Baza")]
    [Guid("F86219C4-E1C0-47A7-BC55-3C0D03761F3D")]
    [ComImport]
    [TypeIdentifier]
    public interface Aplikacja : _GTA
    {
        [DispId(0)]
        Baza Baza
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [DefaultMember("Identyfikator")]
    [ComImport]
    [Guid("0A5AAC69-C5F3-412C-A924-FAC9F4F3923E")]
    [TypeIdentifier]
    public interface IWcDokument : _Obiekt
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

public enum E_InsertSystem
{
    Subiekt,
    Navireo,
    SubiektNavireo
}
