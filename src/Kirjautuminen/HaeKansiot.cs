/*
 * Computes the per-install folder path that AppdataKansioidenLuonti creates, without creating
 * anything: roaming application data\PAR plus the executable's folder path with special characters
 * removed.
 */
using System;
using System.IO;
using System.Reflection;

namespace Kirjautuminen
{
    /// <summary>
    /// Saadaan metodi, joka antaa haettavan polun.
    /// Polusta poistetaan erikoismerkit (ei kirjaimia, ei numeroita).
    /// </summary>
    public class HaeKansiot
    {
        public string lisaKansio { get; set; }
        public string appdataKansio { get; private set; }
        public string PAR_kansio { get; private set; }

        public string HaeLisaKansio()
        {
            var strWorkPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            appdataKansio = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            PAR_kansio = Path.Combine(appdataKansio, "PAR");

            string sourceFolder = Path.GetFullPath(strWorkPath);
            // Same pattern as in SisaKansionLuonti, so C:\Program Files\PAR again becomes
            // CProgramFilesPAR and the paths match.
            string result = System.Text.RegularExpressions.Regex.Replace(sourceFolder, @"[^\w{L}+$\-]", "");

            lisaKansio = Path.Combine(PAR_kansio, result);

            return lisaKansio;
        }
    }
}
