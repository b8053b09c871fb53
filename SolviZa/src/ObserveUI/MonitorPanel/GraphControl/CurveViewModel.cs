/*
 * Holds the bindable state of one graph curve: its localization key, latest plotted value,
 * visibility and unit, each set through SetProperty under a name from PropertyNames.
 */
using System;

namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    /// <summary>
    /// The viewmodel for a graph curve.
    /// </summary>
    public class CurveViewModel : DtmIntegration.MimelixControlViewModel
    {
        #region Properties

        /// <summary>
        /// Name of resource key for localization.
        /// </summary>
        public String NameKey
        {
            get { return _nameKey; }
            set { SetProperty<String>(ref _nameKey, value, PropertyNames.NameKey); }
        }

        public Double PointValue
        {
            get { return _pointValue; }
            set { SetProperty<Double>(ref _pointValue, value, PropertyNames.PointValue); }
        }

        public Boolean Show
        {
            get { return _show; }
            set { SetProperty<Boolean>(ref _show, value, PropertyNames.Show); }
        }

        public String Unit
        {
            get { return _unit; }
            set { SetProperty<String>(ref _unit, value, PropertyNames.Unit); }
        }

        #endregion

        #region Members

        private String _nameKey = "";

        /// <summary>
        /// NaN until the first parsable reading arrives, and again whenever a reading fails to
        /// parse.
        /// </summary>
        private Double _pointValue = Double.NaN;
        private Boolean _show = true;
        private String _unit = "";

        #endregion

        #region Property names

        /// <summary>
        /// These lowercase strings are the names raised with change notifications. MonitorPanelUi
        /// compares against the literals "show" and "unit", so renaming either one here stops its
        /// visibility and unit updates.
        /// </summary>
        public static class PropertyNames
        {
            public const String NameKey = "nameKey";
            public const String PointValue = "pointValue";
            public const String Show = "show";
            public const String Unit = "unit";
        }

        #endregion
    }
}
