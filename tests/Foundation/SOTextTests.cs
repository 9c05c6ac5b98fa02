/*
 * Tests NumericalParser's list and single-value parsing with chosen decimal and list separators,
 * TextUtilities' row compression, NumericalWriter's decimal places, and SO_XML's element writer.
 * The writer test sets the shared NumericalSerializer.Culture and restores it afterwards.
 */
using System;
using SO_Text;
using Xunit;

namespace Activity.Tests.Foundation
{
    public class SOTextTests
    {
        [Fact]
        public void ParsesListsInGermanAndEnglishNotation()
        {
            // With a decimal comma, a semicolon separates the values.
            Assert.Equal(new[] { 1.5, 2.25 }, NumericalParser.ParseAllFloatingPointValues("1,5;2,25", ",", ";"));
            Assert.Equal(new[] { 1.5, 2.25 }, NumericalParser.ParseAllFloatingPointValues("1.5 2.25", ".", " "));
            Assert.Equal(new[] { 3, 4 }, NumericalParser.ParseAllIntegerValues("3;4", ";"));
            // A value without a decimal point, such as 2, still reads as 2.0.
            Assert.Equal(new[] { 1.5, 2, 3.5 }, NumericalParser.ParseAllFloatingPointValues("1.5;2;3.5", ".", ";"));
            // Decimal mark and separator are both commas here, yet "1,5,2,5" yields two values,
            // 1.5 and 2.5, not four.
            Assert.Equal(new[] { 1.5, 2.5 }, NumericalParser.ParseAllFloatingPointValues("1,5,2,5", ",", ","));
        }

        [Fact]
        public void ParsesASingleValueWithoutSeparator()
        {
            // A null separator with the count 0 reads the whole text as one value.
            Assert.Equal(new[] { 1.5 }, NumericalParser.ParseAllFloatingPointValues("1.5", ".", null, 0));
            Assert.Equal(new[] { 7 }, NumericalParser.ParseIntegerValues("7", null, 0));
        }

        [Fact]
        public void CompressedTextHasAtMostTheMaximumRows()
        {
            // Five one-letter lines into 3 rows gives pairs joined by a space: "a b", "c d", then
            // "e" with a trailing space.
            Assert.Equal("a b\nc d\ne ", TextUtilities.CompressTextToLineCount("a\nb\nc\nd\ne", 3));
        }

        [Fact]
        public void RefusesTextThatIsNoNumberAndListsWithoutSeparator()
        {
            // xUnit's Assert.Throws matches the exact type, so these must throw System.Exception
            // itself, not a subclass.
            Assert.Throws<Exception>(() => NumericalParser.ParseFloatingPointValue("abc"));
            // Two values with no separator given must be refused rather than read as one.
            Assert.Throws<Exception>(() => NumericalParser.ParseAllFloatingPointValues("1 2", ".", null));
        }

        [Fact]
        public void WritesEightDecimalPlaces()
        {
            // the culture is process-wide: the programs' de-DE goes back for the tests that follow
            var programs = NumericalSerializer.Culture;
            NumericalSerializer.Culture = new System.Globalization.CultureInfo("en-US");
            try
            {
                // The en-US culture gives a point as the decimal mark, and 1.5 is padded to eight
                // places.
                Assert.Equal("1.50000000", NumericalWriter.DoubleToString(1.5));
            }
            finally
            {
                NumericalSerializer.Culture = programs;
            }
        }

        [Fact]
        public void TextWithAngleBracketsIsWrittenSoThatItReadsBackUnchanged()
        {
            var document = new System.Xml.XmlDocument();
            // The entities decode on load, so the element holds the literal characters < and >.
            document.LoadXml("<Note>a &lt; b &gt; c</Note>");
            var output = new System.IO.StringWriter();
            using (var writer = System.Xml.XmlWriter.Create(output, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                SO_XML.WriteNodeAndChildrenExplicitly(writer, document.DocumentElement);

            var read = new System.Xml.XmlDocument();
            // Reading the output back checks that the writer escaped the brackets again;
            // unescaped, LoadXml would fail or the text would differ.
            read.LoadXml(output.ToString());
            Assert.Equal("a < b > c", read.DocumentElement.InnerText);
        }
    }
}
