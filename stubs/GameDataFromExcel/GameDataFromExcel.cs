// Stand-in for the GameDataFromExcel spreadsheet loader, handing on to the ExcelDataReader package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExcelDataReader;

// In the global namespace: its caller (src/Quiz/QuestionDataPersistence.cs) imports no namespace for it.
public class GameDataFromExcel
{
    // Reads every row of the named sheet of an .xlsx file (path as given, relative to the working
    // directory); each row has one cell per column of the sheet, empty ones included.
    public List<Row> LoadFromFile(string file, string sheet)
    {
        // The reader asks for code page 1252 even for .xlsx, which .NET keeps in this provider.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        using (FileStream stream = File.OpenRead(file))
        using (IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
        {
            do
            {
                if (reader.Name != sheet)
                {
                    continue;
                }
                var rows = new List<Row>();
                while (reader.Read())
                {
                    var row = new Row();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row.Cells.Add(new Row.Cell(reader.GetValue(i)));
                    }
                    rows.Add(row);
                }
                return rows;
            } while (reader.NextResult());
        }
        throw new ArgumentException("No sheet '" + sheet + "' in " + file);
    }
}
