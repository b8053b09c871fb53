/*
 * View model for a monitor-panel graph: it holds the curve list, the x-axis settings and the point
 * limit, raising a change notification through SetProperty for each. Curves are added only through
 * AddCurve, which swaps in a new list rather than changing the old one. Draw acts as a pulse: it
 * is reset to false right after notifying.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    public class GraphControlViewModel : ControlViewModel
    {
        /// <summary>
        /// Names passed to SetProperty are lower-case, such as "curves" for Curves, so a listener
        /// comparing against the C# property name would not match.
        /// </summary>
        public static class PropertyNames
        {
            public const string Curves = "curves";
            public const string MaxPointCount = "maxPointCount";
            internal const string PointsGot = "pointsGot";
            public const string XLabel = "xLabel";
            public const string XTag = "xTag";
            public const string XUnit = "xUnit";
            public const string XStamp = "xStamp";
            public const string XValue = "xValue";
            public const string Draw = "draw";
        }

        private List<CurveViewModel> _curves = new List<CurveViewModel>();
        /// <summary>
        /// Each call wraps the current list. Because AddCurve replaces the list instead of changing
        /// it, a collection obtained earlier keeps showing only the curves present at that time.
        /// </summary>
        public ReadOnlyCollection<CurveViewModel> Curves { get { return new ReadOnlyCollection<CurveViewModel>(_curves); } }

        private bool _draw;
        public bool Draw
        {
            get { return _draw; }
            set
            {
                SetProperty(ref _draw, value, PropertyNames.Draw);
                // Resetting the field after SetProperty means the getter reads false afterwards,
                // and every later assignment of true starts from false again.
                _draw = false;
            }
        }

        /// <summary>
        /// The default of 10 applies until the mapper sets it; the mapper assigns 0 when the layout
        /// attribute is missing.
        /// </summary>
        private int _maxPointCount = 10;
        public int MaxPointCount
        {
            get { return _maxPointCount; }
            set { SetProperty(ref _maxPointCount, value, PropertyNames.MaxPointCount); }
        }

        private int _pointsGot;
        internal int PointsGot
        {
            get { return _pointsGot; }
            set { SetProperty(ref _pointsGot, value, PropertyNames.PointsGot); }
        }

        private string _xLabel;
        public string XLabel
        {
            get { return _xLabel; }
            set { SetProperty(ref _xLabel, value, PropertyNames.XLabel); }
        }

        private string _xTag;
        public string XTag
        {
            get { return _xTag; }
            set { SetProperty(ref _xTag, value, PropertyNames.XTag); }
        }

        private string _xUnit;
        public string XUnit
        {
            get { return _xUnit; }
            set { SetProperty(ref _xUnit, value, PropertyNames.XUnit); }
        }

        /// <summary>
        /// Starts as NaN rather than 0, so it differs from every real x value, including 0.
        /// </summary>
        private double _xValue = double.NaN;
        public double XValue
        {
            get { return _xValue; }
            set { SetProperty(ref _xValue, value, PropertyNames.XValue); }
        }

        private DateTime _xStamp;
        public DateTime XStamp
        {
            get { return _xStamp; }
            set { SetProperty(ref _xStamp, value, PropertyNames.XStamp); }
        }

        /// <summary>
        /// A null curve is ignored. Otherwise the curve is appended to a copy and the copy is
        /// stored through SetProperty, so the stored list reference changes with each added curve.
        /// </summary>
        public void AddCurve(CurveViewModel curve)
        {
            if (curve != null)
            {
                List<CurveViewModel> curves = new List<CurveViewModel>(_curves);
                curves.Add(curve);
                SetProperty(ref _curves, curves, PropertyNames.Curves);
            }
        }
    }
}
