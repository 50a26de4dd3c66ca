// Stand-in for NetOffice driving Microsoft Excel: only the members that OfficeLib calls. No Excel is
// started; a workbook's sheets are kept in a plain file beside it (<workbook>.sheets, name<TAB>visibility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NetOffice.ExcelApi.Enums
{
    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }
}

namespace NetOffice.ExcelApi
{
    public class Application : IDisposable
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool DisplayAlerts { get; set; } = true;
        public void Quit() { }
        public void Dispose() { }
    }

    public class Workbooks
    {
        public Workbook Open(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("Excel could not open the workbook", fileName);
            return new Workbook(fileName);
        }
    }

    public class Workbook
    {
        private readonly string sheetFile;
        public Sheets Worksheets { get; } = new Sheets();

        internal Workbook(string fileName)
        {
            sheetFile = fileName + ".sheets";
            if (File.Exists(sheetFile))
                foreach (string line in File.ReadAllLines(sheetFile))
                {
                    string[] parts = line.Split('\t');
                    Worksheets.Items.Add(new Worksheet { Name = parts[0], Visible = (Enums.XlSheetVisibility)int.Parse(parts[1]) });
                }
            else
                Worksheets.Items.Add(new Worksheet { Name = "Sheet1" });
        }

        public void Save()
        {
            File.WriteAllLines(sheetFile, Worksheets.Items.Select(s => s.Name + "\t" + (int)s.Visible));
        }

        // Changes not saved with Save() are dropped.
        public void Close(bool saveChanges = false) { }
    }

    public class Sheets : IEnumerable
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        public object Add()
        {
            Worksheet sheet = new Worksheet { Name = "Sheet" + (Items.Count + 1) };
            Items.Insert(0, sheet);
            return sheet;
        }

        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
    }

    public class Worksheet
    {
        public string Name { get; set; }
        public Enums.XlSheetVisibility Visible { get; set; } = Enums.XlSheetVisibility.xlSheetVisible;
    }
}
