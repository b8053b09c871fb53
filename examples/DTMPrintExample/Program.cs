/*
 * Finds a method of IManagedMimelixDTMPrintToolsInterface whose name and parameter count match the
 * command line, converts the remaining arguments to its parameter types, invokes it on a new
 * MimelixDTMPrintTools and prints the first argument.
 */
using System;
using System.Globalization;
using System.Linq;
using DTMPrint;

namespace DTMPrintExample
{
    // Example: DTMPrintExample.exe <method> <path> <argument>...
    // Calls that method of IManagedMimelixDTMPrintToolsInterface with the arguments as given (the word null
    // passes null) and prints the path written.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Matching on parameter count as well as name picks an overload by arity; with no
            // arguments at all, method stays null and the usage text is shown.
            var method = args.Length < 1 ? null : typeof(IManagedMimelixDTMPrintToolsInterface).GetMethods()
                .FirstOrDefault(m => m.Name == args[0] && m.GetParameters().Length == args.Length - 1);
            if (method == null)
            {
                Console.Error.WriteLine("usage: DTMPrintExample.exe <method> <path> <argument>...; methods: " +
                    string.Join(", ", typeof(IManagedMimelixDTMPrintToolsInterface).GetMethods().Select(m => m.Name + "(" +
                        string.Join(", ", m.GetParameters().Select(p => p.Name)) + ")")));
                return 2;
            }
            // Invariant culture makes an argument such as "1.5" parse the same on every locale.
            var values = method.GetParameters().Select((p, i) => args[i + 1] == "null" ? null :
                Convert.ChangeType(args[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(new MimelixDTMPrintTools(), values);
            // The first argument after the method name is printed whatever the method returned.
            Console.WriteLine(args[1]);
            return 0;
        }
    }
}
