/*
 * Verifies reflection helpers that turn a class's static fields into dictionaries or lists, and an
 * enum extension that reads Description attributes. The nested static classes are the reflected
 * inputs, and each test checks one helper's output against their field values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using elmeTia.PurchasesOrders.Utilities.Enumeration;
using elmeTia.Utilities.Reflection;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class ReflectionDictionaryTests
    {
        /// <summary>
        /// Mixes a const field and a static readonly field, and both are expected in the
        /// dictionary.
        /// </summary>
        static class Units
        {
            public const string Piece = "szt";
            public static readonly string Kilogram = "kg";
        }

        /// <summary>
        /// Holds a string field next to the Cl_DictionaryType fields so the test can show that only
        /// the latter are collected.
        /// </summary>
        static class Statuses
        {
            public static readonly Cl_DictionaryType New = new Cl_DictionaryType(1, "Nowe");
            public static readonly Cl_DictionaryType Closed = new Cl_DictionaryType(2, "Zamknięte");
            public static readonly string NotAType = "pominięte";
        }

        public enum OrderState
        {
            [Description("Oczekujące")] Pending,
            Sent
        }

        [Fact]
        public void Dictionary_from_variables_keys_and_values_are_field_values()
        {
            var dictionary = Cl_ReflectionManager.CreateDictionaryFromVariables(typeof(Units));

            Assert.Equal(new Dictionary<string, string> { ["szt"] = "szt", ["kg"] = "kg" }, dictionary);
        }

        [Fact]
        public void Dictionary_type_list_takes_only_dictionary_type_fields()
        {
            var list = Cl_ReflectionManager.CreateListDictionaryTypeFromClass(typeof(Statuses));

            // Ordering by TypeValue makes the assertion independent of the order reflection
            // returns fields in.
            Assert.Equal(new[] { Statuses.New, Statuses.Closed }, list.OrderBy(d => d.TypeValue));
        }

        [Fact]
        public void Dictionary_types_map_value_to_name_and_back()
        {
            var dictionary = Cl_ReflectionManager.CreateDictionaryFromIDictionaryType(typeof(Statuses));

            Assert.Equal(new Dictionary<int, string> { [1] = "Nowe", [2] = "Zamknięte" }, dictionary);
            // Round trip check: rebuilding Cl_DictionaryType items from the int-to-name dictionary
            // must keep every pair, in the dictionary's enumeration order.
            Assert.Equal(dictionary.Select(p => (p.Key, p.Value)),
                Cl_DictionaryType.GetDictionaryTypeFromDictionary(dictionary).Select(d => (d.TypeValue, d.TypeName)));
        }

        /// <summary>
        /// Pending has a Description and Sent does not. The cast value 7 names no member, so it is
        /// expected to fall back to its numeric text.
        /// </summary>
        [Theory]
        [InlineData(OrderState.Pending, "Oczekujące")]
        [InlineData(OrderState.Sent, "Sent")]
        [InlineData((OrderState)7, "7")]
        public void Enum_description_falls_back_to_name(OrderState value, string expected)
        {
            Assert.Equal(expected, EnumerationExtensions.GetEnumDescription(value));
        }
    }
}
