using System;
using System.Runtime.InteropServices;

namespace InsERT
{
    /// <summary>
    /// Each property uses one DispId for getter and setter; those ids and the Guid must match the
    /// COM server, or late-bound calls reach the wrong member. Uruchom's two int arguments default
    /// to 0 when omitted.
    /// </summary>
    [Guid("A60CB276-B0FB-498E-8885-33B01B4525E9")]
	[ComImport]
    public interface _GT
    {
		/// <summary>
		/// Serwer, na którym jest uruchomione.
		/// </summary>
		[DispId(4)]		
		string Serwer { [DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(4)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Baza danych, w kontekście której jest uruchomione.
		/// </summary>
		[DispId(5)]		
		string Baza { [DispId(5)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(5)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Identyfikacja użytkownika, w kontekście którego jest uruchomione.
		/// </summary>
		[DispId(6)]		
		string Uzytkownik { [DispId(6)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(6)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Hasło użytkownika, w kontekście którego jest uruchomione.
		/// </summary>
		[DispId(7)]		
		string UzytkownikHaslo { [DispId(7)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(7)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Operator name, paired with OperatorHaslo just as Uzytkownik pairs with UzytkownikHaslo.
		/// </summary>
		[DispId(8)]		
		string Operator { [DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(8)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Hasło operatora, w kontekście którego jest uruchomione.
		/// </summary>
		[DispId(9)]		
		string OperatorHaslo { [DispId(9)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(9)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Typ autentykacji użytkownika.
		/// </summary>
		[DispId(11)]		
		AutentykacjaEnum Autentykacja { [DispId(11)] get; [DispId(11)] [param: In] set; }
		/// <summary>
		/// Uruchomienie systemu ERP
		/// </summary>
		[DispId(12)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Aplikacja Uruchom([In, Optional, DefaultParameterValue(0)] int TypDopasowania, [In, Optional, DefaultParameterValue(0)] int TypUruchomienia);
    }
}
