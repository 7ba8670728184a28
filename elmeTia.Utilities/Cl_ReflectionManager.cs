#region Using directives

using System;
using System.Collections.Generic;
using System.Reflection;
using elmeTia.Utilities.Reflection;

#endregion

namespace elmeTia.Utilities
{
    /// <summary>
    /// Klasa zarządzająca podstawowymi klasami w refleksji
    /// </summary>
    public static class Cl_ReflectionManager
    {
        /// <summary>
        /// Funkcja zwracająca słownik w oparciu o wartość zmiennych zawartych w klasie przekazywanej jako parametr
        /// </summary>
        /// <param name="vrpType">Klasa definiująca słownik</param>
        /// <returns>Słownik</returns>
        public static Dictionary<string, string> CreateDictionaryFromVariables(Type vrpType)
        {            
            //inicjujemy słownik
            Dictionary<string, string> lrcDictionary = new Dictionary<string, string>();

            //wyciągamy wartość zmiennej przekazywaną jako parametr
            FieldInfo[] lrcFieldInfo = vrpType.GetFields();
            // Dictionary.Add throws when two fields hold the same value, since the value is also
            // the key.
            foreach (FieldInfo lrcCurrentField in lrcFieldInfo)
            {
                //dodajemy wartość zmiennej (i ją samą na klucz)
                lrcDictionary.Add(lrcCurrentField.GetValue(lrcCurrentField.Name).ToString(), lrcCurrentField.GetValue(lrcCurrentField.Name).ToString());
            }

            //zwracamy utworzony słownik
            return lrcDictionary;
        }

        /// <summary>
        /// Funkcja zwraca listę klas typu Cl_DictionaryType na podstawie klasy przekazywanej jako parametr
        /// </summary>
        /// <param name="vrpType">Klasa definiująca słownik</param>
        /// <returns>Słownik typu Cl_DictionaryType</returns>
        public static List<Cl_DictionaryType> CreateListDictionaryTypeFromClass(Type vrpType)
        {
            //inicjujemy słownik
            List<Cl_DictionaryType> lrcDictionary = new List<Cl_DictionaryType>();

            //wyciągamy wartość zmiennej przekazywaną jako parametr
            FieldInfo[] lrcFieldInfo = vrpType.GetFields();
            foreach (FieldInfo lrcCurrentField in lrcFieldInfo)
            {
                //niestety aby wymusić odwoływanie się tylko do zmiennych typu Cl_DictionaryType
                //niezbędne jest sprawdzenie nazwy zmiennej - uważać na rename
                if (lrcCurrentField.FieldType.Name.Equals("Cl_DictionaryType"))
                {
                    //wyciągamy zmienną typu Cl_DictionaryType i ją dodajemy do listy
                    lrcDictionary.Add((Cl_DictionaryType)lrcCurrentField.GetValue(lrcCurrentField.Name));
                }
            }

            //zwracamy utworzoną listę
            return lrcDictionary;
        }

        public static Dictionary<int, string> CreateDictionaryFromIDictionaryType(Type vrpType) {
            //inicjujemy listę
            Dictionary<int, string> result = new Dictionary<int, string>();

            //przeszukujemy klasę która zawiera Słowniki
            FieldInfo[] currentFields = vrpType.GetFields();
            foreach (FieldInfo currentField in currentFields) {
                if (typeof(I_DictionaryType).IsAssignableFrom(currentField.FieldType)) {
                    //jest słownikiem więc do listy dodajemy zawartość
                    I_DictionaryType dictionaryTypes = currentField.GetValue(vrpType) as I_DictionaryType;
                    // Values become keys, so two fields with the same TypeValue make Add throw.
                    result.Add(dictionaryTypes.TypeValue, dictionaryTypes.TypeName);
                }
            }
      
            return result;
        }
    }
}
