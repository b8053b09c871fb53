using System;

namespace QuavaNoExample
{
    // Example: QuavaNoExample.exe <firmware json file> <board>
    // Prints what QuavaNo.LoadBinary returns: "<temp file>;<svn_revision>;<version>[;<id>;<value>]*", or "" on no match.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: QuavaNoExample.exe <firmware json file> <board>");
                return 2;
            }
            Console.WriteLine("\"" + new QuavaNo.QuavaNo().LoadBinary(args[0], args[1]) + "\"");
            return 0;
        }
    }
}
