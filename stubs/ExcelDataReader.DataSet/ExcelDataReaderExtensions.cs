// Stand-in for ExcelDataReader.DataSet's AsDataSet extension, which the package registry does not
// serve. It reads the workbook through the served ExcelDataReader.
using System;
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// One DataTable per sheet, named after the sheet, with the rows and cells as the reader
        /// yields them; an empty cell is DBNull. Empty rows at the end of a sheet are left out, empty
        /// rows between filled ones stay.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader)
        {
            DataSet result = new DataSet();
            reader.Reset();
            do
            {
                DataTable table = new DataTable(reader.Name);
                int filledRows = 0;
                while (reader.Read())
                {
                    while (table.Columns.Count < reader.FieldCount)
                    {
                        table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                    }
                    object[] values = new object[table.Columns.Count];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = i < reader.FieldCount ? reader.GetValue(i) ?? DBNull.Value : DBNull.Value;
                    }
                    table.Rows.Add(values);
                    if (Array.Exists(values, value => value != DBNull.Value))
                    {
                        filledRows = table.Rows.Count;
                    }
                }
                while (table.Rows.Count > filledRows)
                {
                    table.Rows.RemoveAt(filledRows);
                }
                result.Tables.Add(table);
            }
            while (reader.NextResult());
            return result;
        }
    }
}
