/*
 * Builds a minimal .xlsx package in the temp directory for the Excel tests and returns its path;
 * the caller owns the file. The rows are rendered as sheetData XML. That is zipped with four fixed
 * parts that declare the content types and link the package to the workbook and the workbook to
 * the sheet. Cell references come from the row and column index, and the dimension covers the
 * widest row.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;

namespace de.talnolio.Tests
{
    /// <summary>
    /// Writes a workbook with one sheet as an .xlsx file (Office Open XML): text cells as inline
    /// strings, numbers as numbers, null as an empty cell.
    /// </summary>
    internal static class Xlsx
    {
        public static string Write(params object[][] rows)
        {
            // A GUID gives each call its own file; ZipArchiveMode.Create throws if the file
            // already exists.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            // Starts at 1, so the dimension's last column is never before A, even for empty rows.
            int columns = 1;
            StringBuilder sheet = new StringBuilder();
            for (int r = 0; r < rows.Length; r++)
            {
                columns = Math.Max(columns, rows[r].Length);
                // Sheet rows are numbered from 1, so rows[0] becomes row 1.
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // Column letters come from adding the index to 'A', so only A to Z can be
                    // addressed; index 2 in rows[1] gives C2.
                    string cell = (char)('A' + c) + (r + 1).ToString();
                    // A null value writes no cell element at all, and the cell reads as empty.
                    if (rows[r][c] is string text)
                    {
                        // Escaping keeps characters such as & and < valid in XML; an inline string
                        // needs no shared-string part.
                        sheet.Append("<c r=\"" + cell + "\" t=\"inlineStr\"><is><t>" + SecurityElement.Escape(text) + "</t></is></c>");
                    }
                    else if (rows[r][c] != null)
                    {
                        // Invariant culture makes a decimal always use a dot.
                        sheet.Append("<c r=\"" + cell + "\"><v>" + Convert.ToString(rows[r][c], System.Globalization.CultureInfo.InvariantCulture) + "</v></c>");
                    }
                }
                sheet.Append("</row>");
            }

            // The zip is only complete once the archive is disposed at the end of the using block,
            // which is why the path is returned after it.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Add(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Add(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Add(zip, "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Tags\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Add(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                // The dimension spans A1 to the widest column and the last row; for example, 17
                // columns over 3 rows gives A1:Q3.
                Add(zip, "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><dimension ref=\"A1:" + (char)('A' + columns - 1) + rows.Length + "\"/><sheetData>" + sheet + "</sheetData></worksheet>");
            }
            return path;
        }

        private static void Add(ZipArchive zip, string name, string content)
        {
            // Each entry's stream is disposed before the next is created, since an archive in
            // Create mode allows only one open entry at a time.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
            {
                writer.Write(content);
            }
        }
    }
}
