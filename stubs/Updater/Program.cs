// Stand-in for the updater, which is another program: it shows the update server it was given
// by the version check and ends when Enter is pressed. It downloads and installs nothing.
using System;

namespace Updater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Update server: " + (args.Length > 0 ? args[0] : "(none given)"));
            Console.WriteLine("This stand-in installs nothing. Press Enter to end.");
            Console.ReadLine();
            return 0;
        }
    }
}
