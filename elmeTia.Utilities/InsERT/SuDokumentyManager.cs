/*
 * COM interop declaration of the object returned by Subiekt.SuDokumentyManager; each of its ten
 * methods is called by DispId and returns a SuDokument marshalled as a COM interface.
 */
using System.Runtime.InteropServices;

namespace InsERT
{
    /// <summary>
    /// ComImport with this Guid binds the interface to an existing COM type, so the Guid must match
    /// the one the server exposes.
    /// </summary>
    [Guid("D0253C29-C18B-466C-91FC-B0D29BF38ADB")]
	[ComImport]
    public interface SuDokumentyManager : _GTA
    {
        /// <summary>
        /// DispIds are not contiguous, running 109, 112–116, 119, 120, 122 and 123; each must equal
        /// the server's dispatch id, so none may be renumbered.
        /// </summary>
        [DispId(109)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajFS();
		
        [DispId(112)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajMM();
		
        [DispId(113)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajPA();
		
        [DispId(114)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajPAi();
		
        [DispId(115)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajPW();
		
        [DispId(116)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajPZ();
		
        [DispId(119)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajRW();
		
        [DispId(120)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajWZ();
		
        [DispId(122)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajZD();
		
        [DispId(123)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SuDokument DodajZK();
    }
}
