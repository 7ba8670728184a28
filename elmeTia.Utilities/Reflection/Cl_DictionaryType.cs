/*
 * Wraps integer/name pairs as immutable Cl_DictionaryType objects, either one at a time or by
 * projecting every entry of an int-to-string dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace elmeTia.Utilities.Reflection
{
    public class Cl_DictionaryType : I_DictionaryType
    {
        public Cl_DictionaryType(int vrpTypeValue, string vrpTypeName)
        {
            TypeValue = vrpTypeValue;
            TypeName = vrpTypeName;
        }

        public static IEnumerable<Cl_DictionaryType> GetDictionaryTypeFromDictionary(IDictionary<int,string> vrpDictionary)
        {
            // Select is deferred, so entries are converted only when the result is enumerated, and
            // each enumeration creates new objects.
            return vrpDictionary.Select(c => new Cl_DictionaryType(c.Key, c.Value));
        }

        public int TypeValue { get; private set; }

        public string TypeName { get; private set; }
    }
}
