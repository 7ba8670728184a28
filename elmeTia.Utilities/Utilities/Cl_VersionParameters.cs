using elmeTia.Utilities.Parameter;
using elmeTia.Utilities.Parameter.Utilities;

namespace elmeTia.Utilities.Utilities
{
    /// <summary>
    /// Klasa zawierająca cechę parametru przechowującą aktualne wersję AppFrame'a.
    /// </summary>
    class Cl_VersionParameters : Cl_ParameterBase
    {
        private readonly string vrcParamName;
        private readonly Cl_DatabaseManager vrcDBManager;

        /// <summary>
        /// The first base argument is -1, unlike the program id used in
        /// Cl_ProgramLicenseParameters.
        /// </summary>
        public Cl_VersionParameters(string vrpParamName, int vrpUserId, string vrpUserName)
            : base(-1, vrpUserId, vrpUserName)
        {
            vrcParamName = vrpParamName;
            vrcDBManager = new Cl_DatabaseManager();
        }

        /// <summary>
        /// Metoda zwraca wersję AppFrame'a.
        /// Zwraca null, gdy w bazie nie ma tabeli lub procedury parametrów albo parametr nie ma wartości.
        /// </summary>
        public string GetVersion()
        {
            // The procedure is checked too, because reading the parameter goes through it.
            if (!vrcDBManager.IsTableExists("tb_par_Parameter") || !vrcDBManager.IsStoredProcedureExists("sp_par_ParameterLoad")) return null;

            return this[vrcParamName]?.ToString();
        }

        /// <summary>
        /// Zapisuje aktualną wersję frameworka w bazie danych.
        /// Zapis odbywa się tylko wtedy, gdy w bazie istnieje tabela parametrów.
        /// </summary>
        /// <param name="vrpValue">Wersja do zapisania</param>
        public void SaveVersion(string vrpValue)
        {
            // Only the table is checked here, unlike GetVersion.
            if (!vrcDBManager.IsTableExists("tb_par_Parameter")) return;

            this[vrcParamName] = vrpValue;
            SaveParameters();
        }

        protected override void Init()
        {
            // The default value is null, which is why GetVersion can return null for a parameter
            // that was never saved.
            InitParamWithDescription(vrcParamName, "Najnowsza wersja szkieletu wykonana dla danego systemu", null, E_DefaultValueType.Global);
        }
    }
}
