/*
 * View model for a monitor-panel graph. It holds a growing list of curves, the axis label and
 * unit, a point limit, and a Draw flag. Draw behaves as a one-shot trigger rather than stored
 * state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DiagnosisUI.TrendGraphControl;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    public class GraphControlViewModel : ControlViewModel
    {
        /// <summary>
        /// These names are lowercase, unlike the HistogramViewModel constants.
        /// </summary>
        public static class PropertyNames
        {
            public const string Curves = "curves";
            public const string MaxPointCount = "maxPointCount";
            public const string XLabel = "xLabel";
            public const string XUnit = "xUnit";
            public const string XStamp = "xStamp";
            public const string Draw = "draw";
        }
                
        /// <summary>
        /// Each access wraps the live list, so the returned collection reflects curves added later
        /// but cannot be modified.
        /// </summary>
        public ReadOnlyCollection<CurveViewModel> Curves
        {
            get { return new ReadOnlyCollection<CurveViewModel>(_curves); }
        }

        private List<CurveViewModel> _curves = new List<CurveViewModel>();
        
        /// <summary>
        /// This default of 10 holds until the mapper assigns the layout's value.
        /// </summary>
        private int _maxPointCount = 10;        
        public int MaxPointCount
        {
            get { return _maxPointCount; }
            set { SetProperty(ref _maxPointCount, value, PropertyNames.MaxPointCount); }
        }
        
        private string _xLabel;        
        public string XLabel
        {
            get { return _xLabel; }
            set { SetProperty(ref _xLabel, value, PropertyNames.XLabel); }
        }
        
        private string _xUnit;
        public string XUnit
        {
            get { return _xUnit; }
            set { SetProperty(ref _xUnit, value, PropertyNames.XUnit); }
        }

        private bool _draw;
        public bool Draw
        {
            get { return _draw; }
            set
            {
                SetProperty(ref _draw, value, PropertyNames.Draw);
                // The field is cleared right after the notification, so the getter then returns
                // false and each later assignment of true again differs from the stored value.
                _draw = false;
            }
        }
       

        /// <summary>
        /// Curves are only ever appended, and no Curves change notification is raised.
        /// </summary>
        public void AddCurve(CurveViewModel curve)
        {
            if (curve != null) //Ignore null curves
            {
                _curves.Add(curve);
            }
        }        
    }
}
