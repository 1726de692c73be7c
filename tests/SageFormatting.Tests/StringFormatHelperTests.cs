/*
 * Tests string formatting helpers for building display labels: token replacement through a
 * pluggable IStringFormatter, pluralizing, and capitalizing.
 */
using System;
using NUnit.Framework;
using Sage.Formatting;

namespace SageFormatting.Tests
{
    public class StringFormatHelperTests
    {
        class UpperFormatter : IStringFormatter
        {
            /// <summary>
            /// Only the {VENDOR} token is replaced; other text passes through unchanged.
            /// </summary>
            public string ReplaceTokens(string s) { return s.Replace("{VENDOR}", "Supplier"); }
        }

        class FailingFormatter : IStringFormatter
        {
            /// <summary>
            /// Always throws, to show that ReplaceCustomTokens lets the formatter's exception
            /// through.
            /// </summary>
            public string ReplaceTokens(string s) { throw new InvalidOperationException("no cursor"); }
        }

        [Test]
        public void FormatsANounPhraseForDisplay()
        {
            string label = StringFormatHelper.ReplaceCustomTokens("{VENDOR} invoice", new UpperFormatter());
            Assert.AreEqual("Supplier invoice", label);
            // "Supplier invoice" becomes "Supplier invoices" and then "Supplier Invoices".
            Assert.AreEqual("Supplier Invoices", StringFormatHelper.InitialCaps(StringFormatHelper.Pluralize(label)));
            // Leading spaces are kept, and the letter after the digit is raised: "  3rd item"
            // becomes "  3Rd item".
            Assert.AreEqual("  3Rd item", StringFormatHelper.FirstCaps("  3rd item"));
            // A null formatter leaves the text, token included, unchanged.
            Assert.AreEqual("{VENDOR}", StringFormatHelper.ReplaceCustomTokens("{VENDOR}", null));
        }

        [TestCase("bus", "buses")]
        [TestCase("box", "boxes")]
        [TestCase("church", "churches")]
        [TestCase("city", "cities")]
        [TestCase("day", "days")]
        [TestCase("woman", "women")]
        [TestCase("", "")]
        public void PluralizeRules(string word, string plural)
        {
            Assert.AreEqual(plural, StringFormatHelper.Pluralize(word));
        }

        [Test]
        public void FormatterFailurePassesThrough()
        {
            Assert.Throws<InvalidOperationException>(() => StringFormatHelper.ReplaceCustomTokens("x", new FailingFormatter()));
        }

        [Test]
        public void InitialCapsOnlyAfterSeparators()
        {
            // A space starts a new capital but a hyphen does not, so "city" stays lowercase.
            Assert.AreEqual("New York-city", StringFormatHelper.InitialCaps("new york-city"));
            Assert.AreEqual("", StringFormatHelper.InitialCaps(""));
        }
    }
}
