using System;
using System.Windows.Forms;

namespace VallaZa {
    static class Program {
        /// <summary>
        /// The settings program: opens MainForm on the DTM driver's config file.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
