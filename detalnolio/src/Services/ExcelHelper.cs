/*
 * Reads spreadsheet rows with ExcelDataReader and turns them into app data. getExcelType reads one
 * header row through getDataRows, which returns the first sheet's rows from a given index, and
 * classifies the sheet by the marker text in that row. getVCardFromRowData takes one such DataRow
 * from a vCard sheet and maps its fixed columns to a Profile.
 */
using de.talnolio.VCardSDK;
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace de.talnolio.Services
{
    static class ExcelHelper
    {
        /// <summary>
        /// Reads only the first sheet. startIndex skips the leading rows. FileShare.ReadWrite lets
        /// the file be read while Excel has it open. A file that ends in neither .xls nor .xlsx, in
        /// any case, gives no rows.
        /// </summary>
        public static List<DataRow> getDataRows(string path, int startIndex)
        {
            List<DataRow> erg = new List<DataRow>();
            using FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The binary .xls reader decodes text through code-page encodings, which .NET Core
            // only provides once this provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            IExcelDataReader excelReader = null;
            // The two suffix checks cannot both match, since a name ending in .xlsx does not end
            // in .xls.
            if (path.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
            {
                excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
            }
            if (path.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
            }
            if (excelReader == null)
            {
                return erg;
            }

            // The result of each spreadsheet is in result.Tables
            DataSet result = excelReader.AsDataSet();
            // Only Tables[0], the first worksheet, is read; cells sit in columns by position and
            // empty cells arrive as DBNull.Value.
            int rowcount = result.Tables[0].Rows.Count;

            // A startIndex at or past the row count yields an empty list, e.g. startIndex 5 on a
            // 3-row sheet; a negative startIndex throws on the first Rows access.
            for (int rowIndex = startIndex; rowIndex < rowcount; rowIndex++)
            {
                // Inserting at erg.Count appends, so rows keep sheet order.
                erg.Insert(erg.Count, result.Tables[0].Rows[rowIndex]);
            }

            //CLOSE
            excelReader.Close();
            return erg;
        }

        /// <summary>
        /// Only the first cell of row reihe decides the type, plus the second cell for DNA sheets.
        /// A sheet without that row, or a first cell that is no text, is UNKNOWN.
        /// </summary>
        public static Excel_type getExcelType(string path, int reihe)
        {
            // data[0] is therefore row reihe itself, and only that row is inspected.
            List<DataRow> data = getDataRows(path, reihe);
            // An empty cell is DBNull rather than a string and ends here as UNKNOWN; past this
            // check the first cell is a string, so the casts below cannot fail.
            if (data.Count == 0 || !(data[0].ItemArray[0] is string))
            {
                return Excel_type.UNKNOWN;
            }
            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("VCard"))
            {
                return Excel_type.VCARD_EXCEL;
            }

            // Checked before the plain URL case because a DNA header also contains "URL": "URL" in
            // the first cell with "Master" in the second gives DNA_EXCEL, while an empty second
            // cell falls through to URL_EXCEL.
            if (data[0].ItemArray[0] != DBNull.Value && data[0].ItemArray[1] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("URL") && data[0].ItemArray[1].ToString().Contains("Master"))
            {
                return Excel_type.DNA_EXCEL;
            }

            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("URL"))
            {
                return Excel_type.URL_EXCEL;
            }

            // Contains is ordinal and case-sensitive, so "Text" does not match "TEXT-Template" and
            // that header still reaches its own check below.
            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("Text"))
            {
                return Excel_type.TEXT_EXCEL;
            }

            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("MIME"))
            {
                return Excel_type.MIMETYPE_EXCEL;
            }

            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("TEXT-Template"))
            {
                return Excel_type.TEXT_TEMPLATE;
            }
            // The V2.0 marker has to be tested before the shorter "MULTI-Tag", which would also
            // match it.
            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("MULTI-Tag Vorlage V2.0"))
            {
                return Excel_type.MULTI_NDEF2;
            }
            if (data[0].ItemArray[0] != DBNull.Value && ((string)data[0].ItemArray[0]).Contains("MULTI-Tag"))
            {
                return Excel_type.MULTI_NDEF;
            }

            return Excel_type.UNKNOWN;
        }

        /// <summary>
        /// Cells are read by fixed position as listed below, so the row needs at least 17 columns
        /// or indexing throws. Name and job cells that are not text become ""; phone, mail, website
        /// and address cells that are not text, such as numeric or empty ones, add nothing.
        /// </summary>
        public static Profile getVCardFromRowData(DataRow row)
        {
            //0 Anrede
            //1 Vorname
            //2 Mittlerer Vorname
            //3 Nachname
            //4 Name Suffix
            //5 Firma
            //6 Job Titel
            //7 Job Description
            //8 Telefon tätigkeitsgebunden
            //9 Fax tätigkeitsgebunden
            //10 Telefon geschäftlich
            //11 email geschäftlich
            //12 Website
            //13 Strasse
            //14 PLZ
            //15 Ort
            //16 Land
            Profile erg = new Profile();
            if (row.ItemArray[0] is string)
            {
                erg.Prefix = (String)row.ItemArray[0];
            }
            else
            {
                erg.Prefix = "";
            }

            if (row.ItemArray[1] is string)
            {
                erg.Firstname = (String)row.ItemArray[1];
            }
            else
            {
                erg.Firstname = "";
            }
            if (row.ItemArray[2] is string)
            {
                erg.AdditionalName = (String)row.ItemArray[2];
            }
            else
            {
                erg.AdditionalName = "";
            }
            if (row.ItemArray[3] is string)
            {
                erg.Lastname = (String)row.ItemArray[3];
            }
            else
            {
                erg.Lastname = "";
            }
            if (row.ItemArray[4] is string)
            {
                erg.Suffix = (String)row.ItemArray[4];
            }
            else
            {
                erg.Suffix = "";
            }
            if (row.ItemArray[5] is string)
            {
                erg.Company = (String)row.ItemArray[5];
            }
            else
            {
                erg.Company = "";
            }
            if (row.ItemArray[6] is string)
            {
                erg.Title = (String)row.ItemArray[6];
            }
            else
            {
                erg.Title = "";
            }
            if (row.ItemArray[7] is string)
            {
                erg.Role = (String)row.ItemArray[7];
            }
            else
            {
                erg.Role = "";
            }

            // Each phone column is tagged WORK; column 10 becomes a CELL entry.
            if (row.ItemArray[8] is string)
            {
                erg.NumberItems.Add(new NumberItem(VCardSDK.PrivacyType.WORK, NumberType.VOICE, (String)row.ItemArray[8]));
            }
            if (row.ItemArray[9] is string)
            {
                erg.NumberItems.Add(new NumberItem(VCardSDK.PrivacyType.WORK, NumberType.FAX, (String)row.ItemArray[9]));
            }
            if (row.ItemArray[10] is string)
            {
                erg.NumberItems.Add(new NumberItem(VCardSDK.PrivacyType.WORK, NumberType.CELL, (String)row.ItemArray[10]));
            }
            if (row.ItemArray[11] is string)
            {
                MailItem mail = new MailItem();
                mail.EMail = (String)row.ItemArray[11];
                erg.EMailItems.Add(mail);
            }

            if (row.ItemArray[12] is string)
            {
                erg.Website = (String)row.ItemArray[12];
            }
            // The address is created lazily, so a row without street, postcode, city or country
            // text adds no AddressItem, while one filled cell is enough to add it with the other
            // fields left unset.
            AddressItem address = null;
            if (row.ItemArray[13] is string)
            {
                if (address == null) address = new AddressItem();
                address.Street = (String)row.ItemArray[13];
            }
            if (row.ItemArray[14] is string)
            {
                if (address == null) address = new AddressItem();
                // Reached only for text cells, so a postcode stored as a number cell is not
                // copied.
                address.Zip = row.ItemArray[14].ToString();
            }
            if (row.ItemArray[15] is string)
            {
                if (address == null) address = new AddressItem();
                address.City = (String)row.ItemArray[15];
            }
            if (row.ItemArray[16] is string)
            {
                if (address == null) address = new AddressItem();
                address.Country = (String)row.ItemArray[16];
            }
            if (address != null) erg.AddressItems.Add(address);
            return erg;
        }

    }
}
