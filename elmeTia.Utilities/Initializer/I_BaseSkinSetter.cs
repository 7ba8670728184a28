namespace elmeTia.Utilities.Initializer
{
    /// <summary>
    /// Interfejs: definiuje metody przydatne do zmiany skórek DevExpress
    /// </summary>
    public interface I_BaseSkinSetter
    {
        /// <summary>
        /// Metoda ustawia domyślną skórkę dla DevExpress
        /// </summary>
        void SetDefaultSkin();

        /// <summary>
        /// Metoda ustawia skórkę dla DevExpress poprzez jej nazwę
        /// </summary>
        /// <param name="vrpSkinName">Nazwa skórki</param>
        void SetSkin(string vrpSkinName);
    }
}
