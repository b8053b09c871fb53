using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DtmHost;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace Positioner.Tests
{
    // A device UI of SolviZa opened the way its start command opens it (DtmHost.Host.Open: the control of the
    // ProgId, Init on the stand-in DTM, shown in a window), driven as a user and the DTM would: it runs the posted
    // UpdateUI work, finds controls, clicks tree nodes and buttons, and reads the DTM's SetItem log. Dispose closes
    // the window, which releases the UI. Run under Xvfb (and MONO_IOMAP=all, as .ci/run does).
    internal sealed class HostedUi : IDisposable
    {
        private readonly SynchronizationContext _previousContext;
        private readonly WindowsFormsSynchronizationContext _context;

        private HostedUi(Host host, SynchronizationContext previousContext, WindowsFormsSynchronizationContext context)
        {
            Host = host;
            _previousContext = previousContext;
            _context = context;
        }

        public static HostedUi Open(string kind)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            WindowsFormsSynchronizationContext context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            HostedUi ui = new HostedUi(Host.Open(kind), previous, context);
            ui.Pump();
            return ui;
        }

        // The UI opened as above, with the DTM then gone online.
        public static HostedUi OpenOnline(string kind)
        {
            HostedUi ui = Open(kind);
            ui.Dtm.Connect();
            ui.Pump();
            return ui;
        }

        public Host Host { get; private set; }

        public Form Form => Host.Form;

        public StandInDtm Dtm => Host.Dtm;

        public IList<KeyValuePair<string, string>> SetItems => Dtm.SetItemLog;

        // The SetItem calls the DTM received after the first count of them.
        public KeyValuePair<string, string>[] SentSince(int count) => SetItems.Skip(count).ToArray();

        // One SetItem call (key, value), as SetItems holds it.
        public static KeyValuePair<string, string> Item(string key, string value) => new KeyValuePair<string, string>(key, value);

        // The UI's root view model (each UI control has a public ViewModel); null once the UI is released.
        public DtmUiViewModel ViewModel => (DtmUiViewModel)Host.Control.GetType().GetProperty("ViewModel").GetValue(Host.Control, null);

        public string CurrentViewId => ViewModel.ApplicationArea.CurrentViewId;

        public NavigationAreaControl Tree => Find<NavigationAreaControl>();

        public string[] NodeLabels => Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        // The view shown in the application area: the one whose view model has the current view id.
        public Control CurrentView => Find<ApplicationAreaControl>().Controls.Cast<Control>()
            .First(c => c.Visible && ViewModelOf(c) is ApplicationViewBaseViewModel view && view.ApplicationViewId == CurrentViewId);

        // Runs what is posted to the message loop (the UIs post each UpdateUI) until a marker posted after it has
        // run; a few rounds, so that work posted by that work runs as well.
        public void Pump()
        {
            for (int round = 0; round < 3; round++)
            {
                bool done = false;
                _context.Post(_ => done = true, null);
                DateTime end = DateTime.UtcNow.AddSeconds(10);
                while (!done)
                {
                    if (DateTime.UtcNow > end)
                        throw new InvalidOperationException("Posted work did not run: this process posts WinForms work to another thread.");
                    Application.DoEvents();
                }
            }
        }

        public IEnumerable<T> FindAll<T>(Control root = null) where T : Control
        {
            foreach (Control child in (root ?? Form).Controls)
            {
                if (child is T found) yield return found;
                foreach (T inner in FindAll<T>(child)) yield return inner;
            }
        }

        public T Find<T>(Func<T, bool> match = null, Control root = null) where T : Control
        {
            return FindAll<T>(root).FirstOrDefault(c => match == null || match(c));
        }

        // The control of the shown view that shows the control view model with this tag.
        public Control Shown(string tag)
        {
            return FindAll<Control>(CurrentView).First(c => ViewModelOf(c) is ControlViewModel control && control.Tag == tag);
        }

        // The text of the text box of a shown control (text, packed ASCII, IP address).
        public string TextOf(string tag) => Find<TextBox>(null, Shown(tag)).Text;

        public Button ActionButton(string text) => Find<Button>(b => b.Text == text, Find<ActionArea>());

        public string StatusText(string labelName) => Find<Label>(l => l.Name == labelName, Find<StatusArea>()).Text;

        // Selects the tree node with this label (with or without its " [icon]"), as a click does.
        public void ClickNode(string label)
        {
            Tree.SelectedNode = Tree.Nodes.Cast<TreeNode>().First(n => n.Text == label || n.Text.StartsWith(label + " [", StringComparison.Ordinal));
            Pump();
        }

        // Clicks a button, or the button inside a control (such as a view's button control).
        public void Click(Control control)
        {
            (control as Button ?? Find<Button>(null, control)).PerformClick();
            Pump();
        }

        // Types text into the text box of a shown control and leaves the box (a text control takes typed text then).
        public void Type(string tag, string text)
        {
            TextBox box = Find<TextBox>(null, Shown(tag));
            box.Text = text;
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
            Pump();
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
            {
                Form.Close();
                Pump();
            }
            SynchronizationContext.SetSynchronizationContext(_previousContext);
        }

        // The view model a framework control or view shows (its most derived ViewModelElement), or null.
        private static object ViewModelOf(Control control)
        {
            for (Type type = control.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty("ViewModelElement", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property.GetValue(control, null);
            }
            return null;
        }
    }
}
