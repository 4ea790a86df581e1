// Stand-in for AutoUpgrade.exe, the updater that ElraRex's CheckVersion starts beside itself when the
// update server offers a newer version. The real updater is another program and is not rebuilt here:
// this one only says that it was started, with its arguments.
using System;

namespace AutoUpgrade
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("AutoUpgrade stand-in started " + string.Join(" ", args));
        }
    }
}
