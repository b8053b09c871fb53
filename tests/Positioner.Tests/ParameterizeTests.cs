using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DtmHost;
using SolviZa.ParameterizeUI.PerformanceControl;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using Xunit;
using static Positioner.Tests.HostedUi;
using ThemeConstants = SolviZa.Theme.Constants;

namespace Positioner.Tests
{
    // The jobs of the Parameterize UI (SolviZa.ParameterizeDtmUi) as the stand-in DTM host opens it (layout
    // Data/LayoutDescriptionParameterize.xml): editing, in-view actions, Refresh, Apply, OK, Cancel
    // and Help, notifications, the commissioning wizard and the special controls.
    public class ParameterizeTests
    {
        private const int WmChar = 0x0102;

        private static readonly string[] StandardButtons = { "?", "Apply", "Cancel", "OK", "Refresh" };

        private static string[] ButtonTexts(HostedUi ui) => ui.FindAll<Button>(ui.Find<ActionArea>()).Select(b => b.Text).OrderBy(t => t).ToArray();

        private static void Notify(HostedUi ui, int actionId, int actionEvent, string details)
        {
            ui.Dtm.UpdateUi(StandInDtm.ReasonNotification, string.Format(CultureInfo.InvariantCulture,
                "<NotificationInfo dtmActionId=\"{0}\" dtmActionEvent=\"{1}\" details=\"{2}\"/>", actionId, actionEvent, details));
            ui.Pump();
        }

        private static void Invoke(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        // Types the keys into the text box of a shown control as the keyboard does (one WM_CHAR each, over a
        // selected text), then leaves the box.
        private static void TypeKeys(HostedUi ui, string tag, string keys)
        {
            TextBox box = ui.Find<TextBox>(null, ui.Shown(tag));
            box.SelectAll();
            MethodInfo wndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char key in keys)
            {
                wndProc.Invoke(box, new object[] { Message.Create(box.Handle, WmChar, (IntPtr)key, IntPtr.Zero) });
            }
            Invoke(box, "OnLeave", EventArgs.Empty);
            ui.Pump();
        }

        private static string StateIcon(HostedUi ui, string tag) => ui.Find<Label>(l => l.Name == "_stateIcon", ui.Shown(tag)).Text;

        private static string[] RowTexts(DataGridView grid) =>
            grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => c.Value as string).Where(v => v != null).ToArray();

        // The fill colour of each step circle the wizard step control draws (steps 200 px apart, 40 px wide).
        private static int[] StepColors(HostedUi ui)
        {
            Panel steps = ui.Find<Panel>(p => p.Name == "stepsPanel", ui.Shown("wizardStepControl"));
            using (Bitmap bitmap = new Bitmap(steps.Width, steps.Height))
            {
                steps.DrawToBitmap(bitmap, new Rectangle(0, 0, steps.Width, steps.Height));
                return Enumerable.Range(0, 3).Select(i => bitmap.GetPixel(i * 200 + 7, 20).ToArgb()).ToArray();
            }
        }

        private static readonly int Succeeded = ThemeConstants.DTMStepSucceededColor.ToArgb();
        private static readonly int Failed = ThemeConstants.DTMStepFailedColor.ToArgb();
        private static readonly int NotDone = ThemeConstants.DTMStepInactiveColor.ToArgb();

        // Each kind of parameter control sends its value as the DTM reads it.
        [Fact]
        public void EditedValuesAreSentConverted()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                TypeKeys(ui, "hartTag", "pv-2~0");
                Assert.Equal("PV-20", ui.TextOf("hartTag"));
                ui.ClickNode("Parameters");
                int before = ui.SetItems.Count;

                ui.Type("setpointLow", "12,345");
                ui.Find<ComboBox>(null, ui.Shown("actuatorType")).SelectedIndex = 1;
                ui.Find<RadioButton>(b => b.Text == "Open", ui.Shown("failPosition")).Checked = true;
                ui.Find<CheckBox>(b => b.Text == "Temperature", ui.Shown("alarmMask")).Checked = true;
                ui.Pump();

                Assert.Contains(Item("SetValue::hartTag", "PV-20"), ui.SetItems);
                Assert.Equal(new[]
                {
                    Item("SetValue::setpointLow", "12.35"),
                    Item("SetValue::actuatorType", "1"),
                    Item("SetValue::failPosition", "0"),
                    Item("SetValue::alarmMask", "7"),
                }, ui.SentSince(before));
                Assert.Equal("12.35", ui.TextOf("setpointLow"));
            }
        }

        // The validator's error is shown (state icon, parameter state) and the value stays in the UI.
        [Fact]
        public void OutOfRangeValueShowsTheValidatorErrorAndIsNotSent()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                ui.ClickNode("Parameters");
                var setpoint = (ParameterControlViewModel)ui.ViewModel.ApplicationArea.FindControlsByTag("setpointLow")[0];
                int before = ui.SetItems.Count;

                ui.Type("setpointLow", "150");
                Assert.Empty(ui.SentSince(before));
                Assert.Equal("!", StateIcon(ui, "setpointLow"));
                Assert.Equal("Enter a value from 0 to 100.", setpoint.ValidatorError);
                Assert.Equal("Invalid modified", ui.StatusText("_parameterStateLabel"));

                ui.Type("setpointLow", "50");
                Assert.Equal(new[] { Item("SetValue::setpointLow", "50") }, ui.SentSince(before));
                Assert.Equal("", StateIcon(ui, "setpointLow"));
            }
        }

        // The reload shows the DTM's data again, so a value the DTM never got is replaced.
        [Fact]
        public void ActionButtonSendsItsActionAndReloadsTheDataSet()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                ui.ClickNode("Parameters");
                ui.Type("setpointLow", "150");
                int before = ui.SetItems.Count;

                ui.Click(ui.Shown("readParameters"));
                Assert.Equal(new[] { Item("Action", "2") }, ui.SentSince(before));
                Assert.Equal("4", ui.TextOf("setpointLow"));
                Assert.Equal("", StateIcon(ui, "setpointLow"));
            }
        }

        // An actionId of 7 (DownloadViewParameters) downloads the current view and reloads nothing.
        [Fact]
        public void DownloadViewButtonSendsTheCurrentView()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                ui.ClickNode("Parameters");
                ui.Type("setpointLow", "150");
                int before = ui.SetItems.Count;

                ui.Click(ui.Shown("downloadView"));
                Assert.Equal(new[] { Item("DownloadViewInParameterizeTab", "3") }, ui.SentSince(before));
                Assert.Equal("150", ui.TextOf("setpointLow"));
            }
        }

        // Refresh is offered online on a view the layout marks refresh="true", and asks the DTM to refresh it.
        [Fact]
        public void RefreshAsksTheDtmToRefreshTheView()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                Assert.False(ui.ActionButton("Refresh").Enabled);
                ui.Dtm.Connect();
                ui.Pump();
                Assert.Equal("4", ui.CurrentViewId);
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Refresh"));
                Assert.Equal(new[] { Item("RefreshParameterizeView", "4") }, ui.SentSince(before));

                ui.ClickNode("Parameters");
                Assert.False(ui.ActionButton("Refresh").Enabled);
            }
        }

        // Apply applies the current view and reloads the DTM's data; a disableApply="true" view has no Apply.
        [Fact]
        public void ApplySendsTheViewAndReloadsTheDataSet()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Parameters");
                ui.Type("setpointLow", "150");
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Apply"));
                Assert.Equal(new[] { Item("ApplyChangesInParameterizeTab", "3") }, ui.SentSince(before));
                Assert.Equal("4", ui.TextOf("setpointLow"));

                ui.ClickNode("Status");
                Assert.False(ui.ActionButton("Apply").Enabled);
            }
        }

        // OK asks to close the tab, Cancel to cancel it and then cancels the changes; the DTM agrees and the
        // host closes the window (which releases the UI: view "0").
        [Theory]
        [InlineData("OK", new[] { "RequestCloseParameterizeTab" })]
        [InlineData("Cancel", new[] { "RequestCancelInParameterizeTab", "CancelChanges" })]
        public void OkAndCancelCloseTheUiThroughTheDtm(string button, string[] keys)
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton(button));
                Assert.Equal(keys.Select(k => Item(k, "4")).Concat(new[] { Item("ParameterizeViewActivated", "0") }), ui.SentSince(before));
                Assert.True(ui.Form.IsDisposed);
                Assert.Empty(ui.Dtm.RegisteredControls);
            }
        }

        // Help asks for the help of the shown view (its helpContextId) with private dialogs enabled by the
        // DTMInfo; the handler hands it to Help.ShowHelp (the host's viewer; an empty stub on Mono, so the call itself
        // leaves no trace here: the test sees the request the handler gets and that it completes).
        [Fact]
        public void HelpAsksForTheHelpContextOfTheView()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                var requested = new List<string>();
                ui.ViewModel.HelpProvider.HelpRequest += (s, e) => requested.Add(e.HelpContextId);
                Assert.True(ui.ViewModel.PrivateDialogEnabled);
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("?"));
                Assert.Equal(new[] { "1004" }, requested);
                Assert.Empty(ui.SentSince(before));
            }
        }

        // Position info: the strip shows each reading in its columns; a Failed action with details
        // shows the error icon until that action reports again.
        [Fact]
        public void PositionStripShowsReadingsAndFailedActions()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Performance");
                DataGridView strip = ui.Find<DataGridView>(null, ui.Shown("positionInfo"));
                Func<Size?> icon = () => (strip.Rows[0].Cells[0].FormattedValue as Image)?.Size;
                Assert.Equal(new[] { "Position", "42.50", "%", "Setpoint", "45.00", "%" }, RowTexts(strip));
                Assert.Equal(new Size(1, 1), icon());

                ui.Dtm.SetValue("info0Pos", "43.456");
                ui.Dtm.SetValue("info2Setp", "n/a");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"infoSupply\" label=\"Supply\" value=\"5.5\" unit=\"bar\"><DestinationControl tag=\"positionInfo\"/></ControlData></ViewData>");
                ui.Pump();
                Assert.Equal(new[] { "Position", "43.46", "%", "Setpoint", "--", "%", "Supply", "5.50", "bar" }, RowTexts(strip));

                Notify(ui, 11, 3, "Sensor fault");
                Assert.Equal(new Size(16, 16), icon());
                Notify(ui, 11, 2, "");
                Assert.Equal(new Size(1, 1), icon());
            }
        }

        // The wizard takes over the action area; Next downloads view 41, then calibrates; the
        // step control shows the steps done; Finish returns to the view before the wizard with the usual buttons.
        [Fact]
        public void CommissioningWizardWalksToFinish()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Commissioning");
                Assert.Equal("41", ui.CurrentViewId);
                Assert.Equal(new[] { "?", "Back", "Cancel", "Finish", "Next", "Refresh" }, ButtonTexts(ui));
                Assert.False(ui.ActionButton("Back").Enabled);
                Assert.False(ui.ActionButton("Finish").Enabled);
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Next"));
                Assert.Equal("42", ui.CurrentViewId);
                ui.Click(ui.ActionButton("Next"));
                Assert.Equal("43", ui.CurrentViewId);
                Assert.Equal(new[] { Item("DownloadViewInParameterizeTab", "41"), Item("ParameterizeViewActivated", "42"),
                    Item("Action", "3"), Item("ParameterizeViewActivated", "43") }, ui.SentSince(before));
                Assert.Equal(new[] { Succeeded, Succeeded, NotDone }, StepColors(ui));
                Assert.False(ui.ActionButton("Next").Enabled);
                Assert.True(ui.ActionButton("Finish").Enabled);

                ui.Click(ui.ActionButton("Finish"));
                Assert.Equal("4", ui.CurrentViewId);
                Assert.Equal(StandardButtons, ButtonTexts(ui));
            }
        }

        // Back goes one step back and sends nothing; Cancel while an action runs cancels it and leaves the wizard
        // for the view before it.
        [Fact]
        public void WizardBackAndCancel()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Commissioning");
                ui.Click(ui.ActionButton("Next"));
                int before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Back"));
                Assert.Equal("41", ui.CurrentViewId);
                Assert.Equal(new[] { Item("ParameterizeViewActivated", "41") }, ui.SentSince(before));

                ui.Click(ui.ActionButton("Next"));
                ui.Dtm.CompleteActions = false;
                ui.Click(ui.ActionButton("Next"));
                Assert.Equal("42", ui.CurrentViewId);
                before = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Cancel"));
                Assert.Equal(new[] { Item("Action", "5"), Item("ParameterizeViewActivated", "4") }, ui.SentSince(before));
                Assert.Equal("4", ui.CurrentViewId);
                Assert.Equal(StandardButtons, ButtonTexts(ui));
            }
        }

        // Progress of the running calibration fills taskProgressWiz; its failure, or that of
        // the first step, jumps to the last step, marked failed, where Finish starts the wizard again.
        [Fact]
        public void WizardShowsProgressAndFailureOfTheRunningStep()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Commissioning");
                ui.Click(ui.ActionButton("Next"));
                ui.Dtm.CompleteActions = false;
                ui.Click(ui.ActionButton("Next"));
                Control progress = ui.Shown("taskProgressWiz");
                Assert.False(ui.ActionButton("Next").Enabled);

                Notify(ui, 3, 4, "40");
                Assert.True(progress.Visible);
                Assert.Contains("40 %", ui.FindAll<Label>(progress).Select(l => l.Text));

                Notify(ui, 3, 3, "Valve stuck");
                Assert.Equal("43", ui.CurrentViewId);
                Assert.Equal(new[] { Succeeded, Failed, Failed }, StepColors(ui));
                Assert.False(ui.ActionButton("Next").Enabled);
                Assert.True(ui.ActionButton("Finish").Enabled);

                ui.Click(ui.ActionButton("Finish"));
                Assert.Equal("41", ui.CurrentViewId);
                Assert.True(ui.ActionButton("Next").Enabled);
                Assert.False(ui.ActionButton("Finish").Enabled);

                // A failed first step (the download) leads there too, and Finish starts again without calibrating.
                ui.Click(ui.ActionButton("Next"));
                Notify(ui, 7, 3, "No answer");
                Assert.Equal("43", ui.CurrentViewId);
                int before = ui.SetItems.Count;
                ui.Click(ui.ActionButton("Finish"));
                Assert.Equal("41", ui.CurrentViewId);
                Assert.DoesNotContain(Item("Action", "3"), ui.SentSince(before));
            }
        }

        // A lamp is lit for "true"; a value that is no boolean turns it off.
        [Fact]
        public void StatusLampsFollowTheirBits()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Status");
                Func<string, bool> lit = tag => ui.Find<PictureBox>(null, ui.Shown(tag)).Visible;
                Assert.Equal(new[] { false, false, true }, new[] { "statusPositionDeviation", "statusTemperature", "statusSupplyPressure" }.Select(lit));

                ui.Dtm.SetValue("statusTemperature", "true");
                ui.Dtm.SetValue("statusSupplyPressure", "1");
                ui.Pump();
                Assert.True(lit("statusTemperature"));
                Assert.False(lit("statusSupplyPressure"));
            }
        }

        // Read performance data; the details of the worst bar show first, a click shows another bar's.
        [Fact]
        public void PerformanceOverviewShowsTheDetailsOfTheClickedBar()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.ClickNode("Performance");
                Control overview = ui.Shown("performanceControl");
                DataGridView details = ui.Find<DataGridView>(null, overview);
                int before = ui.SetItems.Count;

                ui.Click(ui.Shown("readPerformance"));
                Assert.Equal(new[] { Item("Action", "11") }, ui.SentSince(before));
                Assert.Contains("Device status: Good", ui.FindAll<Label>(overview).Select(l => l.Text));
                Assert.Equal(new[] { "Environment: Within limits", "Good", "No action needed" }, RowTexts(details));

                PerformanceBar actuator = ui.FindAll<PerformanceBar>(overview).Single(b => b.BarLabel == "Actuator");
                Invoke(actuator.BarPictureBox, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.Equal(new[] { "Actuator: Within limits", "Good", "No action needed" }, RowTexts(details));
                Assert.Equal(before + 1, ui.SetItems.Count);
            }
        }

        // A grid edit sends the curve (a point is kept between its neighbours); so does dragging a point of
        // the graph. A disabled curve cannot be edited.
        [Fact]
        public void CharacterizationCurveEditedInGridOrGraphIsSent()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                ui.ClickNode("Parameters");
                ui.Find<TabControl>(null, ui.CurrentView).SelectedIndex = 1;
                ui.Pump();
                Control curve = ui.Shown("characterizationCurve");
                DataGridView grid = ui.Find<DataGridView>(null, curve);
                int before = ui.SetItems.Count;

                grid[9, 0].Value = 47f;
                grid[10, 0].Value = 70f;
                ui.Pump();
                Assert.Equal(new[]
                {
                    Item("SetValue::characterizationCurve", "0;5;10;15;20;25;30;35;40;47;50;55;60;65;70;75;80;85;90;95;100"),
                    Item("SetValue::characterizationCurve", "0;5;10;15;20;25;30;35;40;47;55;55;60;65;70;75;80;85;90;95;100"),
                }, ui.SentSince(before));

                Chart chart = ui.Find<Chart>(null, curve);
                Point point = Enumerable.Range(0, chart.Width).SelectMany(x => Enumerable.Range(0, chart.Height).Select(y => new Point(x, y)))
                    .First(p => chart.HitTest(p.X, p.Y).Object is DataPoint hit && hit.XValue == 20);
                int targetY = Enumerable.Range(0, chart.Height).First(y => chart.ChartAreas[0].AxisY.PixelPositionToValue(y) <= 22);
                Invoke(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
                Invoke(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, point.X, targetY, 0));
                Invoke(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, point.X, targetY, 0));
                ui.Pump();

                KeyValuePair<string, string> sent = ui.SetItems.Last();
                Assert.Equal("SetValue::characterizationCurve", sent.Key);
                double dragged = double.Parse(sent.Value.Split(';')[4], CultureInfo.InvariantCulture);
                Assert.Equal(chart.ChartAreas[0].AxisY.PixelPositionToValue(targetY), dragged, 3);
                Assert.InRange(dragged, 21, 22);

                // A curve the DTM disables stays so when the characterization changes back to the user curve.
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"characterizationCurve\" enabled=\"false\" value=\"" + sent.Value + "\"/></ViewData>");
                ui.Dtm.SetValue("characterizationType", "1");
                ui.Dtm.SetValue("characterizationType", "0");
                ui.Pump();
                Assert.False(grid.Enabled);
            }
        }

        // The picked date goes to the DTM in device hours, counted from the device time the DTM synchronised last.
        [Fact]
        public void PickedDateIsSentInDeviceHours()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                DateTimePicker picker = ui.Find<DateTimePicker>(null, ui.Shown("installDate"));
                Assert.Equal(new DateTime(2024, 7, 27), picker.Value.Date);
                int before = ui.SetItems.Count;

                picker.Value = new DateTime(2024, 7, 28);
                ui.Pump();
                Assert.Equal(new[] { Item("SetValue::installDate", "1232") }, ui.SentSince(before));

                // A new synchronisation, a day later on both clocks, keeps the date.
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"deviceTime\" value=\"5024\" OleDateTime=\"45659.5\">" +
                    "<DestinationControl tag=\"installDate\"/></ControlData></ViewData>");
                ui.Pump();
                Assert.Equal(new DateTime(2024, 7, 28), picker.Value.Date);
            }
        }

        // The timestamp shows the DTM's value as it is; the progress shows 0-100 % and hides for a negative one.
        [Fact]
        public void TimestampAndProgressShowTheDtmValues()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Parameterize"))
            {
                ui.Dtm.SetValue("deviceTime", "5123.5");
                ui.Pump();
                Assert.Contains("5123.5", ui.FindAll<Label>(ui.Shown("deviceTime")).Select(l => l.Text));

                ui.ClickNode("Commissioning");
                ui.Click(ui.ActionButton("Next"));
                Control progress = ui.Shown("taskProgressWiz");
                Func<string, string> shown = value =>
                {
                    ui.Dtm.SetValue("taskProgressWiz", value);
                    ui.Pump();
                    return progress.Visible ? ui.FindAll<Label>(progress).Single(l => l.Text.EndsWith(" %", StringComparison.Ordinal)).Text : null;
                };
                Assert.Equal("40 %", shown("40"));
                Assert.Equal("100 %", shown("130"));
                Assert.Null(shown("-1"));
            }
        }
    }
}
