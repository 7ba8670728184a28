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
    private readonly ICollection<string>                     vrcInitializedParameters = new List<string>();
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

      if (this.vrcUserId == 0)
      {
        throw new ArgumentException("Należy zainicjalizować UserId.");
      }

      if (this.vrcProgramId == 0)
      {
        throw new ArgumentException("ProgramId nie może być równe 0.");
      }

      UpdateOldParameters(this.vrcProgramId);
    }

    /// <summary>
    /// Aktualizuje/przenosi stare parametry.
    /// </summary>
    /// <param name="vrpProgramId">Id programu.</param>
    protected void UpdateOldParameters(int vrpProgramId)
    {
      using (SqlCommand tvpCommand = new SqlCommand())
      {
        Cl_DatabaseManager tvpDatabaseManager = new Cl_DatabaseManager();
        if (!tvpDatabaseManager.IsTableExists("tb_prm_Parametr") || !tvpDatabaseManager.IsTableExists("tb_par_Parameter"))
        {
          return;
        }

        tvpCommand.Connection = Cl_Connection.Connection;
        tvpCommand.CommandText = string.Format(@"IF ((SELECT COUNT(*) FROM tb_par_Parameter WHERE pa_prid = {0}) = 0) BEGIN INSERT INTO tb_par_Parameter (pa_name, pa_defaultvalue, pa_desc, pa_prid, pa_type, pa_level, pa_us_idins, pa_usnameins, pa_dateins, pa_us_idupd, pa_usnameupd, pa_dateupd, pa_timestamp) SELECT pa_nazwa, pa_wartosc, ISNULL(pa_opis, ''), pa_prid, 1, 1, ISNULL(pa_uz_idins, 0), ISNULL(pa_uznazwains,''), ISNULL(pa_datains,GETDATE()), pa_uz_idupd, pa_uznazwaupd, pa_dataupd, GETDATE() FROM tb_prm_Parametr WHERE pa_prid = {0} END", vrpProgramId);

        tvpCommand.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Ponownie załadowuje parametry.
    /// </summary>
    public void ReloadParameters()
    {
      this.vrcParameters = new Dictionary<ClE_Parameter, ClE_ParameterValue>();
      this.vrcInitializedParameters.Clear();

      ClM_Parameter tvpBusinessLayer = new ClM_Parameter(this.vrcUserId, this.vrcUserName);

      List<ClE_Parameter> tvpDefaultParams = tvpBusinessLayer.LoadParameters(0, this.vrcProgramId, string.Empty).ToList();

      foreach (ClE_Parameter tvpDefaultParam in tvpDefaultParams)
      {
        this.vrcParameters.Add(tvpDefaultParam, LoadParam(tvpDefaultParam));
      }

      Init();

      this.RemoveNonValidParams();
    }

    private void RemoveNonValidParams()
    {
      foreach (KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter in this.vrcParameters.Where(p => !this.vrcInitializedParameters.Contains(p.Key.Name)).ToList())
      {
        this.vrcParameters.Remove(vrlParameter.Key);
      }
    }

    private ClE_ParameterValue LoadParam(ClE_Parameter vrpDefaultParam)
    {
      ClM_ParameterValue tvpValBusinessLayer = new ClM_ParameterValue();

      switch (vrpDefaultParam.TypeEnum)
      {
        case E_DefaultValueType.Global:
          return null;
        case E_DefaultValueType.User:
          return tvpValBusinessLayer.LoadParameter(0, vrpDefaultParam.Id, this.vrcUserId, string.Empty);
        case E_DefaultValueType.Workstation:
          return tvpValBusinessLayer.LoadParameter(0, vrpDefaultParam.Id, 0, Cl_WorkstationGetter.GetWorkstationName());
        case E_DefaultValueType.UserWorkstation:
          return tvpValBusinessLayer.LoadParameter(0, vrpDefaultParam.Id, this.vrcUserId, Cl_WorkstationGetter.GetWorkstationName());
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
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      string tvpDefaultValue = vrpDefaultValue == null ? null : vrpDefaultValue.ToString();

      KeyValuePair<ClE_Parameter, ClE_ParameterValue> tvpInitializedParam = this.vrcParameters.SingleOrDefault(p => p.Key.Name == vrpParamName && p.Key.ProgramId == this.vrcProgramId);

      if (tvpInitializedParam.Key == null)
      {
        ClE_Parameter tvpDefaultParam = CreateDefault(vrpParamName, tvpDefaultValue, vrpType, vrpDescription, vrpAllowNullParam);
        ClE_ParameterValue tvpDefaultParamValue = CreateDefaultValue(tvpDefaultParam);

        this.vrcParameters.Add(tvpDefaultParam, tvpDefaultParamValue);
      }
      else
      {
        bool tvpTypeChanged = tvpInitializedParam.Key.TypeEnum != vrpType; //Parametr zapisany z innym typem przyjmuje typ z Init
        tvpInitializedParam.Key.TypeEnum = vrpType;
        UpdateDefault(tvpInitializedParam.Key, tvpDefaultValue, vrpDescription);
        tvpInitializedParam.Key.AllowNullValue = vrpAllowNullParam;
        if (tvpInitializedParam.Value == null || tvpTypeChanged)
        {
          this.vrcParameters[tvpInitializedParam.Key] = CreateDefaultValue(tvpInitializedParam.Key);
        }
      }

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

    private ClE_ParameterValue CreateDefaultValue(ClE_Parameter vrpDefaultParameter)
    {
      ClE_ParameterValue tvpParameterValue = new ClE_ParameterValue();

      tvpParameterValue.Value = vrpDefaultParameter.DefaultValue;
      tvpParameterValue.Workstation = string.Empty;

      switch (vrpDefaultParameter.TypeEnum)
      {
        case E_DefaultValueType.Global:
          return null;
        case E_DefaultValueType.User:
          tvpParameterValue.UserId = this.vrcUserId;
          break;
        case E_DefaultValueType.Workstation:
          tvpParameterValue.Workstation = Cl_WorkstationGetter.GetWorkstationName();
          break;
        case E_DefaultValueType.UserWorkstation:
          tvpParameterValue.UserId = this.vrcUserId;
          tvpParameterValue.Workstation = Cl_WorkstationGetter.GetWorkstationName();
          break;
        default:
          throw new ArgumentException("Nieprawidłowy typ");
      }

      return tvpParameterValue;
    }

    /// <summary>
    /// Zapisuje wszystkie parametry.
    /// </summary>
    public virtual void SaveParameters()
    {
      IEnumerable<string> tvpNonValidParameters = this.GetNonValidParameters();

      if (tvpNonValidParameters.Any())
      {
        throw new InvalidOperationException("Nie można zapisać nieprawidłowo wypełnionych parametrów." + Environment.NewLine + string.Join(Environment.NewLine, tvpNonValidParameters.ToArray()));
      }

      ClM_Parameter tvpParBusiness = new ClM_Parameter(this.vrcUserId, this.vrcUserName);
      ClM_ParameterValue tvpValBusiness = new ClM_ParameterValue();

      using (TransactionScope tvpScope = new TransactionScope())
      {
        foreach (KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameter in this.vrcParameters)
        {
          tvpParBusiness.UpdateParameter(vrlParameter.Key);

          if (vrlParameter.Value != null)
          {
            vrlParameter.Value.ParameterId = vrlParameter.Key.Id;
            tvpValBusiness.UpdateParameter(vrlParameter.Value);
          }
        }

        tvpScope.Complete();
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

      if (!this.vrcParameters.Any(p => p.Key.Name == vrpParameterName))
      {
        throw new InvalidOperationException("Przekazanego parametr nie istnieje (dodany do metody Init()?)");
      }

      if (this.GetNonValidParameters().Contains(vrpParameterName))
      {
        throw new InvalidOperationException("Nie można zapisać nieprawidłowo wypełnionego parametru: " + vrpParameterName);
      }

      ClM_Parameter tvpParBusiness = new ClM_Parameter(this.vrcUserId, this.vrcUserName);
      ClM_ParameterValue tvpValBusiness = new ClM_ParameterValue();

      using (TransactionScope tvpScope = new TransactionScope())
      {
        KeyValuePair<ClE_Parameter, ClE_ParameterValue> vrlParameterToUpdate = this.vrcParameters.Single(p => p.Key.Name == vrpParameterName);

        tvpParBusiness.UpdateParameter(vrlParameterToUpdate.Key);
        if (vrlParameterToUpdate.Value != null)
        {
          vrlParameterToUpdate.Value.ParameterId = vrlParameterToUpdate.Key.Id;
          tvpValBusiness.UpdateParameter(vrlParameterToUpdate.Value);
        }

        tvpScope.Complete();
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
        KeyValuePair<ClE_Parameter, ClE_ParameterValue> tvpParameter = this.FindParameter(vrpParameterName);

        if (tvpParameter.Key.TypeEnum == E_DefaultValueType.Global)
        {
          return tvpParameter.Key.DefaultValue;
        }
        else
        {
          return tvpParameter.Value.Value;

        }
      }
      set
      {
        string tvpValue = value == null ? null : value.ToString();

        KeyValuePair<ClE_Parameter, ClE_ParameterValue> tvpParameter = this.FindParameter(vrpParameterName);

        if (tvpParameter.Key.TypeEnum == E_DefaultValueType.Global)
        {
          tvpParameter.Key.DefaultValue = tvpValue;
        }
        else
        {
          tvpParameter.Value.Value = tvpValue;
        }
      }
    }

    private KeyValuePair<ClE_Parameter, ClE_ParameterValue> FindParameter(string vrpParameterName)
    {
      if (this.vrcParameters == null)
      {
        this.ReloadParameters();
      }

      KeyValuePair<ClE_Parameter, ClE_ParameterValue> tvpParameter = this.vrcParameters.SingleOrDefault(p => p.Key.Name == vrpParameterName);

      if (tvpParameter.Key == null)
      {
        throw new ArgumentException("Podana nazwa parametru nie istnieje. Stwórz go poprzez metodę InitParam.");
      }

      return tvpParameter;
    }
  }
}
