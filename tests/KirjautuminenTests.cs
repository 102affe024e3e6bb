/*
 * Integration tests that run the built launcher as a separate Mono process inside a throwaway user
 * home and check what it leaves behind. The constructor builds that home with a Desktop folder and
 * an app folder holding the exe and Stubs.dll. Aja runs the exe there and returns its console
 * output. The first test adds the template and icon and checks the install folder, the shortcut
 * lines and the Excel lines; the second leaves the template out and checks for the error message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class KirjautuminenTests
    {
        const string Exe = "PAR kirjautuminen.exe";
        static readonly string Kaannos = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random home folder.
        /// </summary>
        readonly string koti = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        readonly string sovellus;

        public KirjautuminenTests()
        {
            Directory.CreateDirectory(Path.Combine(koti, "Desktop"));
            sovellus = Directory.CreateDirectory(Path.Combine(koti, "sovellus")).FullName;
            File.Copy(Path.Combine(Kaannos, Exe), Path.Combine(sovellus, Exe));
            File.Copy(Path.Combine(Kaannos, "Stubs.dll"), Path.Combine(sovellus, "Stubs.dll"));
        }

        // Runs the exe under Mono from its own folder, as a double-click does, for a user whose
        // home is koti; returns what it printed.
        string Aja()
        {
            var ohjelma = new ProcessStartInfo("mono", "\"" + Exe + "\"")
            {
                WorkingDirectory = sovellus,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // The expected install folder lies under koti/.config, so HOME points at koti and
            // XDG_CONFIG_HOME is removed so it cannot redirect it; MONO_IOMAP lets the exe's
            // backslash paths resolve on Unix.
            ohjelma.EnvironmentVariables["HOME"] = koti;
            ohjelma.EnvironmentVariables["MONO_IOMAP"] = "all";
            ohjelma.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            using (Process p = Process.Start(ohjelma))
            {
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child.
                string tuloste = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // Exit code 0 is required even in the missing-template test, so the launcher must
                // catch the error and print it.
                Assert.Equal(0, p.ExitCode);
                return tuloste;
            }
        }

        [Fact]
        public void InstallsMakesShortcutAndOpensTemplateInExcel()
        {
            File.Copy(Path.Combine(Kaannos, "PAR kirjautuminen.xltm"), Path.Combine(sovellus, "PAR kirjautuminen.xltm"));
            Directory.CreateDirectory(Path.Combine(sovellus, "Ikoni"));
            File.Copy(Path.Combine(Kaannos, "Ikoni", "PAR.ico"), Path.Combine(sovellus, "Ikoni", "PAR.ico"));

            string tuloste = Aja();

            // Single requires exactly one install subfolder without fixing its name.
            string asennus = Directory.GetDirectories(Path.Combine(koti, ".config", "PAR")).Single();
            Assert.True(File.Exists(Path.Combine(asennus, "versio.txt")));
            Assert.True(File.Exists(Path.Combine(asennus, "PAR kirjautuminen.xltm")));
            Assert.True(File.Exists(Path.Combine(asennus, "PAR.ico")));
            string[] pikakuvake = File.ReadAllLines(Directory.GetFiles(Path.Combine(koti, "Desktop"), "PAR (*).lnk").Single());
            // The expected lines join paths with backslashes, as the exe writes them.
            Assert.Equal(new[] { "PAR-järjestelmä", asennus + @"\PAR.ico", sovellus + @"\" + Exe }, pikakuvake);
            Assert.Contains("Excel: shows " + asennus + @"\PAR kirjautuminen.xltm", tuloste);
            Assert.Contains("Excel: runs macro auto_open in " + asennus + @"\PAR kirjautuminen.xltm", tuloste);
        }

        [Fact]
        public void ReportsAnErrorWhenTheTemplateIsMissing()
        {
            Assert.Contains("Ohjelmaa käynnistäessä tapahtui virhe", Aja());
        }
    }
}
