/*
 * Tests that open the settings MainForm on a fresh copy of its config file, drive its controls and
 * then read the XML back to check what was saved. The constructor keeps any config file already in
 * place, notes the highest folder it must create, copies the config from beside the form's
 * original assembly and makes sure the Images folder is present. Dispose puts all of that back.
 * Find and Child locate controls by name, Pick, Type and Press operate them, and Saved reads the
 * stored keys. Tests that change the file do so before calling Open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using NDXDTMConfigurator.Properties;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using VallaZa;
using Xunit;

namespace Positioner.Tests
{
    // The settings program's MainForm, made as Program makes it, on a copy of the shipped config file where
    // the form looks (it builds the path with backslashes: run under MONO_IOMAP=all and Xvfb, as .ci/run does).
    public class VallaZaTests : IDisposable
    {
        /// <summary>
        /// The config folder is CommonApplicationData, then the company named in the form
        /// assembly's AssemblyCompany attribute, then two fixed folder names.
        /// </summary>
        private static readonly string Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            typeof(MainForm).Assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company, "Telnovo NDX Valve Manager DTM", "Config");
        private static readonly string ConfigFile = Path.Combine(Dir, "TelnovoDTMProject.dll.config");
        /// <summary>
        /// These are the names of the four interval controls, in the same order as the expected
        /// values in OpenShowsTheValuesOfTheFile.
        /// </summary>
        private static readonly string[] Intervals = { "monitorInterval", "positionInfoInterval", "deviceStatusInterval", "performanceInterval" };
        private readonly byte[] _before;    // the file that was there before the test, if any
        private readonly string _created;   // the top folder the test made, if any
        private MainForm _form;

        public VallaZaTests()
        {
            if (File.Exists(ConfigFile)) _before = File.ReadAllBytes(ConfigFile);
            // Walks up from Dir until it reaches a folder that exists, so _created ends as the
            // highest missing folder. For example, if only CommonApplicationData exists, _created
            // is the company folder. If Dir already exists the loop never runs and _created stays
            // null.
            for (string d = Dir; !Directory.Exists(d); d = Path.GetDirectoryName(d)) _created = d;
            Directory.CreateDirectory(Dir);
            // CodeBase is the assembly's original location rather than the shadow copy, so the
            // shipped config and Images are read from the build output.
            string exeDir = Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath);
            // Overwrite is on so that a file left by an earlier run does not stop the copy.
            File.Copy(Path.Combine(exeDir, "TelnovoDTMProject.dll.config"), ConfigFile, true);
            // xunit runs shadow copies: the form reads its Images beside the copy of its exe.
            string images = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "Images");
            // Images are copied only when the folder is missing; an existing folder is left as it
            // is.
            if (!Directory.Exists(images))
            {
                Directory.CreateDirectory(images);
                foreach (string file in Directory.GetFiles(Path.Combine(exeDir, "Images")))
                    File.Copy(file, Path.Combine(images, Path.GetFileName(file)));
            }
        }

        public void Dispose()
        {
            if (_form != null) _form.Dispose();
            // Restores the previous bytes if there were any. Otherwise it deletes the whole folder
            // tree the constructor made, or only the copied file when the folders were already
            // there.
            if (_before != null) File.WriteAllBytes(ConfigFile, _before);
            else if (_created != null) Directory.Delete(_created, true);
            else File.Delete(ConfigFile);
        }

        private void Open()
        {
            _form = new MainForm();
            _form.Show();
            // Pumps the messages queued by Show so the form is loaded and laid out before any
            // assertion runs.
            Application.DoEvents();
        }

        private T Find<T>(string name) where T : Control
        {
            // Controls.Find searches nested controls. Single throws unless exactly one control
            // carries the name, so a renamed or duplicated control fails the test.
            return (T)_form.Controls.Find(name, true).Single();
        }

        private Control Child(string name, string child)
        {
            // The name points to a wrapper control, and its inner control is looked up by key.
            return Find<Control>(name).Controls[child];
        }

        private static void Press(Control button)
        {
            // Moving focus to the button leaves the box typed in last, so that box's text reaches
            // the view model before the click.
            button.Select();
            ((Button)button).PerformClick();
            Application.DoEvents();
        }

        private void Pick(string name, int index)
        {
            var comboBox = (ComboBox)Child(name, "_comboBox");
            // The combo box is focused before the index is set, in the same way a user would
            // choose an entry.
            comboBox.Select();
            comboBox.SelectedIndex = index;
        }

        // Typed text reaches the view model when the box is left (the next Select does that).
        private void Type(string name, string text)
        {
            var textBox = Child(name, "_textBox");
            textBox.Select();
            textBox.Text = text;
        }

        private static string[] Saved(params string[] keys)
        {
            // Maps every "add" element's key to its value. ToDictionary throws on a duplicate key,
            // and the indexer below throws when a key is missing.
            var settings = XDocument.Load(ConfigFile).Descendants("add").ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
            return keys.Select(k => settings[k]).ToArray();
        }

        [Fact]
        public void OpenShowsTheValuesOfTheFile()
        {
            Open();
            // The expected texts are the values in the shipped config.
            Assert.Equal("English", Child("comboBoxLanguage", "_comboBox").Text);
            Assert.Equal("Normal", Child("comboBoxLogging", "_comboBox").Text);
            Assert.Equal("Normal", Child("comboBoxMode", "_comboBox").Text);
            Assert.Equal("Telnovo", Child("comboBoxDtmVendor", "_comboBox").Text);
            Assert.Equal(new[] { "1000", "1000", "5000", "60000" }, Intervals.Select(n => Child(n, "_textBox").Text));
            Assert.Equal(Saved("DataPath")[0], Find<Label>("labelDataFolder").Text);
            Assert.Equal("", Find<Label>("labelInfo").Text);
            // The hover text MainForm gives the Position Info interval stays once its view model is attached.
            Control box = Child("positionInfoInterval", "_textBox");
            // Reads FdtControl's private _toolTip field through reflection on the text box's
            // parent, which is the wrapper control.
            var toolTip = (ToolTip)typeof(FdtControl).GetField("_toolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box.Parent);
            Assert.Equal("Has no effect when Observe UI is open.", toolTip.GetToolTip(box));
        }

        [Fact]
        public void OpenWithoutTheFileSaysSo()
        {
            // The file is removed before Open, so the form finds nothing to read.
            File.Delete(ConfigFile);
            Open();
            Assert.Equal("Error: Could not find configuration file!", Find<Label>("labelInfo").Text);
        }

        [Fact]
        public void OkWritesTheChangedValuesAndCloses()
        {
            Open();
            // Expands first so that the vendor combo box inside the advanced panel is visible.
            Press(Find<Button>("buttonExpand"));
            Pick("comboBoxLanguage", 2);
            Pick("comboBoxLogging", 1);
            Pick("comboBoxMode", 2);
            Pick("comboBoxDtmVendor", 2);
            Type("monitorInterval", "1500");
            Type("positionInfoInterval", "2500");
            Type("deviceStatusInterval", "3500");
            Type("performanceInterval", "");                    // emptied: the file keeps 60000
            Find<Label>("labelDataFolder").Text = @"D:\Data\";   // as the folder dialog leaves it
            Press(Child("buttonOk", "_button"));
            // A disposed form shows that Ok closed it.
            Assert.True(_form.IsDisposed);
            // The expected list runs key by key: the picked indexes become the stored numbers
            // shown, and the typed intervals are stored as typed.
            Assert.Equal(new[] { "1031", "4", "2", "1500", "2500", "3500", "60000", "3", @"D:\Data\" },
                Saved("Language", "LogLevel", "ExecutionMode", "MonitorInterval", "PositionInfoInterval", "DeviceStatusInterval",
                    "PerformanceInterval", "DtmVendor", "DataPath"));
        }

        [Fact]
        public void CancelClosesWithoutWriting()
        {
            // Comparing raw bytes means any rewrite fails the test, even one that writes the same
            // values.
            byte[] before = File.ReadAllBytes(ConfigFile);
            Open();
            Pick("comboBoxLanguage", 2);
            Press(Child("buttonCancel", "_button"));
            Assert.True(_form.IsDisposed);
            Assert.Equal(before, File.ReadAllBytes(ConfigFile));
        }

        [Fact]
        public void ChangeShowsTheChosenFolderWithATrailingBackslash()
        {
            string folder = Path.GetDirectoryName(Dir);
            // Points DataPath at Dir's parent, a folder that surely exists, so the dialog opens
            // there. Replace changes every occurrence of the old path text in the file.
            File.WriteAllText(ConfigFile, File.ReadAllText(ConfigFile).Replace(Saved("DataPath")[0], folder));
            Open();
            // The dialog is modal: a timer answers it with OK, leaving the folder it opened at.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The dialog is taken to be any visible open form other than the main form.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != _form && f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    // Setting DialogResult on a modal form closes it and returns OK from its
                    // ShowDialog.
                    dialog.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            // Press blocks inside the dialog's message loop, and the timer ticks there.
            Press(Child("buttonLogFolder", "_button"));
            timer.Dispose();
            Assert.False(_form.IsDisposed);   // Mono closes every form on an error in the dialog's message loop
            Assert.Equal(folder + "\\", Find<Label>("labelDataFolder").Text);
        }

        [Fact]
        public void ExpandShowsAndHidesTheAdvancedSettings()
        {
            Open();
            var expand = Find<Button>("buttonExpand");
            var panel = Find<Panel>("panelAdvanced");
            // The vendor combo box sits inside the advanced panel that the expand button toggles.
            Assert.Same(panel, Find<Control>("comboBoxDtmVendor").Parent);
            // Each read of a resource is a new Bitmap; the blank placeholders differ in colour (Expand clear, Collapse white).
            Func<Image, Color> shown = image => ((Bitmap)image).GetPixel(0, 0);
            Assert.NotEqual(shown(Resources.Expand), shown(Resources.Collapse));
            Assert.False(panel.Visible);
            Assert.Equal(shown(Resources.Expand), shown(expand.Image));
            // Each press toggles the panel and swaps the button's image.
            Press(expand);
            Assert.True(panel.Visible);
            Assert.Equal(shown(Resources.Collapse), shown(expand.Image));
            Press(expand);
            Assert.False(panel.Visible);
            Assert.Equal(shown(Resources.Expand), shown(expand.Image));
        }
    }
}
