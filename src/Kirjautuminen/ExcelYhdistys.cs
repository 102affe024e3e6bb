/*
 * Opens the template copy from the per-install application data folder in a visible Excel instance
 * and runs its auto_open macro.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace Kirjautuminen
{
    class ExcelYhdistys
    {
        /// <summary>
        /// Avataan Excel-tiedosto
        /// </summary>
        public void ExcelYhdistaminen()
        {
            HaeKansiot hae = new HaeKansiot();
            // Rebuilds the per-install folder path instead of reading it from
            // AppdataKansioidenLuonti, so both classes must derive the same folder name.
            string excelPath = hae.HaeLisaKansio() + @"\PAR kirjautuminen.xltm";

            Excel.Application oXL = new Excel.Application();
            try
            {
                oXL.Workbooks.Open(excelPath,
    0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
                oXL.Visible = true;
                oXL.Run("auto_open");
            }
            catch (Exception e)
            {
                Console.WriteLine("Ohjelmaa käynnistäessä tapahtui virhe: " + e.Message);
            }
        }
    }
}
