namespace elmeTia.Utilities.Parameter.Entity
{
  using System;

  /// <summary>
  /// Klasa zawierająca informacje o wartościach parametrów.
  /// </summary>
  public class ClE_ParameterValue
  {
    /// <summary>
    /// Tworzy nową instancję <see cref="ClE_ParameterValue"/>.
    /// </summary>
    public ClE_ParameterValue()
    {
    }

    /// <summary>
    /// Tworzy nową instancję <see cref="ClE_ParameterValue"/>.
    /// </summary>
    public ClE_ParameterValue(string vrpValue, int vrpUserId, string vrpWorkstation)
    {
      // Only the value, user and workstation are set here. Id and ParameterId stay 0, DateInsert
      // stays DateTime.MinValue, the audit names and nullable update fields stay null, so the
      // caller must assign ParameterId itself.
      Value = vrpValue;
      // UserId and Workstation are stored as given, with no check for zero, null or empty.
      UserId = vrpUserId;
      Workstation = vrpWorkstation;
    }

    /// <summary>
    /// Id
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Id z tabeli z parametrami.
    /// </summary>
    public int ParameterId { get; set; }

    /// <summary>
    /// Wartość.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Id użytkownika.
    /// </summary>
    public int UserId { get; set; }

    /// <summary>
    /// Nazwa stacji.
    /// </summary>
    public string Workstation { get; set; }

    /// <summary>
    /// Id użytkownika, który utworzył rekord.
    /// </summary>
    public Int32 UserIdInsert { get; set; }

    /// <summary>
    /// Nazwisko użytkownika, który utworzył rekord.
    /// </summary>
    public String UserNameInsert { get; set; }

    /// <summary>
    /// Data utworzenia rekordu.
    /// </summary>
    public DateTime DateInsert { get; set; }

    /// <summary>
    /// Id użytkownika, który zmodyfikował rekord.
    /// </summary>
    public Int32? UserIdUpdate { get; set; }

    /// <summary>
    /// Nazwisko użytkownika, który zmodyfikował rekord.
    /// </summary>
    public String UserNameUpdate { get; set; }

    /// <summary>
    /// Data modyfikacji rekordu.
    /// </summary>
    public DateTime? DateUpdate { get; set; }
  }
}
