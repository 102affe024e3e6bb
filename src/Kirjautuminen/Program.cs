/*
 * Prepares the application data folder, the template copy and the desktop shortcut, then opens the
 * template in Excel.
 */
namespace Kirjautuminen
{
    public class Program
    {
        static void Main(string[] args)
        {
            var appDataLuonti = new AppdataKansioidenLuonti();
            {
                // The order matters, because each later call reads paths stored by the earlier
                // ones.
                appDataLuonti.KansioidenLuonti();
                appDataLuonti.SisaKansionLuonti();
                appDataLuonti.VersioidenVertailu();
                appDataLuonti.LuoPikakuvake();
            }

            var excelYhdistys = new ExcelYhdistys();
            {
                excelYhdistys.ExcelYhdistaminen();
            }
        }
    }
}
