/*
 * Tests small helpers: rounding a TimeSpan to a number of fractional-second digits, the Foreach
 * extension, colour presets applied to DevExpress appearance objects, and how program messages
 * trim text and add an end mark. ProgramMessagesTests reaches the protected
 * AddWhitespaceCharacterAtTheEnd through a subclass built with a null program name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using elmeTia.Utilities.AppearanceManager;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class ExtensionsTests
    {
        /// <summary>
        /// Precision counts digits after the seconds point out of the seven tick digits. 12345678
        /// ticks is 1.2345678 s, and two digits give 1.23 s (12300000 ticks). 2.6 s at zero digits
        /// rounds up to 3 s, and seven digits keep every tick.
        /// </summary>
        [Theory]
        [InlineData(12345678, 2, 12300000)]
        [InlineData(26000000, 0, 30000000)]
        [InlineData(12345678, 7, 12345678)]
        public void Rounds_timespan_to_fraction_digits(long ticks, int precision, long expectedTicks)
        {
            Assert.Equal(TimeSpan.FromTicks(expectedTicks), TimeSpan.FromTicks(ticks).Round(precision));
        }

        [Fact]
        public void Negative_round_precision_throws()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => TimeSpan.FromSeconds(1).Round(-1));
        }

        [Fact]
        public void Foreach_runs_action_for_each_item_and_returns_sequence()
        {
            var source = new[] { 1, 2, 3 };
            var seen = new List<int>();

            // Foreach returns the very same array instance after calling the action on each item
            // in order.
            Assert.Same(source, source.Foreach(seen.Add));
            Assert.Equal(source, seen);
        }

        [Theory]
        [InlineData(E_AppearancePreset.Gold, KnownColor.Goldenrod, KnownColor.Gold, KnownColor.Black)]
        [InlineData(E_AppearancePreset.Red, KnownColor.DarkRed, KnownColor.Red, KnownColor.White)]
        [InlineData(E_AppearancePreset.LightRed, KnownColor.White, KnownColor.LightPink, KnownColor.Black)]
        public void Preset_sets_documented_colours(E_AppearancePreset preset, KnownColor back, KnownColor back2, KnownColor fore)
        {
            var appearance = new AppearanceObject();

            // The static manager here and the SetPreset extension below set the same three
            // colours: back colour, second back colour and fore colour.
            Cl_AppearanceManager.SetAppearance(appearance, preset);

            Assert.Equal(new[] { Color.FromKnownColor(back), Color.FromKnownColor(back2), Color.FromKnownColor(fore) },
                new[] { appearance.BackColor, appearance.BackColor2, appearance.ForeColor });
        }

        [Fact]
        public void SetPreset_extension_applies_preset()
        {
            var appearance = new AppearanceObject();

            appearance.SetPreset(E_AppearancePreset.Green);

            Assert.Equal(new[] { Color.DarkGreen, Color.LimeGreen, Color.White },
                new[] { appearance.BackColor, appearance.BackColor2, appearance.ForeColor });
        }
    }

    public class ProgramMessagesTests
    {
        class Messages : Cl_ProgramMessages
        {
            public Messages() : base(null) { }

            public string Finish(string text, E_WhitespaceCharacterType type) => AddWhitespaceCharacterAtTheEnd(text, type);
        }

        /// <summary>
        /// The text is trimmed first. Text that already ends in a mark keeps it and gets no second
        /// one, so "  Gotowe!  " becomes "Gotowe!". None only trims, and all-blank text ends up
        /// empty with no mark.
        /// </summary>
        [Theory]
        [InlineData("Zapisano", E_WhitespaceCharacterType.Dot, "Zapisano.")]
        [InlineData("Czy zapisać", E_WhitespaceCharacterType.QuestionMark, "Czy zapisać?")]
        [InlineData("Uwaga", E_WhitespaceCharacterType.ExclamationMark, "Uwaga!")]
        [InlineData(" Bez znaku ", E_WhitespaceCharacterType.None, "Bez znaku")]
        [InlineData("  Gotowe!  ", E_WhitespaceCharacterType.Dot, "Gotowe!")]
        [InlineData("   ", E_WhitespaceCharacterType.Dot, "")]
        public void Adds_end_mark_once_to_trimmed_text(string text, E_WhitespaceCharacterType type, string expected)
        {
            Assert.Equal(expected, new Messages().Finish(text, type));
        }

        [Fact]
        public void Unknown_end_mark_throws()
        {
            // A value cast to the enum that the method does not handle raises ArgumentException.
            Assert.Throws<ArgumentException>(() => new Messages().Finish("Tekst", (E_WhitespaceCharacterType)5));
        }
    }
}
