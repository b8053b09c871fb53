// Stand-in for the DTM driver's frame (the host program, which is not here) that opens a device
// UI of SolviZa: it creates the user control named by its ProgId, starts it with
// IDtmActiveXControl.Init on the stand-in DTM and shows it in a window.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Jigfdt.Fdt100;

namespace DtmHost
{
    /// <summary>
    /// One opened device UI: the window, the stand-in DTM and the user control. Open is what the
    /// start command runs. The window's "DTM" menu connects and disconnects the DTM and shows the
    /// log of its SetItem calls; closing the window releases the control (PrepareToRelease).
    /// </summary>
    public sealed class Host
    {
        /// <summary>The UI kinds of the start command and the ProgIds of their controls.</summary>
        public static readonly IDictionary<string, string> ProgIds = new Dictionary<string, string>
        {
            { "Parameterize", "SolviZa.ParameterizeDtmUi" },
            { "Diagnosis", "SolviZa.DiagnosisUI.DiagnosisUi" },
            { "FunctionalTest", "SolviZa.FunctionalTestUI.TestView" },
        };

        private const string FunctionCall =
            "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\"><FunctionCall name=\"{0}\"/></FDT>";

        private Host(Form form, StandInDtm dtm, UserControl control)
        {
            Form = form;
            Dtm = dtm;
            Control = control;
        }

        public Form Form { get; private set; }

        public StandInDtm Dtm { get; private set; }

        public UserControl Control { get; private set; }

        /// <summary>
        /// Creates the control of the kind's ProgId, puts it in a window, starts it with Init on a
        /// new stand-in DTM (data from the Data folder beside this assembly) and shows the window.
        /// </summary>
        public static Host Open(string kind)
        {
            string progId;
            if (!ProgIds.TryGetValue(kind, out progId))
            {
                throw new ArgumentException("Unknown UI '" + kind + "'; known: " + string.Join(", ", ProgIds.Keys), "kind");
            }

            // CodeBase names the folder the assembly was built to, also when a test runner loads
            // a shadow copy of it.
            string dataDirectory = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Host).Assembly.CodeBase).LocalPath), "Data");
            StandInDtm dtm = new StandInDtm(dataDirectory);
            UserControl control = CreateControl(progId);
            Form form = new Form { Text = "DTM host stand-in - " + kind, ClientSize = new Size(1000, 720) };
            Host host = new Host(form, dtm, control);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem dtmMenu = new ToolStripMenuItem("DTM");
            dtmMenu.DropDownItems.Add("Connect", null, (s, e) => dtm.Connect());
            dtmMenu.DropDownItems.Add("Disconnect", null, (s, e) => dtm.Disconnect());
            dtmMenu.DropDownItems.Add("SetItem log", null, (s, e) => MessageBox.Show(form,
                string.Join(Environment.NewLine, dtm.SetItemLog.Select(p => p.Key + " = " + p.Value)), "SetItem log"));
            menu.Items.Add(dtmMenu);

            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;
            form.FormClosed += (s, e) => ((IDtmActiveXControl)control).PrepareToRelease();
            dtm.CloseRequested += (s, e) => form.BeginInvoke((Action)form.Close);

            string invokeId = Guid.NewGuid().ToString();
            ((IDtmActiveXControl)control).Init(invokeId, string.Format(FunctionCall, kind), dtm);
            form.Show();
            return host;
        }

        /// <summary>Creates the control class whose [ProgId] is the given one (there is no COM here).</summary>
        private static UserControl CreateControl(string progId)
        {
            Type type = typeof(SolviZa.ParameterizeDtmUi).Assembly.GetTypes().First(t =>
            {
                ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                return attribute != null && attribute.Value == progId;
            });
            return (UserControl)Activator.CreateInstance(type);
        }
    }
}
