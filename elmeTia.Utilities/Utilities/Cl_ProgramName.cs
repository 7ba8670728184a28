namespace elmeTia.Utilities.Utilities {
    /// <summary>
    /// Implementacja interfejsu zwracająca nazwę programu <see cref="Properties.Resources.UtilitiesName"/>
    /// </summary>
    public class Cl_ProgramName : I_ProgramName {
        /// <summary>
        /// The name is read from the resource on every call.
        /// </summary>
        public string ProgramName {
            get {
                return Properties.Resources.UtilitiesName;
            }
        }
    }
}
