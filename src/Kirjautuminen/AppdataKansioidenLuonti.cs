/*
 * Sets up a per-install folder under the user's roaming application data and keeps copies of the
 * Excel template and icon there. KansioidenLuonti must run first: it records the executable's
 * folder and a timestamp and creates the PAR folder. SisaKansionLuonti then adds a subfolder named
 * after the executable's path, writes versio.txt there and copies the files into it.
 * VersioidenVertailu and LuoPikakuvake read the paths those two calls stored in the properties.
 */
using System;
using System.IO;
using System.Reflection;
using IWshRuntimeLibrary;

namespace Kirjautuminen
{
    public class AppdataKansioidenLuonti
    {
        /// <summary>
        /// Local time of the KansioidenLuonti call in day.month.year hours:minutes:seconds form;
        /// SisaKansionLuonti writes it as the whole content of versio.txt.
        /// </summary>
        string paivaJaAika { get; set; }
        public string strWorkPath { get; set; }
        public string PAR_kansio { get; set; }
        public string lisaKansio { get; set; }
        public string iconiAppdataKansio { get; set; }
        public string xltmLahde { get; private set; }
        public string xltmAppdataKansio { get; private set; }

        public static string testiString { get; set; }

        /// <summary>
        /// Muodostetaan ensimmäinen kansio
        /// </summary>
        public void KansioidenLuonti()
        {
            string strExeFilePath = Assembly.GetExecutingAssembly().Location;
            strWorkPath = Path.GetDirectoryName(strExeFilePath);
            paivaJaAika = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");

            string appdataKansio = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            PAR_kansio = Path.Combine(appdataKansio, "PAR");
            Directory.CreateDirectory(PAR_kansio);
        }

        public string eiErikoismerkkeja { get; set; }

        /// <summary>
        /// Muodostetaan toinen kansio, kopioidaan xltm tiedosto, luodaan versio.txt tiedosto ja lisätään versiotiedostoon kansion viimeisin päivitysaika ja -päivämäärä.
        /// Lisätään PAR.ico-ikoni vastaavaan kansioon.
        /// </summary>
        public void SisaKansionLuonti()
        {
            string workPathFull = Path.GetFullPath(strWorkPath);
            // Removes every character that is not a word character or one of { L } + $ -, so the
            // path becomes a single folder name, e.g. C:\Program Files\PAR becomes
            // CProgramFilesPAR; HaeKansiot must derive the same name.
            eiErikoismerkkeja = System.Text.RegularExpressions.Regex.Replace(workPathFull, @"[^\w{L}+$\-]", "");
            lisaKansio = Path.Combine(PAR_kansio, eiErikoismerkkeja);
            Directory.CreateDirectory(lisaKansio);

            string path = Path.Combine(lisaKansio, "versio.txt");
            // Overwrites versio.txt with the timestamp taken in KansioidenLuonti, so
            // KansioidenLuonti must be called before this method.
            File.WriteAllText(path, paivaJaAika);


            string xltmFolder = strWorkPath;
            xltmAppdataKansio = lisaKansio;

            try
            {
                // The pattern has no wildcards, so this matches at most the one template file;
                // overwrite is enabled, so an existing copy is replaced.
                foreach (string f in Directory.GetFiles(xltmFolder, ("PAR kirjautuminen.xltm")))
                {
                    string file = f.Substring(xltmFolder.Length + 1);
                    if (File.Exists(f))
                        File.Copy(Path.Combine(xltmFolder, file), Path.Combine(xltmAppdataKansio, file), true);
                }
            }
            catch (DirectoryNotFoundException e)
            {
                // Only a missing folder is caught and printed; other IO errors still propagate to
                // the caller.
                Console.WriteLine(e.Message);
            }

            string iconTargetFolder = lisaKansio;
            string iconSourceFolder = strWorkPath + @"\Ikoni";

            try
            {
                foreach (string f in Directory.GetFiles(iconSourceFolder, ("PAR.ico")))
                {
                    string file = f.Substring(iconSourceFolder.Length + 1);
                    if (File.Exists(file) == false)
                        File.Copy(Path.Combine(iconSourceFolder, file), Path.Combine(iconTargetFolder, file), true);
                }
            }
            catch (DirectoryNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Luodaan pikakuvake työpöydälle
        /// </summary>
        public void LuoPikakuvake()
        {
            // Uses eiErikoismerkkeja from SisaKansionLuonti, e.g. PAR (CProgramFilesPAR), so each
            // install folder gets its own shortcut name.
            string shortcutName = "PAR (" + eiErikoismerkkeja + ")";

            string pathToDesktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string exePath = strWorkPath + @"\PAR kirjautuminen.exe";
            string shortcutLocation = Path.Combine(pathToDesktop, shortcutName + ".lnk");

            WshShell shell = new WshShell();
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutLocation);

            shortcut.Description = "PAR-järjestelmä";
            // Points at the icon copied into the per-install folder by SisaKansionLuonti, not the
            // one in the Ikoni folder.
            shortcut.IconLocation = lisaKansio + @"\PAR.ico";
            shortcut.TargetPath = exePath;
            shortcut.Save();
        }

        /// <summary>
        /// Suoritetaan tarvittavat toimenpiteet, jos versiot eivät täsmää
        /// </summary>
        public void VersioidenVertailu()
        {
            // The template's last write time in UTC, formatted the same way as the versio.txt
            // content so the two can be compared as plain strings.
            DateTime lastWriteDate = File.GetLastWriteTimeUtc(strWorkPath + @"\PAR kirjautuminen.xltm");
            string excelVersio = lastWriteDate.ToString("dd.MM.yyyy HH:mm:ss");

            StreamReader sr = new StreamReader(Path.Combine(lisaKansio + @"\versio.txt"));
            string versioTiedostoinVersio = sr.ReadToEnd();
            sr.Close();

            // On any difference the template is copied again into the per-install folder;
            // xltmAppdataKansio must already be set by SisaKansionLuonti.
            if (excelVersio != versioTiedostoinVersio)
            {
                string xltmFolder = strWorkPath;

                try
                {
                    foreach (string f in Directory.GetFiles(xltmFolder, ("PAR kirjautuminen.xltm")))
                    {
                        string file = f.Substring(xltmFolder.Length + 1);
                        if (File.Exists(file) == false)
                            File.Copy(Path.Combine(xltmFolder, file), Path.Combine(xltmAppdataKansio, file), true);
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
