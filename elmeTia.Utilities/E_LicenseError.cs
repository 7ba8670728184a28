/// <summary>
/// Errors are negative and success is 1. The values are not consecutive: -7 is unused and a failed
/// save is -20.
/// </summary>
enum E_LicenseError
{
    NoLicenseFile = -1, //brak pliku z licencją
    EmptyOrNotValid = -2, //pusty plik lub nie jest to plik z licencją
    WrongLicenseProgramName = -3, //nazwa programu nie zgadza się z nazwą programu w pliku licencji
    WrongVatNumber = -4, //nazwa firmy nie zgadza się z nazwą firmy w pliku licencji
    LicenseExpired = -5, //licencja wygasła
    WrongLicenseExpireDate = -6, //błędna data wygaśnięcia licencji
    WrongLicenseNumber = -8, //nieprawidłowy numer licencji
    WrongProgramVersion = -11, //nieprawidłowa wersja programu
    CannotCheckVersion = -10, //nie udało się sprawdzić wersji
    SameLicenseFile = -9, //nie można nadpisać tym samym plikiem licencji
    LicenseSaveFailed = -20, //niepowodzenie zapisu pliku licencji
    NoErrors = 1 //brak błędów kontroli licencji
}
