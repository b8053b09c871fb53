/*
 * Opens each device UI kind (Parameterize, Diagnosis, FunctionalTest) through HostedUi and checks
 * what it shows at start, how it follows connection changes, new values and layout reloads from
 * the DTM, clicks in the tree, and what closing the window releases. Each test opens its own
 * HostedUi in a using block, so nothing is shared between tests. Every call on ui.Dtm is followed
 * by ui.Pump before anything is asserted. ui.SetItems holds the key/value pairs the UI hands to
 * the DTM, and its last entry names the most recently activated view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DtmHost;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using Xunit;

namespace Positioner.Tests
{
    // The three device UIs as the stand-in DTM host opens them (stubs/DtmHost, layouts and data in its Data folder):
    // opening and the jobs they share.
    public class DeviceUiStartTests
    {
        /// <summary>
        /// Sorts the texts so the assertions don't depend on control order; the expected arrays are
        /// written in this sorted order, e.g. "?", "Apply", "Cancel", "OK", "Refresh".
        /// </summary>
        private static string[] Texts(IEnumerable<Control> controls) => controls.Select(c => c.Text).OrderBy(t => t).ToArray();

        /// <summary>
        /// Keeps the order of the root navigation elements, so index i here lines up with
        /// NodeLabels[i] when tests walk the tree.
        /// </summary>
        private static string[] RootViewIds(HostedUi ui) => ui.ViewModel.Navigation.RootElements.Select(e => e.ApplicationViewId).ToArray();

        [Fact]
        public void ParameterizeOpensWithTreeAreasAndFirstView()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                Assert.True(ui.Tree.Visible);
                // Each node label carries a bracketed suffix after its title, so tests must pass
                // the full label text.
                Assert.Equal(new[] { "Identification [list]", "Parameters [wrenches]", "Data set [list]" }, ui.NodeLabels);
                Assert.Contains("NDX-H7 Positioner", Texts(ui.FindAll<Label>(ui.Find<IdentificationArea>())));
                Assert.Contains("Parameterize", Texts(ui.FindAll<Label>(ui.Find<IdentificationArea>())));
                // StatusText looks the label up by its field name in the status area.
                Assert.Equal("Disconnected", ui.StatusText("_connectionStateLabel"));
                Assert.Equal("Maintenance personnel", ui.StatusText("_userInfoLabel"));
                Assert.Equal(new[] { "?", "Apply", "Cancel", "OK", "Refresh" }, Texts(ui.FindAll<Button>(ui.Find<ActionArea>())));
                Assert.Equal("4", ui.CurrentViewId);
                Assert.Equal("PV-101", ui.TextOf("hartTag"));
                // The activation of view 4 must be the last recorded item, so nothing else is
                // handed over after the first view opens.
                Assert.Equal(new KeyValuePair<string, string>("ParameterizeViewActivated", "4"), ui.SetItems.Last());
            }
        }

        [Fact]
        public void DiagnosisOpensWithTreeAreasAndFirstView()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                Assert.True(ui.Tree.Visible);
                // Root ids are not in numeric order; "8" comes first and is also the view that is
                // current after opening.
                Assert.Equal(new[] { "8", "502", "31", "3", "6", "9", "71", "5" }, RootViewIds(ui));
                // Only the count of labels is checked here, one per root element.
                Assert.Equal(8, ui.NodeLabels.Length);
                Assert.Contains("Diagnosis", Texts(ui.FindAll<Label>(ui.Find<IdentificationArea>())));
                Assert.Equal("Disconnected", ui.StatusText("_connectionStateLabel"));
                Assert.Equal(new[] { "?", "Apply", "Close", "Refresh" }, Texts(ui.FindAll<Button>(ui.Find<ActionArea>())));
                Assert.Equal("8", ui.CurrentViewId);
                Assert.NotNull(ui.Shown("performanceControl"));
                Assert.Equal(new KeyValuePair<string, string>("DiagnosisViewActivated", "8"), ui.SetItems.Last());
            }
        }

        // The functional test UI keeps its navigation area hidden (TestView's designer); its tree still holds the view.
        [Fact]
        public void FunctionalTestOpensWithItsViewAndAreas()
        {
            using (HostedUi ui = HostedUi.Open("FunctionalTest"))
            {
                Assert.False(ui.Tree.Visible);
                Assert.Equal(new[] { "Functional test [tests]" }, ui.NodeLabels);
                Assert.Contains("NDX-H7 Positioner", Texts(ui.FindAll<Label>(ui.Find<IdentificationArea>())));
                Assert.Equal("Disconnected", ui.StatusText("_connectionStateLabel"));
                Assert.Equal(new[] { "?", "Close" }, Texts(ui.FindAll<Button>(ui.Find<ActionArea>())));
                Assert.Equal("1", ui.CurrentViewId);
                Assert.NotNull(ui.Shown("testTag"));
                Assert.NotNull(ui.Shown("uiUpdates"));
                // This kind uses the plain key "ViewActivated", while the other two put their kind
                // in front of it.
                Assert.Equal(new KeyValuePair<string, string>("ViewActivated", "1"), ui.SetItems.Last());
            }
        }

        // The DTM goes online (GoingOnline, Online) and offline (GoingOffline, then an offline state).
        // The Diagnosis layout has online-only views but no offline-only one.
        [Theory]
        [InlineData("Parameterize", "2", "100")]
        [InlineData("Diagnosis", "1", null)]
        public void ConnectionStateChangesStatusAndSwitchesTheTree(string kind, string onlineOnlyView, string offlineOnlyView)
        {
            using (HostedUi ui = HostedUi.Open(kind))
            {
                // For Diagnosis the expected value is false, so Contains(null) must find no root
                // element with a null id.
                Assert.Equal(offlineOnlyView != null, RootViewIds(ui).Contains(offlineOnlyView));

                ui.Dtm.Connect();
                ui.Pump();
                Assert.Equal("Connected", ui.StatusText("_connectionStateLabel"));
                // Going online must add the online-only view and drop the offline-only one.
                Assert.Contains(onlineOnlyView, RootViewIds(ui));
                Assert.DoesNotContain(offlineOnlyView, RootViewIds(ui));
                // Equal counts show that the tree is rebuilt from the changed root elements.
                Assert.Equal(RootViewIds(ui).Length, ui.NodeLabels.Length);

                ui.Dtm.Disconnect();
                ui.Pump();
                Assert.Equal("Disconnected", ui.StatusText("_connectionStateLabel"));
                // Going offline reverses this: the offline-only view returns (when there is one)
                // and the online-only one is gone again.
                Assert.Equal(offlineOnlyView != null, RootViewIds(ui).Contains(offlineOnlyView));
                Assert.DoesNotContain(onlineOnlyView, RootViewIds(ui));
                Assert.Equal(RootViewIds(ui).Length, ui.NodeLabels.Length);
            }
        }

        // The DTM's UpdateUI(100) is shown and not sent back.
        [Fact]
        public void NewValuesFromTheDtmAreShown()
        {
            using (HostedUi ui = HostedUi.Open("Parameterize"))
            {
                ui.Dtm.SetValue("hartTag", "PV-202");
                ui.Pump();
                Assert.Equal("PV-202", ui.TextOf("hartTag"));
                // If the value were handed back, it would appear under the key "SetValue::"
                // followed by the parameter name.
                Assert.DoesNotContain(ui.SetItems, i => i.Key == "SetValue::hartTag");
            }
        }

        // UpdateUI(102) reloads layout and data and shows the view again.
        [Theory]
        [InlineData("Parameterize", "Parameters", "3")]
        [InlineData("Diagnosis", "Trend", "31")]
        public void ReloadedLayoutKeepsTheView(string kind, string node, string viewId)
        {
            using (HostedUi ui = HostedUi.Open(kind))
            {
                ui.ClickNode(node);
                // Keeps a reference to the current area, so the reload can be shown to build a new
                // object.
                var before = ui.ViewModel.ApplicationArea;

                ui.Dtm.UpdateUi(StandInDtm.ReasonLayout, null);
                ui.Pump();
                // NotSame proves the area was rebuilt, and the next checks show the clicked view
                // (e.g. "3" for Parameters) is current again.
                Assert.NotSame(before, ui.ViewModel.ApplicationArea);
                Assert.Equal(viewId, ui.CurrentViewId);
                Assert.NotNull(ui.CurrentView);
            }
        }

        // A wizard's step views are not nodes of their own, so no node locks the tree.
        [Theory]
        [InlineData("Parameterize", "Parameters", "3", "ParameterizeViewActivated")]
        [InlineData("Diagnosis", "Trend", "31", "DiagnosisViewActivated")]
        public void ClickedTreeNodeShowsItsViewAndTellsTheDtm(string kind, string node, string viewId, string key)
        {
            using (HostedUi ui = HostedUi.Open(kind))
            {
                ui.ClickNode(node);
                Assert.Equal(viewId, ui.CurrentViewId);
                Assert.True(ui.CurrentView.Visible);
                // A click activates the view and hands its id to the DTM under the kind's own key.
                Assert.Equal(new KeyValuePair<string, string>(key, viewId), ui.SetItems.Last());

                // Online, each node of the tree opens its view, and after all of them another node still opens.
                ui.Dtm.Connect();
                ui.Pump();
                // The ids are read once after connecting, so the loop visits the online tree;
                // clicking NodeLabels[i] must show viewIds[i].
                string[] viewIds = RootViewIds(ui);
                for (int i = 0; i < viewIds.Length; i++)
                {
                    ui.ClickNode(ui.NodeLabels[i]);
                    Assert.Equal(viewIds[i], ui.CurrentViewId);
                }
                // Clicking the first node again after visiting every other one shows that no
                // earlier view left the tree stuck.
                ui.ClickNode(node);
                Assert.Equal(viewId, ui.CurrentViewId);
            }
        }

        [Theory]
        [InlineData("Parameterize")]
        [InlineData("Diagnosis")]
        [InlineData("FunctionalTest")]
        public void ClosingTheWindowReleasesAndUnregistersTheUi(string kind)
        {
            using (HostedUi ui = HostedUi.Open(kind))
            {
                // While the window is open, the DTM has exactly one registered control.
                Assert.Single(ui.Dtm.RegisteredControls);

                ui.Form.Close();
                ui.Pump();
                // After the close has been pumped, the control is unregistered and the view model
                // is released, before the using block disposes ui.
                Assert.Empty(ui.Dtm.RegisteredControls);
                Assert.Null(ui.ViewModel);
            }
        }
    }
}
