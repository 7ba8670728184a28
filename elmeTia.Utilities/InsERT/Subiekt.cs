/*
 * COM interop declaration of the Subiekt application object, extending Aplikacja; it exposes the
 * database, a default context warehouse id passed as a VARIANT, a shutdown call, and four
 * read-only manager objects, including the SuDokumentyManager.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace InsERT
{
    /// <summary>
    /// DefaultMember names Baza, whose DispId 0 is also the COM default member, so both point to
    /// the same property.
    /// </summary>
    [Guid("1AC1D192-883C-4B55-9EF3-19DE0DE3FC68")]
	[DefaultMember("Baza")]
	[ComImport]
    public interface Subiekt : Aplikacja
    {
		/// <summary>
		/// Baza danych w kontekście, której jest uruchomione.
		/// </summary>
		[DispId(0)]		
		Baza Baza { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		/// <summary>
		/// Zamknięcie programu, w kontekście, którego jest uruchomione.
		/// </summary>
		[DispId(7)]
		bool Zakoncz();
		/// <summary>
		/// Domyślny magazyn kontekstowy.
		/// </summary>
		[DispId(15)]
		object MagazynId { [DispId(15)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(15)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
		/// <summary>
		/// Each manager getter is dispatched by its DispId, namely 23, 24, 25 and 28, and these
		/// must match the server's ids.
		/// </summary>
		[DispId(23)]		
		SuDokumentyManager SuDokumentyManager { [DispId(23)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(24)]		
		KontrahenciManager KontrahenciManager { [DispId(24)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(25)]		
		TowaryManager TowaryManager { [DispId(25)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(28)]		
		InwentaryzacjaManager InwentaryzacjaManager { [DispId(28)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
