/*
 * Adds y-axis maximum, minimum and unit to the generic graph view model; each raises a change
 * notification through SetProperty, which HistogramUi uses to update its chart axis.
 */
using SolviZa.ObserveUI.GenericGraphControl;

namespace SolviZa.ObserveUI.HistogramControl
{
    public class HistogramViewModel : GenericGraphViewModel
    {
        /// <summary>
        /// Defaults to 100, while YMin defaults to 0 and YUnit to null, giving a 0–100 axis when
        /// layout sets neither bound.
        /// </summary>
        private float _yMax = 100;
        public float YMax
        {
            get
            {
                return _yMax;
            }
            set
            {
                SetProperty(ref _yMax, value, "YMax");
            }
        }

        private float _yMin;
        public float YMin
        {
            get
            {
                return _yMin;
            }
            set
            {
                SetProperty(ref _yMin, value, "YMin");
            }
        }

        private string _yUnit;
        public string YUnit
        {
            get
            {
                return _yUnit;
            }
            set
            {
                SetProperty(ref _yUnit, value, "YUnit");
            }
        }

        /// <summary>
        /// These names must equal the strings passed to SetProperty, because HistogramUi compares
        /// incoming property names against them.
        /// </summary>
        public static class PropertyNames
        {
            public const string YMax = "YMax";
            public const string YMin = "YMin";
            public const string YUnit = "YUnit";
        }
    }
}
