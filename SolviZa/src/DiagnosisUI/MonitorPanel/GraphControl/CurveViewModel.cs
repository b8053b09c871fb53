/*
 * Holds the bindable state of one curve: its latest point value, its visibility and its unit. Each
 * setter raises a change notification through SetProperty under the lower-case name in
 * PropertyNames.
 */
using SolviZa.DtmIntegration;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    public class CurveViewModel: MimelixControlViewModel
    {
        /// <summary>
        /// MonitorPanelUi compares incoming change notifications against these "show" and "unit"
        /// names.
        /// </summary>
        public static class PropertyNames
        {
            public const string PointValue = "pointValue";
            public const string Show = "show";
            public const string Unit = "unit";
        }

        /// <summary>
        /// Stays NaN until a parsable value arrives, which is also what CurveMapper sets for
        /// unreadable data.
        /// </summary>
        private double _pointValue = double.NaN;
        public double PointValue
        {
            get { return _pointValue; }
            set { SetProperty(ref _pointValue, value, PropertyNames.PointValue); }
        }

        private bool _show = true;
        public bool Show
        {
            get { return _show; }
            set { SetProperty(ref _show, value, PropertyNames.Show); }
        }

        private string _unit = "";
        public string Unit
        {
            get { return _unit; }
            set { SetProperty(ref _unit, value, PropertyNames.Unit); }
        }
    }
}
