using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DtmHost;
using Xunit;

namespace Positioner.Tests
{
    // The functional test UI (TestView) as the stand-in DTM host opens it: its test buttons, its two logs
    // and its Close button.
    public class FunctionalTestTests
    {
        private static readonly string NL = Environment.NewLine;

        private static string[] SentSince(HostedUi ui, int count) => ui.SetItems.Skip(count).Select(i => i.Key + "=" + i.Value).ToArray();

        private static string DataSet(HostedUi ui) => (string)ui.Dtm.GetItem("CompleteDataSet");

        // The name the results log gives an action id: the one of the project's DtmActionId.
        private static string ActionName(int id) => Enum.ToObject(typeof(SolviZa.FunctionalTestUI.TestView).Assembly.GetType("SharedEnums.DtmActionId"), id).ToString();

        // A test action button sends its action (Download first sets the HART tag), the data set read
        // back after it goes to the UI-update log, and the DTM's Started and Succeeded notifications to the results log.
        [Theory]
        [InlineData("testUpload", 2, new[] { "Action=2" })]
        [InlineData("testDownload", 1, new[] { "SetValue::hartTag=TESTTAG", "Action=1" })]
        [InlineData("testCalibrate", 3, new[] { "Action=3" })]
        [InlineData("testMonitor", 6, new[] { "Action=6" })]
        public void ActionButtonSendsItsActionAndLogsDataSetAndNotifications(string tag, int actionId, string[] sent)
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                int count = ui.SetItems.Count;
                ui.Click(ui.Shown(tag));

                Assert.Equal(sent, SentSince(ui, count));
                Assert.StartsWith(DataSet(ui) + NL, ui.TextOf("uiUpdates"));
                string name = ActionName(actionId);
                Assert.Equal(name + " - Started - " + NL + name + " - Succeeded - " + NL, ui.TextOf("testResults"));
            }
        }

        // Set value sends the typed tag and value; the DTM's UpdateUI(100) answer is added to the log.
        [Fact]
        public void SetValueSendsTheTypedTagAndValueAndLogsTheAnswer()
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                ui.Type("testTag", "hartTag");
                ui.Type("testValue", "PV-303");
                Assert.Equal(new[] { "SetValue::testTag=hartTag", "SetValue::testValue=PV-303" }, SentSince(ui, ui.SetItems.Count - 2));
                string before = ui.TextOf("uiUpdates");

                int count = ui.SetItems.Count;
                ui.Click(ui.Shown("setValue"));
                Assert.Equal(new[] { "SetValue::hartTag=PV-303" }, SentSince(ui, count));
                Assert.Equal(before + "<ViewData><ControlData tag=\"hartTag\" value=\"PV-303\" /></ViewData>" + NL, ui.TextOf("uiUpdates"));
                Assert.Equal("", ui.TextOf("testResults"));
            }
        }

        // Apply sends ApplyChanges for all views and logs the data set read back; no action is reported.
        [Fact]
        public void ApplySendsApplyChangesAndLogsTheDataSet()
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                int count = ui.SetItems.Count;
                ui.Click(ui.Shown("testApply"));

                Assert.Equal(new[] { "ApplyChanges=" }, SentSince(ui, count));
                Assert.Equal(DataSet(ui) + NL, ui.TextOf("uiUpdates"));
                Assert.Equal("", ui.TextOf("testResults"));
            }
        }

        // What the DTM pushes: progress details are written inline, other events as a line of their own; every
        // UpdateUI(100) is added to the UI-update log.
        [Fact]
        public void LogsCollectWhatTheDtmPushes()
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                ui.Dtm.UpdateUi(StandInDtm.ReasonNotification, "<NotificationInfo dtmActionId=\"3\" dtmActionEvent=\"4\" details=\"50%\"/>");
                ui.Dtm.UpdateUi(StandInDtm.ReasonNotification, "<NotificationInfo dtmActionId=\"3\" dtmActionEvent=\"3\" details=\"valve stuck\"/>");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"testTag\" value=\"x\"/></ViewData>");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"testValue\" value=\"y\"/></ViewData>");
                ui.Pump();

                Assert.Equal("50% Calibrate - Failed - valve stuck" + NL, ui.TextOf("testResults"));
                Assert.Equal("<ViewData><ControlData tag=\"testTag\" value=\"x\"/></ViewData>" + NL
                             + "<ViewData><ControlData tag=\"testValue\" value=\"y\"/></ViewData>" + NL, ui.TextOf("uiUpdates"));
            }
        }

        // A button whose tag TestView does not know sends nothing and is written to the UI's log file.
        [Fact]
        public void UnknownTagIsLoggedAndSendsNothing()
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                string trace = ui.SetItems.First(i => i.Key == "logTrace").Value;
                string logFile = Path.Combine(trace.Split('\'')[1], "SolviZa.FunctionalTestUI.TestView");
                Func<int> logged = () => File.Exists(logFile) ? File.ReadAllLines(logFile).Count(l => l.EndsWith("Undefined Tag: testUnknown", StringComparison.Ordinal)) : 0;
                int before = logged();

                int count = ui.SetItems.Count;
                ui.Click(ui.Shown("testUnknown"));
                Assert.Empty(SentSince(ui, count));
                Assert.Equal(before + 1, logged());
            }
        }

        // Close asks the DTM to close the UI (CloseRequest); the host closes the window, which releases the UI.
        [Fact]
        public void CloseSendsCloseRequest()
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                int requests = 0;
                ui.Dtm.CloseRequested += (s, e) => requests++;
                int count = ui.SetItems.Count;

                ui.Click(ui.ActionButton("Close"));
                Assert.Equal(1, requests);
                Assert.Empty(SentSince(ui, count));
                Assert.True(ui.Form.IsDisposed);
                Assert.Empty(ui.Dtm.RegisteredControls);
            }
        }
    }
}
