namespace elmeTia.Utilities.Parameter.Entity
{
  using System;

  using elmeTia.Utilities.Parameter.Utilities;

  /// <summary>
  /// Klasa reprezentująca parametr programu.
  /// </summary>
  public class ClE_Parameter
  {
    /// <summary>
    /// Tworzy nową instancję <see cref="ClE_Parameter"/>.
    /// </summary>
    public ClE_Parameter()
    {
      // Parameters created by this constructor default to the UserEditable level. The other
      // constructor takes the level as an argument, with the same default.
      LevelEnum = E_ParameterLevel.UserEditable;
    }

    /// <summary>
    /// Tworzy nową instancję <see cref="ClE_Parameter"/>.
    /// </summary>
    public ClE_Parameter(string vrpName, string vrpValue, string vrpDescription, int vrpProgramId, byte vrpType, byte vrpLevel = (byte)E_ParameterLevel.UserEditable, Byte? vrpValueType = null, string vrpValidationRule = null)
    {
      Name = vrpName;
      DefaultValue = vrpValue;
      Description = vrpDescription;
      ProgramId = vrpProgramId;
      // Type and Level are raw bytes. TypeEnum and LevelEnum cast them in both directions, and
      // enum casts never throw, so an out-of-range byte reads back as an undefined enum value.
      Type = vrpType;
      Level = vrpLevel;
      ValueType = vrpValueType;
      ValidationRule = vrpValidationRule;
    }

    /// <summary>
    /// Id.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nazwa parametru.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Wartość domyślna.
    /// </summary>
    public string DefaultValue { get; set; }

    /// <summary>
    /// Opis parametru.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Id programu.
    /// </summary>
    public int ProgramId { get; set; }

    /// <summary>
    /// Typ parametru.
    /// </summary>
    public Byte Type { get; set; }

    /// <summary>
    /// Typ parametru (słownikowo).
    /// </summary>
    public E_DefaultValueType TypeEnum { get { return (E_DefaultValueType)Type; } set { this.Type = (byte)value; } }

    /// <summary>
    /// Level parametru.
    /// </summary>
    public Byte Level{ get; set; }

    /// <summary>
    /// Poziom parametru (słownikowo).
    /// </summary>
    public E_ParameterLevel LevelEnum { get { return (E_ParameterLevel)Level; } set { this.Level = (byte)value; } }

    /// <summary>
    /// Typ wartości.
    /// </summary>
    public Byte? ValueType { get; set; }

    /// <summary>
    /// When true, a null value does not make the parameter invalid for saving. Neither constructor
    /// sets it, so it starts as false.
    /// </summary>
    public bool AllowNullValue { get; set; }

    /// <summary>
    /// Walidacja.
    /// </summary>
    public string ValidationRule { get; set; }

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

    /// <summary>
    /// To string.
    /// </summary>
    public override string ToString()
    {
      // Returns Name, which is null until it is assigned.
      return Name;
    }

  }
}
