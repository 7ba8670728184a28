using System;
using System.Collections.Generic;

namespace elmeTia.Utilities.Utilities
{
    /// <summary>
    /// Narzędzie przeznaczone do porównywania wersji programu.
    /// Metoda {@link IsLocalOldVersion()} porównuje wersje przekazane jako parametry
    /// i jako wynik działania zwraca wartość true, jeżeli lokalna wersja jest starsza oraz false
    /// w pozostałych przypadkach. 
    /// </summary>
    public class Cl_ProgramVersionChecker
    {
        /// <summary>
        /// Metoda porównuje wersję lokalną z wersją przekazaną jako drugi parametr.
        /// Metoda zakłada, że wersje podane są w formacie {cyfra}.{cyfra}.{cyfra}.{cyfra} itd. 
        /// Dla wersji w innym formacie zgłaszany jest ArgumentException.
        /// </summary>
        public bool IsLocalOldVersion(string vrpLocalVersion, string vrpVersion, bool vrpIncludeSameVersion = false)
        {
            // A missing version on either side counts as "local is older".
            if (vrpLocalVersion == null || vrpVersion == null)
                return true;

            // Equal versions return vrpIncludeSameVersion, because the result is negated at the
            // end. For example, "1.2" against "1.2" returns false by default.
            bool result = !vrpIncludeSameVersion;
            //tworzymy kolekcję z wersji
            List<int> lrcSavedVersions = ConvertVersionStringToIntList(vrpVersion);
            List<int> lrcCurrentVersions = ConvertVersionStringToIntList(vrpLocalVersion);

            if (lrcCurrentVersions.Count == 0 || lrcSavedVersions.Count == 0) {
                throw new ArgumentException("Wersje zapisane są w niepoprawnym formacie.");
            }

            //najdłuższa wartość na podstawie którego będziemy iteratować
            var maxCount = GetGreaterCount(lrcSavedVersions.Count, lrcCurrentVersions.Count);

            //jeżeli ilosc wersji są nierówne to uaktualniamy krótsza o zera
            UpdateVersions(lrcSavedVersions, lrcCurrentVersions);

            for (var i = 0; i < maxCount; i++) {
                //wersja lokalna jest starsza
                if (lrcCurrentVersions[i] < lrcSavedVersions[i]) {
                    result = false;
                    break;
                }

                //wersja lokalna jest nowsza
                if (lrcCurrentVersions[i] > lrcSavedVersions[i]) {
                    result = true;
                    break;
                }
            }

            return !result;
        }


        private void UpdateVersions(List<int> vrpSaved, List<int> vrpCurrent) {
            if (vrpSaved.Count == vrpCurrent.Count)
                return;
            if (vrpSaved.Count > vrpCurrent.Count) {
                while (vrpSaved.Count > vrpCurrent.Count)
                   vrpCurrent.Add(0);
            } else if (vrpCurrent.Count > vrpSaved.Count) {
                while (vrpCurrent.Count > vrpSaved.Count)
                    vrpSaved.Add(0);
            }
        }


        private int GetGreaterCount(int vrpValue1, int vrpValue2) {
            return vrpValue1 > vrpValue2 ? vrpValue1 : vrpValue2;
        }

        
        /// <summary>
        /// Empty parts make TryParse fail. So "", "1..2" or "1.2." all throw ArgumentException.
        /// </summary>
        private List<int> ConvertVersionStringToIntList(string vrpVersion) {
            List<int> result = new List<int>();
            foreach (var item in vrpVersion.Split('.')) {
                int lintValue = 0;
                if (int.TryParse(item, out lintValue)) {
                    result.Add(lintValue);
                } else {
                    throw new ArgumentException("Wersja składa się z niedozwolonych elementów.");
                } 
            }
            return result;
        }
    }
}
