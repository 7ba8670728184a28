using System.Reflection;
using System.Runtime.InteropServices;

namespace InsERT
{
    /// <summary>
    /// COM import; the GUID and DispId 0 must match the registered type library, and Polaczenie is
    /// the default member.
    /// </summary>
    [Guid("07028F5E-3595-4DB0-9E33-B8684DA6FA3C")]
	[DefaultMember("Polaczenie")]
	[ComImport]
    public interface Baza
    {
		/// <summary>
		/// Połączenie ADO z bazą danych programu.
		/// </summary>
		[DispId(0)]
		ADODB.Connection Polaczenie { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
