/*
 * Pairs a dictionary type's integer value with its name, both read-only.
 */
namespace elmeTia.Utilities.Reflection
{
    public interface I_DictionaryType
    {
        int TypeValue { get; }

        string TypeName { get; }
    }
}
