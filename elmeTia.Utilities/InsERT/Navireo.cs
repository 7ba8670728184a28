using System.Reflection;
using System.Runtime.InteropServices;

namespace InsERT
{
    /// <summary>
    /// COM import; DispId 0 makes Baza the default member, the database the program runs in.
    /// </summary>
    [Guid("B2D8769A-112E-4C34-A4C2-EBDDE1F7D1FD")]
	[DefaultMember("Baza")]
	[ComImport]
    public interface Navireo : _GTA
    {
		/// <summary>
		/// Baza danych w kontekście, której jest uruchomione.
		/// </summary>
		[DispId(0)]
		Baza Baza { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
