/*
 * Keeps one program's named settings in memory and stores them in the database. Building an
 * instance checks the user and program ids and may copy rows from the old parameter table. The
 * first load comes from ReloadParameters or from the first call that needs the data. It reads each
 * stored parameter and its per-user or per-workstation value, runs the subclass's Init to register
 * the names it uses, then drops every name Init did not register. Callers read and write values
 * through the indexer. SaveParameters or SaveParameter then checks that required values are set
 * and writes inside a transaction.
 */
namespace elmeTia.Utilities.Parameter
{
  using System;
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Transactions;

  using elmeTia.Utilities.Parameter.Business;
  using elmeTia.Utilities.Parameter.Entity;
  using elmeTia.Utilities.Parameter.Utilities;
  using elmeTia.Utilities.Utilities;

  /// <summary>
  /// Bazowa klasa do zarządzania parametrami.
  /// </summary>
  public abstract class Cl_ParameterBase
  {
    private readonly int                                     vrcProgramId;
    private readonly int                                     vrcUserId;
    private readonly string                                  vrcUserName;
    /// <summary>
    /// Names registered through InitParam during the current load; anything not listed here is
    /// dropped after Init runs.
    /// </summary>
    private readonly ICollection<string>                     vrcInitializedParameters = new List<string>();
    /// <summary>
    /// Stays null until the first load. Every public entry point checks for null and reloads first.
    /// ClE_Parameter does not override Equals or GetHashCode, so lookups match the exact key
    /// instance.
    /// </summary>
    private          Dictionary<ClE_Parameter, ClE_ParameterValue> vrcParameters;

    /// <summary>
    /// Metoda wywoływana podczas ponownego załadowywania parametrów (patrz: <see cref="ReloadParameters" />).
    /// Należy w niej wykonać wszystkie inicjalizacje (<see cref="InitParam(string,object,E_DefaultValueType,string,bool)"/>).
    /// </summary>
    protected abstract void Init();

    /// <summary>
    /// Tworzy nową instancję <see cref="Cl_ParameterBase"/>.
    /// </summary>
    /// <param name="vrpLicense">Uprawnienia aplikacji.</param>
    public Cl_ParameterBase(I_LicenseDetails vrpLicense) : this(vrpLicense.ProgramId)
    {
    }

    /// <summary>
    /// Tworzy nową instancję <see cref="Cl_ParameterBase"/>.
    /// </summary>
    /// <param name="vrpProgramId">Id programu (spc_prid).</param>
    public Cl_ParameterBase(int vrpProgramId) : this(vrpProgramId, Cl_ProgramProperties.User.Id, Cl_ProgramProperties.User.FullName)
    {
    }

    internal Cl_ParameterBase(int vrpProgramId, int vrpUserId, string vrpUserName)
    {
      this.vrcProgramId = vrpProgramId;
      this.vrcUserId = vrpUserId;
      this.vrcUserName = vrpUserName;

      // Zero means no user was set, so construction stops before the user id is checked against
      // the program id and before any database access.
      if (this.vrcUserId == 0)
      {
        throw new ArgumentException("Należy zainicjalizować UserId.");
      }

      if (this.vrcProgramId == 0)
      {
        throw new ArgumentException("ProgramId nie może być równe 0.");
      }

      // Runs on every construction, but the SQL copies rows only when the new table has no rows
      // for this program, so repeated calls do not duplicate data.
      UpdateOldParameters(this.vrcProgramId);
    }

    /// <summary>
    /// Aktualizuje/przenosi stare parametry.
    /// </summary>
    /// <param name="vrpProgramId">Id programu.</param>
    protected void UpdateOldParameters(int vrpProgramId)
    {
      using (SqlCommand vrlCommand = new SqlCommand())
      {
        Cl_DatabaseManager vrlDatabaseManager = new Cl_DatabaseManager();
        // The copy needs both the old and the new table; if either one is missing, nothing
        // happens.
        if (!vrlDatabaseManager.IsTableExists("tb_prm_Parametr") || !vrlDatabaseManager.IsTableExists("tb_par_Parameter"))
        {
          return;
        }

        vrlCommand.Connection = Cl_Connection.Connection;
        // Copies the program's rows from the old table into the new one, with type and level fixed
        // at 1 and missing texts and user ids replaced by empty strings or 0. For example, if the
        // new table has 0 rows for program 7, every old row for 7 is copied; if it has 1 row or
        // more, nothing is copied.
        vrlCommand.CommandText = string.Format(@"IF ((SELECT COUNT(*) FROM tb_par_Parameter WHERE pa_prid = {0}) = 0) BEGIN INSERT INTO tb_par_Parameter (pa_name, pa_defaultvalue, pa_desc, pa_prid, pa_type, pa_level, pa_us_idins, pa_usnameins, pa_dateins, pa_us_idupd, pa_usnameupd, pa_dateupd, pa_timestamp) SELECT pa_nazwa, pa_wartosc, ISNULL(pa_opis, ''), pa_prid, 1, 1, ISNULL(pa_uz_idins, 0), ISNULL(pa_uznazwains,''), ISNULL(pa_datains,GETDATE()), pa_uz_idupd, pa_uznazwaupd, pa_dataupd, GETDATE() FROM tb_prm_Parametr WHERE pa_prid = {0} END", vrpProgramId);

        vrlCommand.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Ponownie załadowuje parametry.
    /// </summary>
    public void ReloadParameters()
    {
      // Starts from empty collections, so entries added at runtime but never saved are lost, and
      // the registered names are rebuilt by Init.
      this.vrcParameters = new Dictionary<ClE_Parameter, ClE_ParameterValue>();
      this.vrcInitializedParameters.Clear();

      ClM_Parameter vrlBusinessLayer = new ClM_Parameter(this.vrcUserId, this.vrcUserName);

      List<ClE_Parameter> vrlDefaultParams = vrlBusinessLayer.LoadParameters(0, this.vrcProgramId, string.Empty).ToList();

      foreach (ClE_Parameter vrlDefaultParam in vrlDefaultParams)
      {
        // Global entries get a null value from LoadParam, because their effective value lives in
        // the key's DefaultValue.
        this.vrcParameters.Add(vrlDefaultParam, LoadParam(vrlDefaultParam));
      }

      // vrcParameters is already set when Init runs, so the InitParam calls inside it do not
      // trigger another reload.
      Init();

      this.RemoveNonValidParams();
    }

    /// <summary>
    /// Removes every entry whose name Init did not register. ToList copies the matches first, so
    /// the dictionary is not changed while it is being enumerated.
    /// </summary>
    private void RemoveNonValidParams()
    {
      foreach (KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter in this.vrcParameters.Where(p => !this.vrcInitializedParameters.Contains(p.Key.Name)).ToList())
      {
        this.vrcParameters.Remove(vrlParameter.Key);
      }
    }

    private ClE_ParameterValue LoadParam(ClE_Parameter vrpDefaultParam)
    {
      ClM_ParameterValue vrlValBusinessLayer = new ClM_ParameterValue();

      // Picks which stored value to load: the user's value, the workstation's value, or the value
      // for both. Any other type number throws.
      switch (vrpDefaultParam.TypeEnum)
      {
        case E_DefaultValueType.Global:
          return null;
        case E_DefaultValueType.User:
          return vrlValBusinessLayer.LoadParameter(0, vrpDefaultParam.Id, this.vrcUserId, string.Empty);
        case E_DefaultValueType.Workstation:
          return vrlValBusinessLayer.LoadParameter(0, vrpDefaultParam.Id, 0, Cl_WorkstationGetter.GetWorkstationName());
        case E_DefaultValueType.UserWorkstation:
          return vrlValBusinessLayer.LoadParameter(0, vrpDefaultParam.Id, this.vrcUserId, Cl_WorkstationGetter.GetWorkstationName());
        default:
          throw new ArgumentException("Nieprawidłowy typ");
      }
    }

    /// <summary>
    /// Inicjalizuje parametr.
    /// </summary>
    /// <param name="vrpParamName">Parametr do inicjalizacji.</param>
    /// <param name="vrpDefaultValue">Domyślna wartość.</param>
    /// <param name="vrpType">Typ parametru (Globalny, User, Workstation). Defaultowo Globalny.</param>
    /// <param name="vrpDescription">Opis parametru.</param>
    /// <param name="vrpAllowNullParam">Informator czy dany parametr może zostać dodany bez wartości. Defaultowo False.</param>
    protected void InitParam(string vrpParamName, object vrpDefaultValue = null, E_DefaultValueType vrpType = E_DefaultValueType.Global, string vrpDescription = "", Boolean vrpAllowNullParam = false)
    {
      // Lets a subclass call InitParam outside Init; the reload then runs Init itself before this
      // call goes on.
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      string vrlDefaultValue = vrpDefaultValue == null ? null : vrpDefaultValue.ToString();

      // A missing match returns a default pair whose Key is null. Two entries with the same name
      // and program id make SingleOrDefault throw.
      KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlInitializedParam = this.vrcParameters.SingleOrDefault(p => p.Key.Name == vrpParamName && p.Key.ProgramId == this.vrcProgramId);

      if (vrlInitializedParam.Key == null)
      {
        // A name Init declares but the database does not hold gets a new key with Id 0. It is
        // inserted only when it is saved.
        ClE_Parameter vrlDefaultParam = CreateDefault(vrpParamName, vrlDefaultValue, vrpType, vrpDescription, vrpAllowNullParam);
        ClE_ParameterValue vrlDefaultParamValue = CreateDefaultValue(vrlDefaultParam);

        this.vrcParameters.Add(vrlDefaultParam, vrlDefaultParamValue);
      }
      else
      {
        bool vrlTypeChanged = vrlInitializedParam.Key.TypeEnum != vrpType; //Parametr zapisany z innym typem przyjmuje typ z Init
        // The type from Init wins over the stored type, and a change forces a new value record
        // below.
        vrlInitializedParam.Key.TypeEnum = vrpType;
        UpdateDefault(vrlInitializedParam.Key, vrlDefaultValue, vrpDescription);
        vrlInitializedParam.Key.AllowNullValue = vrpAllowNullParam;
        // Keeps the user's or workstation's stored value unless none was loaded or the type
        // changed. For example, a parameter stored as Global and now declared as User gets a value
        // record built from its default.
        if (vrlInitializedParam.Value == null || vrlTypeChanged)
        {
          // Reassigning through the same key instance replaces the value and leaves the key in
          // place.
          this.vrcParameters[vrlInitializedParam.Key] = CreateDefaultValue(vrlInitializedParam.Key);
        }
      }

      // Adds to a list, so calling this twice with the same name registers the name twice; it
      // still counts as one.
      this.vrcInitializedParameters.Add(vrpParamName);
    }

    /// <summary>
    /// Inicjalizuje parametr z wymagającym wypełnienia opisem.
    /// </summary>
    /// <param name="vrpParamName">Parametr do inicjalizacji.</param>
    /// <param name="vrpDefaultValue">Domyślna wartość.</param>
    /// <param name="vrpType">Typ parametru (Globalny, User, Workstation). Defaultowo Globalny.</param>
    /// <param name="vrpDescription">Opis parametru. Wymagane wypełnienie.</param>
    protected void InitParamWithDescription(string vrpParamName, string vrpDescription, object vrpDefaultValue = null, E_DefaultValueType vrpType = E_DefaultValueType.Global)
    {
      this.InitParam(vrpParamName, vrpDefaultValue, vrpType, vrpDescription);
    }

    /// <summary>
    /// Inicjalizuje parametr pozwalając pominąć w nim wartość.
    /// </summary>
    /// <param name="vrpParamName">Parametr do inicjalizacji.</param>
    /// <param name="vrpDescription">Opis parametru. Nie wymagane wypełnienie.</param>
    /// <param name="vrpType">Typ parametru (Globalny, User, Workstation). Defaultowo Globalny.</param>
    protected void InitAllowNullParam(string vrpParamName, string vrpDescription = null, E_DefaultValueType vrpType = E_DefaultValueType.Global)
    {
      this.InitParam(vrpParamName, null, vrpType, vrpDescription, true);
    }

    private void UpdateDefault(ClE_Parameter vrpDefaultParameter, string vrpDefaultValue, string vrpDescription)
    {
      // For Global parameters, DefaultValue holds the real setting, so the stored value is kept.
      // For other types, the default from Init replaces the stored one. For example, a stored
      // Global "5" with an Init default of 10 stays "5", while a User parameter's default becomes
      // "10".
      if (vrpDefaultParameter.TypeEnum != E_DefaultValueType.Global)
      {
        vrpDefaultParameter.DefaultValue = vrpDefaultValue;
      }

      vrpDefaultParameter.Description = vrpDescription;
    }

    private ClE_Parameter CreateDefault(string vrpParamName, string vrpDefaultValue, E_DefaultValueType vrpType, string vrpDescription, Boolean vrpAllowNullParam)
    {
      return new ClE_Parameter()
      {
        DefaultValue = vrpDefaultValue,
        Description = vrpDescription,
        Name = vrpParamName,
        ProgramId = this.vrcProgramId,
        TypeEnum = vrpType,
        AllowNullValue = vrpAllowNullParam
      };
    }

    /// <summary>
    /// Value records start from the key's current default. Global returns null even though the
    /// record was filled, because Global needs no separate value.
    /// </summary>
    private ClE_ParameterValue CreateDefaultValue(ClE_Parameter vrpDefaultParameter)
    {
      ClE_ParameterValue vrlParameterValue = new ClE_ParameterValue();

      vrlParameterValue.Value = vrpDefaultParameter.DefaultValue;
      vrlParameterValue.Workstation = string.Empty;

      switch (vrpDefaultParameter.TypeEnum)
      {
        case E_DefaultValueType.Global:
          return null;
        case E_DefaultValueType.User:
          vrlParameterValue.UserId = this.vrcUserId;
          break;
        case E_DefaultValueType.Workstation:
          vrlParameterValue.Workstation = Cl_WorkstationGetter.GetWorkstationName();
          break;
        case E_DefaultValueType.UserWorkstation:
          vrlParameterValue.UserId = this.vrcUserId;
          vrlParameterValue.Workstation = Cl_WorkstationGetter.GetWorkstationName();
          break;
        default:
          throw new ArgumentException("Nieprawidłowy typ");
      }

      return vrlParameterValue;
    }

    /// <summary>
    /// Zapisuje wszystkie parametry.
    /// </summary>
    public virtual void SaveParameters()
    {
      // Checks run before the transaction opens, so a single invalid parameter blocks the whole
      // save and the exception message lists every invalid name.
      IEnumerable<string> vrlNonValidParameters = this.GetNonValidParameters();

      if (vrlNonValidParameters.Any())
      {
        throw new InvalidOperationException("Nie można zapisać nieprawidłowo wypełnionych parametrów." + Environment.NewLine + string.Join(Environment.NewLine, vrlNonValidParameters.ToArray()));
      }

      ClM_Parameter vrlParBusiness = new ClM_Parameter(this.vrcUserId, this.vrcUserName);
      ClM_ParameterValue vrlValBusiness = new ClM_ParameterValue();

      // Disposing the scope without Complete rolls back all writes, so a failure on any parameter
      // undoes the earlier ones.
      using (TransactionScope vrlScope = new TransactionScope())
      {
        foreach (KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter in this.vrcParameters)
        {
          vrlParBusiness.UpdateParameter(vrlParameter.Key);

          if (vrlParameter.Value != null)
          {
            // Key.Id is read only after the key has been written, so the value record gets
            // whatever Id the key holds at that point.
            vrlParameter.Value.ParameterId = vrlParameter.Key.Id;
            vrlValBusiness.UpdateParameter(vrlParameter.Value);
          }
        }

        vrlScope.Complete();
      }
    }

    /// <summary>
    /// Zapisuje wybrany parametr.
    /// </summary>
    /// <param name="vrpParameterName">Nazwa parametru, który ma zostać zapisany.</param>
    public virtual void SaveParameter(string vrpParameterName)
    {
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      // Only names already in the dictionary can be saved, which means names registered through
      // Init or added by InitParam.
      if (!this.vrcParameters.Any(p => p.Key.Name == vrpParameterName))
      {
        throw new InvalidOperationException("Przekazanego parametr nie istnieje (dodany do metody Init()?)");
      }

      if (this.GetNonValidParameters().Contains(vrpParameterName))
      {
        throw new InvalidOperationException("Nie można zapisać nieprawidłowo wypełnionego parametru: " + vrpParameterName);
      }

      ClM_Parameter vrlParBusiness = new ClM_Parameter(this.vrcUserId, this.vrcUserName);
      ClM_ParameterValue vrlValBusiness = new ClM_ParameterValue();

      using (TransactionScope vrlScope = new TransactionScope())
      {
        // Single throws if two entries share the name. Unlike InitParam, this lookup does not
        // filter by program id.
        KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameterToUpdate = this.vrcParameters.Single(p => p.Key.Name == vrpParameterName);

        vrlParBusiness.UpdateParameter(vrlParameterToUpdate.Key);
        if (vrlParameterToUpdate.Value != null)
        {
          vrlParameterToUpdate.Value.ParameterId = vrlParameterToUpdate.Key.Id;
          vrlValBusiness.UpdateParameter(vrlParameterToUpdate.Value);
        }

        vrlScope.Complete();
      }
    }

    /// <summary>
    /// Sprawdza poprawność załadowanych parametrów. Uniemożliwia zapisanie jeżeli parametry są nieprawidłowe.
    /// </summary>
    public virtual bool AreParametersValid()
    {
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      // Only Global and User entries are checked. A Global entry fails when its DefaultValue is
      // null, and a User entry fails when its value record holds null, unless AllowNullValue is
      // set.
      if (this.vrcParameters.Any(p => p.Key.TypeEnum == E_DefaultValueType.Global && p.Key.DefaultValue == null && !p.Key.AllowNullValue)) //Brak wartości podstawowej dla parametrów typu Globalnego
      {
        return false;
      }

      if (this.vrcParameters.Any(p => p.Key.TypeEnum == E_DefaultValueType.User && p.Value.Value == null && !p.Key.AllowNullValue)) //Brak wartości podstawowej dla parametrów typu Usera
      {
        return false;
      }

      return true;
    }

    private IEnumerable<string> GetNonValidParameters()
    {
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      // Applies the same two rules as AreParametersValid but returns the names. Union removes
      // duplicates, and the result is evaluated only when it is enumerated.
      return (this.vrcParameters.Where(p => p.Key.TypeEnum == E_DefaultValueType.Global && p.Key.DefaultValue == null && !p.Key.AllowNullValue)
        .Select(p => p.Key.Name)).Union(this.vrcParameters.Where(p => p.Key.TypeEnum == E_DefaultValueType.User && p.Value.Value == null && !p.Key.AllowNullValue).Select(p => p.Key.Name));
    }

    /// <summary>
    /// Pobiera lub ustawia wartość parametru o podanej nazwie.
    /// </summary>
    /// <param name="vrpParameterName">Nazwa parametru.</param>
    public virtual object this[string vrpParameterName]
    {
      get
      {
        KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter = this.FindParameter(vrpParameterName);

        // Global parameters read and write the key's DefaultValue; all other types use the value
        // record, so setting a Global value changes the default itself.
        if (vrlParameter.Key.TypeEnum == E_DefaultValueType.Global)
        {
          return vrlParameter.Key.DefaultValue;
        }
        else
        {
          return vrlParameter.Value.Value;

        }
      }
      set
      {
        // Values are stored as text from ToString, which uses the current culture for numbers and
        // dates, so reading a value back returns a string.
        string vrlValue = value == null ? null : value.ToString();

        KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter = this.FindParameter(vrpParameterName);

        if (vrlParameter.Key.TypeEnum == E_DefaultValueType.Global)
        {
          vrlParameter.Key.DefaultValue = vrlValue;
        }
        else
        {
          vrlParameter.Value.Value = vrlValue;
        }
      }
    }

    private KeyValuePair<ClE_Parameter, ClE_ParameterValue> FindParameter(string vrpParameterName)
    {
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      // Matches by name only. A name missing because Init never registered it, or because it was
      // removed after Init, throws ArgumentException.
      KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter = this.vrcParameters.SingleOrDefault(p => p.Key.Name == vrpParameterName);

      if (vrlParameter.Key == null)
      {
        throw new ArgumentException("Podana nazwa parametru nie istnieje. Stwórz go poprzez metodę InitParam.");
      }

      return vrlParameter;
    }
  }
}
