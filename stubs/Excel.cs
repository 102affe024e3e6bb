// Stand-in for Excel and its interop library (Microsoft.Office.Interop.Excel), which neither run
// nor are served here. It has only what the launcher calls: Open fails, as Excel does, when the
// file is not there; showing Excel and running a macro each write one console line instead.
using System;
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform
    {
        xlWindows
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public bool Visible
        {
            set { Console.WriteLine("Excel: " + (value ? "shows " : "hides ") + Workbooks.OpenedPath); }
        }

        public void Run(string Macro)
        {
            Console.WriteLine("Excel: runs macro " + Macro + " in " + Workbooks.OpenedPath);
        }
    }

    public class Workbooks
    {
        // The path of the workbook opened last.
        internal string OpenedPath { get; private set; }

        public void Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
            object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            if (!File.Exists(Filename))
            {
                throw new FileNotFoundException("Excel cannot find " + Filename, Filename);
            }
            OpenedPath = Filename;
        }
    }
}
