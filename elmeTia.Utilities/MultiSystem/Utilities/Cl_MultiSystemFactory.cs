namespace elmeTia.Utilities.MultiSystem.Utilities
{
    /// <summary>
    /// Zwraca dane zależne od systemu InsERT, w którym działa program.
    /// </summary>
    public class Cl_MultiSystemFactory
    {
        private readonly E_SystemType vrcSystemType;

        public Cl_MultiSystemFactory(E_SystemType vrpSystemType)
        {
            vrcSystemType = vrpSystemType;
        }

        /// <summary>
        /// Nazwa systemu, np. do nazw parametrów zależnych od systemu.
        /// </summary>
        public string GetSystemName()
        {
            // Returns the enum member name, so renaming a member of E_SystemType changes every
            // name built from it. A value with no named member yields its number.
            return vrcSystemType.ToString();
        }
    }
}
