using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using DtmHost;
using Xunit;
using static Positioner.Tests.HostedUi;

namespace Positioner.Tests
{
    // The Diagnosis UI as the stand-in DTM host opens it: the items of its tab, the event log,
    // the offline test wizard and the offline test results.
    public class DiagnosisTests
    {
        // The grid of a shown control, or of the shown view when the tag is null (the event panel).
        private static DataGridView Grid(HostedUi ui, string tag) => ui.Find<DataGridView>(null, tag == null ? ui.CurrentView : ui.Shown(tag));

        private static string[] Column(DataGridView grid, string column) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].FormattedValue)).ToArray();

        private static string[] Row(DataGridView grid, int row) =>
            grid.Rows[row].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.FormattedValue)).ToArray();

        private static void Choose(HostedUi ui, string tag, string caption)
        {
            ComboBox box = ui.Find<ComboBox>(null, ui.Shown(tag));
            box.SelectedIndex = box.Items.IndexOf(caption);
            ui.Pump();
        }

        // What the user's edit of a grid cell leaves: the new value, then the grid's CellValueChanged.
        private static void Edit(HostedUi ui, DataGridView grid, int column, int row, string value)
        {
            grid[column, row].Value = value;
            ui.Pump();
        }

        private static string DataSetValue(HostedUi ui, string tag)
        {
            XmlDocument dataSet = new XmlDocument();
            dataSet.LoadXml((string)ui.Dtm.GetItem("CompleteDataSet"));
            return ((XmlElement)dataSet.SelectSingleNode("/ViewData/ControlData[@tag='" + tag + "']")).GetAttribute("value");
        }

        [Fact]
        public void ChangedValueIsSentAsSetValue()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Offline test");
                int before = ui.SetItems.Count;

                ui.Type("offlineTestTemplateFolder", "/srv/templates/");
                Assert.Equal(new[] { Item("SetValue::offlineTestTemplateFolder", "/srv/templates/") }, ui.SentSince(before));
                Assert.Equal("/srv/templates/", ui.TextOf("offlineTestTemplateFolder"));
            }
        }

        // An in-view action button sends its action id.
        [Fact]
        public void ActionButtonSendsItsAction()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Performance");
                int before = ui.SetItems.Count;

                ui.Click(ui.Shown("resetDiagnostics"));
                Assert.Equal(new[] { Item("Action", "21") }, ui.SentSince(before));
            }
        }

        // Refresh sends RefreshDiagnosisView for a view marked refresh="true" (8), and the refresh actions of the
        // views that have them: events (2) and event history (502) ReadEvents, valve signature (72) ReadPremiumOnlineSignature.
        [Theory]
        [InlineData("Performance", "8", "RefreshDiagnosisView", "8")]
        [InlineData("Events", "2", "Action", "8")]
        [InlineData("Event history", "502", "Action", "8")]
        [InlineData("Valve signature", "72", "Action", "15")]
        public void RefreshSendsTheRefreshItemOrTheViewsAction(string node, string viewId, string key, string value)
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode(node);
                Assert.Equal(viewId, ui.CurrentViewId);
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Refresh"));
                Assert.Equal(new[] { Item(key, value) }, ui.SentSince(before));
            }
        }

        // Refresh is enabled only while connected and only on a view that has something to refresh.
        [Fact]
        public void RefreshIsEnabledOnlyOnlineOnRefreshableViews()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Event history");
                Assert.Equal("502", ui.CurrentViewId);
                Assert.False(ui.ActionButton("Refresh").Enabled);

                ui.Dtm.Connect();
                ui.Pump();
                ui.ClickNode("Trend");
                Assert.False(ui.ActionButton("Refresh").Enabled);
                ui.ClickNode("Event history");
                Assert.True(ui.ActionButton("Refresh").Enabled);
            }
        }

        // Apply sends the view id under the tab's Apply key; a view marked disableApply="true" (events) turns it off.
        [Fact]
        public void ApplySendsTheViewIdExceptWhereDisabled()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Apply"));
                Assert.Equal(new[] { Item("ApplyChangesInDiagnosisTab", "31") }, ui.SentSince(before));

                ui.ClickNode("Event history");
                Assert.False(ui.ActionButton("Apply").Enabled);
                ui.ClickNode("Trend");
                Assert.True(ui.ActionButton("Apply").Enabled);
            }
        }

        // Close asks the DTM to close the UI (CloseRequest); the host then closes the window, which releases it.
        [Fact]
        public void CloseRequestsTheDtmToCloseTheUi()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.Click(ui.ActionButton("Close"));
                Assert.True(ui.Form.IsDisposed);
                Assert.Empty(ui.Dtm.RegisteredControls);
            }
        }

        // One row per event of the `events` value ("<total time>#<key>;<class>;<time>#..."): class icon with its
        // NAMUR class as tooltip, estimated date (update time minus the time since the event; "--" for time 0), text
        // and operation time in hours. The event history view (502, id above 500) hides the class column.
        [Fact]
        public void EventLogFillsTheGridFromTheEventsValue()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Event history");
                DataGridView grid = Grid(ui, null);
                Assert.Equal(8, grid.Rows.Count);
                Assert.False(grid.Columns["ClassColumn"].Visible);
                Assert.Equal(new[] { "Calibration done", "Supply pressure low", "Travel deviation", "Position sensor failure",
                                     "Configuration changed", "Temperature high", "Valve sticking", "Power up" }, Column(grid, "EventColumn"));
                Assert.Equal(DateTime.FromOADate(45658.5).AddSeconds(-1000).ToString(), Column(grid, "OffsetColumn")[0]);
                Assert.Equal("--", Column(grid, "OffsetColumn")[7]);
                Assert.Equal((49000 / 3600.0).ToString("F4"), Column(grid, "TimeColumn")[0]);

                ui.Dtm.Connect();
                ui.Pump();
                ui.ClickNode("Events");
                grid = Grid(ui, null);
                Assert.Equal("2", ui.CurrentViewId);
                Assert.True(grid.Columns["ClassColumn"].Visible);
                Assert.IsAssignableFrom<Image>(grid.Rows[0].Cells["ClassColumn"].FormattedValue);
                Assert.Equal("Out of specification", grid.Rows[0].Cells["ClassColumn"].ToolTipText);
                Assert.Equal("Failure", grid.Rows[3].Cells["ClassColumn"].ToolTipText);
            }
        }

        // More sends ReadMoreEvents; the longer value the DTM then sends adds the older events below the shown
        // ones, and More goes off when fewer than eight were added.
        [Fact]
        public void MoreReadsOlderEventsAndAddsThem()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Events");
                Control more = ui.Shown("eventsMore");
                Assert.True(more.Enabled);
                int before = ui.SetItems.Count;

                ui.Click(more);
                Assert.Equal(new[] { Item("Action", "9") }, ui.SentSince(before));

                ui.Dtm.SetValue("events", DataSetValue(ui, "events") + "#7;4;0#3;1;0#9;15;0");
                ui.Pump();
                DataGridView grid = Grid(ui, null);
                Assert.Equal(11, grid.Rows.Count);
                Assert.Equal("Calibration done", Column(grid, "EventColumn")[0]);
                Assert.Equal(new[] { "Supply pressure low", "Travel deviation", "Temperature high" }, Column(grid, "EventColumn").Skip(8));
                Assert.False(more.Enabled);
            }
        }

        // With private dialogs enabled the grid's context menu copies the rows (tab-separated, the class as its
        // NAMUR text) to the clipboard, and Ctrl+C the selected cells; without them the grid has no context menu.
        [Fact]
        public void CopyToClipboardOnlyWithPrivateDialogs()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Events");
                DataGridView grid = Grid(ui, null);

                // A click on the menu item (Mono's PerformClick does not tell the menu).
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.ContextMenuStrip,
                    new object[] { new ToolStripItemClickedEventArgs(grid.ContextMenuStrip.Items[0]) });
                ui.Pump();
                string[] lines = Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(8, lines.Length);
                Assert.StartsWith("Out of specification\t", lines[0]);
                Assert.EndsWith("\tCalibration done\t49000\t1", lines[0]);

                // Ctrl+C with no cell selected leaves the clipboard as it is.
                grid.ClearSelection();
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
                Assert.Equal(8, Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length);
            }

            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.Dtm.UpdateUi(StandInDtm.ReasonDtmInfo, ui.Dtm.GetDTMInfo().Replace("isPrivateDialogEnabled=\"true\"", "isPrivateDialogEnabled=\"false\""));
                ui.Pump();
                ui.ClickNode("Event history");
                Assert.Null(Grid(ui, null).ContextMenuStrip);
            }
        }

        // The test wizard (views 41, 42, 43). The template fills the parameter grid, which sends its values; Next
        // runs the test (OfflineTest), whose progress and end the DTM reports; Finish reads the results (ReadOfflineTest)
        // and shows them (view 5).
        [Fact]
        public void OfflineTestWizardRunsTheTestAndReadsTheResults()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Offline test");
                Assert.Equal("41", ui.CurrentViewId);
                int before = ui.SetItems.Count;

                Choose(ui, "offlineTestTemplate", "Default values");
                DataGridView grid = Grid(ui, "offlineTestParameters");
                Assert.Equal(new[] { "10", "30", "1", "50" }, Column(grid, "Step"));
                Assert.True(ui.Shown("offlineTestParameters").Width > grid.Columns.Cast<DataGridViewColumn>().Sum(c => c.Width));
                Assert.Contains(Item("SetValue::offlineTestParameters", "10;30;1;50"), ui.SentSince(before));
                Assert.Equal("10;30;1;50", DataSetValue(ui, "offlineTestParameters"));

                ui.Click(ui.ActionButton("Next"));
                Assert.Equal("42", ui.CurrentViewId);
                ui.Dtm.CompleteActions = false;
                before = ui.SetItems.Count;
                ui.Click(ui.ActionButton("Next"));
                Assert.Equal(Item("Action", "20"), ui.SentSince(before).Single(i => i.Key == "Action"));
                Assert.False(ui.ActionButton("Next").Enabled);

                ui.Dtm.UpdateUi(StandInDtm.ReasonNotification, "<NotificationInfo dtmActionId=\"20\" dtmActionEvent=\"4\" details=\"40\"/>");
                ui.Pump();
                Assert.Equal("42", ui.CurrentViewId);
                Assert.Contains("40 %", ui.FindAll<Label>(ui.Shown("taskProgressWiz")).Select(l => l.Text));
                ui.Dtm.UpdateUi(StandInDtm.ReasonNotification, "<NotificationInfo dtmActionId=\"20\" dtmActionEvent=\"2\" details=\"\"/>");
                ui.Pump();
                Assert.Equal("43", ui.CurrentViewId);
                Assert.False(ui.ActionButton("Next").Enabled);

                before = ui.SetItems.Count;
                ui.Click(ui.ActionButton("Finish"));
                Assert.Equal(Item("Action", "16"), ui.SentSince(before).Single(i => i.Key == "Action"));
                Assert.Equal("5", ui.CurrentViewId);
                Assert.True(ui.ActionButton("Close").Visible);
            }
        }

        // Choosing a template reaches the grid (selectedTemplate): "Read template" reads
        // <folder><Key>TestTemplate.txt of the test type, and a new test type reads its own; browsing is offered.
        [Fact]
        public void TemplateAndTestTypeChooseTheGridValues()
        {
            string folder = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "MultipointTestTemplate.txt", "5;20;1;30;60");
            File.WriteAllText(folder + "DeadbandTestTemplate.txt", "40;0.25");
            try
            {
                using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
                {
                    ui.ClickNode("Offline test");
                    ui.Type("offlineTestTemplateFolder", folder);
                    int before = ui.SetItems.Count;

                    Choose(ui, "offlineTestTemplate", "Read template");
                    DataGridView grid = Grid(ui, "offlineTestParameters");
                    Assert.Equal(new[] { "Setpoint", "30", "60", "" }, Row(grid, 3));
                    Assert.Equal("5", grid[1, 0].FormattedValue);
                    Assert.Contains(Item("SetValue::offlineTestParameters", "5;20;1;30;60"), ui.SentSince(before));
                    Assert.True(ui.Find<Button>(null, ui.Shown("browseTemplate")).Enabled);

                    Choose(ui, "offlineTestType", "Deadband");
                    grid = Grid(ui, "offlineTestParameters");
                    Assert.Equal(new[] { "Position", "Step" }, Column(grid, "Parameter"));
                    Assert.Equal(new[] { "40", "0.25" }, Column(grid, "Value"));
                    Assert.Contains(Item("SetValue::offlineTestType", "5"), ui.SentSince(before));
                    Assert.Equal("40;0.25", DataSetValue(ui, "offlineTestParameters"));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Each grid edit is validated; a value that is not a number, or a multipoint test longer than 600 s
        // (start time + steps x step time; a step is added with the header's add part), marks the cell and turns Next
        // off without sending the values.
        [Fact]
        public void ParameterGridRejectsInvalidValuesAndTooLongTests()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Offline test");
                Choose(ui, "offlineTestTemplate", "Default values");
                DataGridView grid = Grid(ui, "offlineTestParameters");
                Assert.True(ui.ActionButton("Next").Enabled);
                Assert.False(ui.Find<Button>(null, ui.Shown("browseTemplate")).Enabled);
                int before = ui.SetItems.Count;

                Edit(ui, grid, 1, 3, "fifty");
                Assert.NotEqual("", grid[1, 3].ErrorText);
                Assert.False(ui.ActionButton("Next").Enabled);
                Assert.Empty(ui.SentSince(before));

                Edit(ui, grid, 1, 3, "60");
                Edit(ui, grid, 1, 1, "300");
                Assert.True(ui.ActionButton("Next").Enabled);
                Assert.Equal(Item("SetValue::offlineTestParameters", "10;300;1;60"), ui.SetItems.Last());

                typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                    new object[] { new DataGridViewCellMouseEventArgs(grid.Columns["addColumn"].Index, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                ui.Pump();
                Assert.Equal(new[] { "Setpoint", "60", "60", "" }, Row(grid, 3));
                Assert.Equal(new[] { "Parameter", "Step 1", "Step2", "" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.NotEqual("", grid[1, 1].ErrorText);
                Assert.False(ui.ActionButton("Next").Enabled);
                Assert.Equal(Item("SetValue::offlineTestParameters", "10;300;1;60"), ui.SetItems.Last());

                Edit(ui, grid, 1, 1, "200");
                Assert.True(ui.ActionButton("Next").Enabled);
                Assert.Equal(Item("SetValue::offlineTestParameters", "10;200;1;60;60"), ui.SetItems.Last());
            }
        }

        // The results view (5) shows the executed parameters and the key figures of each step, read only, and the
        // offline test graph from its x/y attributes (series name by text key); Run again (testReExecute) opens the test
        // wizard again.
        [Fact]
        public void TestResultsShowExecutedParametersKeyFiguresAndGraph()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Test results");
                Assert.Equal("5", ui.CurrentViewId);
                DataGridView grid = Grid(ui, "offlineExecutedTestParameters");
                Assert.Equal(new[] { "Parameter", "Step 1", "Step 2", "Step 3" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal(new[] { "Start time", "Step time", "Cycles", "Setpoint", "Max deviation (%)", "Hysteresis (%)" }, Column(grid, "Parameter"));
                Assert.Equal(new[] { "Start time", "10.00", "", "" }, Row(grid, 0));
                Assert.Equal(new[] { "Setpoint", "25.00", "50.00", "75.00" }, Row(grid, 3));
                Assert.Equal(new[] { "Max deviation (%)", "0.80", "0.60", "0.70" }, Row(grid, 4));
                Assert.Equal(new[] { "Hysteresis (%)", "0.30", "0.20", "0.40" }, Row(grid, 5));
                Assert.All(grid.Columns.Cast<DataGridViewColumn>(), c => Assert.True(c.ReadOnly));

                Series position = ui.Find<Chart>(null, ui.Shown("offlineTestGraph")).Series.Single();
                Assert.Equal("Position", position.LegendText);
                Assert.Equal(new[] { 0, 25, 50, 75, 100.0 }, position.Points.Select(p => p.XValue));
                Assert.Equal(new[] { 0, 24.5, 50.2, 74.8, 99.6 }, position.Points.Select(p => Math.Round(p.YValues[0], 3)));

                ui.Click(ui.Shown("testReExecute"));
                Assert.Equal("41", ui.CurrentViewId);
            }
        }
    }
}
