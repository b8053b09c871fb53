// Stand-in for the DTM driver (the host program, which is not here): its start command opens one
// device UI of SolviZa on the stand-in DTM.

using System;
using System.Windows.Forms;

namespace DtmHost
{
    internal static class Program
    {
        /// <summary>DtmHost.exe Parameterize|Diagnosis|FunctionalTest</summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !Host.ProgIds.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: DtmHost.exe " + string.Join("|", Host.ProgIds.Keys));
                return 1;
            }
            Host host = Host.Open(args[0]);
            Application.Run(host.Form);
            return 0;
        }
    }
}
