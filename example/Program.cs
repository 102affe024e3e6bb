using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using JalnoRa;

namespace Example
{
    /// <summary>
    /// Plays Excel VBA's part: takes the Salaus_dll that JalnoRa.dll's native export JalnoRa hands
    /// over, encrypts the file named first on the command line with the password named second into
    /// FILE.salattu, and decrypts that with the original size into FILE.purettu.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string tiedosto = args[0], salasana = args[1];
            MethodInfo vienti = typeof(Salaus_dll).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Single(m => m.GetCustomAttribute<DllExportAttribute>()?.ExportName == "JalnoRa");
            Salaus_dll salaus = (Salaus_dll)vienti.Invoke(null, null);

            Console.WriteLine(salaus.Salaa_dll(tiedosto, salasana, true, tiedosto + ".salattu", 0));
            Console.WriteLine("Paluu: " + salaus.Paluu());
            Console.WriteLine(salaus.Salaa_dll(tiedosto + ".salattu", salasana, false, tiedosto + ".purettu", new FileInfo(tiedosto).Length));
            Console.WriteLine("Paluu: " + salaus.Paluu());
        }
    }
}
