/*
 * View model for histograms. It adds the y-axis bounds and unit, and each setter raises a change
 * notification under a name from PropertyNames.
 */
using SolviZa.DiagnosisUI.TrendGraphControl;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.HistogramControl
{
    public class HistogramViewModel : GenericGraphViewModel
    {
        /// <summary>
        /// HistogramUi.UpdateProperty compares against these names to decide which axis settings to
        /// refresh.
        /// </summary>
        public static class PropertyNames
        {
            public const string YMax = "YMax";
            public const string YMin = "YMin";
            public const string YUnit = "YUnit";
        }

        /// <summary>
        /// The y range defaults to 0 through 100 until the layout overrides it.
        /// </summary>
        private float _yMax = 100;
        public float YMax
        {
            get { return _yMax; }
            set { SetProperty(ref _yMax, value, PropertyNames.YMax); }
        }
        
        private float _yMin;
        public float YMin
        {
            get { return _yMin; }
            set { SetProperty(ref _yMin, value, PropertyNames.YMin); }
        }

        private string _yUnit;
        public string YUnit
        {
            get { return _yUnit; }
            set { SetProperty(ref _yUnit, value, PropertyNames.YUnit); }
        }
    }
}
