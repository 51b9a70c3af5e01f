// Stand-in for the GameDataFromExcel loader's Row: the cells of one spreadsheet row.
using System;
using System.Collections.Generic;
using System.Globalization;

public class Row
{
    public List<Cell> Cells = new List<Cell>();

    public class Cell
    {
        // A string, double, bool or DateTime as the sheet holds it, or null when empty.
        private readonly object value;

        public Cell(object value)
        {
            this.value = value;
        }

        public string Text
        {
            get { return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty; }
        }

        // 0 when the cell holds no number.
        public float AsFloat
        {
            get
            {
                float result;
                if (value is double)
                {
                    return (float)(double)value;
                }
                return float.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }

        // A boolean cell, a non-zero number, or the text "true" in any case.
        public bool AsBool
        {
            get
            {
                bool result;
                if (value is bool)
                {
                    return (bool)value;
                }
                if (value is double)
                {
                    return (double)value != 0;
                }
                return bool.TryParse(Text.Trim(), out result) && result;
            }
        }
    }
}
