/*
 * COM interop base declaration exposing Identyfikator as a VARIANT object; DispId 0 and
 * DefaultMember make it the default member.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace InsERT
{
    [DefaultMember("Identyfikator")]
	[Guid("BA076A35-78AF-4343-8511-14AEEAB126F9")]
	[ComImport]
    public interface _Obiekt : _GTA
    {

        [DispId(0)]        
        object Identyfikator { [DispId(0)] [return: MarshalAs(UnmanagedType.Struct)] get; }
    }
}
