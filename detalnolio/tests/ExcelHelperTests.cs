/*
 * Tests ExcelHelper against .xlsx files built by Xlsx.Write. It covers recognising a sheet's
 * layout from its first row, reading data rows from a given start row, handling empty cells and
 * trailing empty rows, and turning a VCard row into a Profile. Sheet writes the header, filler
 * rows and one data row, so each layout case can check getExcelType and getDataRows on the same
 * file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using de.talnolio.Services;
using de.talnolio.VCardSDK;
using Xunit;

namespace de.talnolio.Tests
{
    /// <summary>
    /// The import reads the sheet's type from its first row and its data from the start row that
    /// MainWindow.ImportRibbonButton_OnClick uses for that type.
    /// </summary>
    public class ExcelHelperTests
    {
        /// <summary>
        /// startRow is the zero-based index of the data row. With 3, the rows are [marker,
        /// secondHeader], [Kopfzeile 1], [Kopfzeile 2], then the data at index 3; with 1 there is
        /// no filler.
        /// </summary>
        private static string Sheet(string marker, string secondHeader, int startRow, params object[] data)
        {
            List<object[]> rows = new List<object[]> { new object[] { marker, secondHeader } };
            while (rows.Count < startRow)
            {
                // Filler rows carry text in their first cell, so they never count as empty rows.
                rows.Add(new object[] { "Kopfzeile " + rows.Count, null });
            }
            rows.Add(data);
            return Xlsx.Write(rows.ToArray());
        }

        /// <summary>
        /// Each case pairs a first-row marker with the start row its layout uses. "MULTI-Tag
        /// Vorlage" and its "V2.0" form must give different types, and an unlisted marker such as
        /// "Adressen" gives UNKNOWN.
        /// </summary>
        [Theory]
        [InlineData("URL Vorlage", "Bezeichnung", 3, Excel_type.URL_EXCEL)]
        [InlineData("Text Vorlage", "Bezeichnung", 3, Excel_type.TEXT_EXCEL)]
        [InlineData("VCard Vorlage", null, 3, Excel_type.VCARD_EXCEL)]
        [InlineData("MIME Vorlage", "Inhalt", 3, Excel_type.MIMETYPE_EXCEL)]
        [InlineData("MULTI-Tag Vorlage", "Record 1", 3, Excel_type.MULTI_NDEF)]
        [InlineData("MULTI-Tag Vorlage V2.0", "Record 1", 3, Excel_type.MULTI_NDEF2)]
        [InlineData("TEXT-Template", "Vorlage", 2, Excel_type.TEXT_TEMPLATE)]
        [InlineData("URL", "New Master Key", 1, Excel_type.DNA_EXCEL)]
        [InlineData("Adressen", "Bezeichnung", 3, Excel_type.UNKNOWN)]
        public void EachLayoutIsRecognisedAndItsDataRowsRead(string marker, string? secondHeader, int startRow, Excel_type expected)
        {
            string path = Sheet(marker, secondHeader, startRow, "Daten 1", "Daten 2");

            Assert.Equal(expected, ExcelHelper.getExcelType(path, 0));
            // Only rows from startRow on come back, so the header and filler rows leave exactly
            // one row.
            List<DataRow> rows = ExcelHelper.getDataRows(path, startRow);
            Assert.Single(rows);
            // Two cells and no more, because the widest row in the sheet also has two columns.
            Assert.Equal(new object[] { "Daten 1", "Daten 2" }, rows[0].ItemArray);
        }

        [Fact]
        public void AnUpperCaseExtensionIsReadAndAnyOtherFileOrFirstCellIsUnknown()
        {
            // Sheet returns a lower-case .xlsx path. ChangeExtension gives the upper-case name,
            // and the move renames the real file from its original path to that name.
            string upper = Path.ChangeExtension(Sheet("URL Vorlage", "Bezeichnung", 3, "https://a.example", "A"), ".XLSX");
            File.Move(Path.ChangeExtension(upper, ".xlsx"), upper);
            Assert.Equal(Excel_type.URL_EXCEL, ExcelHelper.getExcelType(upper, 0));
            Assert.Single(ExcelHelper.getDataRows(upper, 3));

            // A non-.xlsx file is UNKNOWN even though its text begins with URL.
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(csv, "URL;Bezeichnung");
            Assert.Equal(Excel_type.UNKNOWN, ExcelHelper.getExcelType(csv, 0));

            // A numeric first cell gives UNKNOWN even when the second cell reads URL.
            Assert.Equal(Excel_type.UNKNOWN, ExcelHelper.getExcelType(Xlsx.Write(new object[] { 2026, "URL" }), 0));
        }

        [Fact]
        public void EmptyCellsAreReadAsDBNull()
        {
            // Start row 1 skips only the header row.
            string path = Xlsx.Write(new object[] { "URL", "Bezeichnung" }, new object[] { null, "nur Bezeichnung" });

            DataRow row = ExcelHelper.getDataRows(path, 1).Single();
            // A null cell, which Xlsx writes as no cell element, reads as DBNull.
            Assert.Equal(DBNull.Value, row[0]);
            Assert.Equal("nur Bezeichnung", row[1]);
        }

        [Fact]
        public void EmptyRowsAtTheEndAreLeftOutAndEmptyRowsBetweenKept()
        {
            string path = Xlsx.Write(new object[] { "URL Vorlage", "Bezeichnung" }, new object[] { "Kopfzeile 1" }, new object[] { "Kopfzeile 2" },
                new object[] { "https://a.example", "A" }, new object[] { null, null }, new object[] { "https://b.example" },
                new object[] { null, null }, new object[] { null });

            // From row 3 come "a", an empty row, "b" and two more empty rows. The last two are
            // dropped and the middle one is kept, giving 3.
            List<DataRow> rows = ExcelHelper.getDataRows(path, 3);
            Assert.Equal(3, rows.Count);
            // The kept middle row is DBNull in both columns.
            Assert.All(rows[1].ItemArray, cell => Assert.Equal(DBNull.Value, cell));
            Assert.Equal("https://b.example", rows[2][0]);
        }

        [Fact]
        public void VCardRowBecomesProfileWithWorkNumbersMailAndAddress()
        {
            // The header row holds one cell, so data starts at row 1. The 17 columns run: prefix,
            // first, additional and last name, suffix, company, title, role, voice, fax and cell
            // number, mail, website, street, zip, city and country.
            string path = Xlsx.Write(
                new object[] { "VCard" },
                new object[] { "Dr.", "Max", "Peter", "Mustermann", "jun.", "Muster GmbH", "Leiter", "Vertrieb", "030 1234", "030 1235", "0170 123456", "max@example.org", "https://www.example.org", "Hauptstr. 1", "12345", "Berlin", "Deutschland" },
                new object[] { null, "Erika", null, "Musterfrau", null, null, null, null, null, null, null, null, null, null, null, null, null });
            List<DataRow> rows = ExcelHelper.getDataRows(path, 1);

            Profile full = ExcelHelper.getVCardFromRowData(rows[0]);
            Assert.Equal(("Dr.", "Max", "Peter", "Mustermann", "jun."), (full.Prefix, full.Firstname, full.AdditionalName, full.Lastname, full.Suffix));
            Assert.Equal(("Muster GmbH", "Leiter", "Vertrieb"), (full.Company, full.Title, full.Role));
            Assert.Equal(new[] { (NumberType.VOICE, "030 1234"), (NumberType.FAX, "030 1235"), (NumberType.CELL, "0170 123456") },
                full.NumberItems.Select(n => (n.Type, n.Number)));
            // Every number read from the sheet gets the WORK privacy.
            Assert.All(full.NumberItems, n => Assert.Equal(PrivacyType.WORK, n.Privacy));
            Assert.Equal("max@example.org", full.EMailItems.Single().EMail);
            Assert.Equal("https://www.example.org", full.Website);
            AddressItem address = full.AddressItems.Single();
            Assert.Equal(("Hauptstr. 1", "12345", "Berlin", "Deutschland"), (address.Street, address.Zip, address.City, address.Country));

            Profile sparse = ExcelHelper.getVCardFromRowData(rows[1]);
            // Empty name and company cells become empty strings rather than null, while empty
            // number, mail and address cells add no items at all.
            Assert.Equal(("", "Erika", "Musterfrau", ""), (sparse.Prefix, sparse.Firstname, sparse.Lastname, sparse.Company));
            Assert.Empty(sparse.NumberItems);
            Assert.Empty(sparse.EMailItems);
            Assert.Empty(sparse.AddressItems);
        }
    }
}
