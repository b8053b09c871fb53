/*
 * Holds the state behind the signal-modification control: the semicolon-separated column list, the
 * curve's y values, the shape factor, the characterization mode and the axis labels. Each setter
 * passes a name from PropertyNames to SetProperty, and the UI compares changed names against those
 * constants to decide what to refresh.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;
using System.Collections.Generic;

namespace SolviZa.ParameterizeUI.SignalModificationControl
{
    public class SignalModificationViewModel : TextControlViewModel
    {
        private string _columns;
        private List<float> _curveValues;
        private double _shapeFactor;
        private CharacterizationType _charactType;
        private string _xLabel;
        private string _yLabel;

        public enum CharacterizationType
        {
            /// <summary>
            /// The UI allows editing only in UserCurve mode; in ShapeFactor and Linear modes it
            /// computes the curve itself.
            /// </summary>
            UserCurve, ShapeFactor, Linear
        }

        public string Columns
        {
            get
            {
                return _columns;
            }
            set
            {
                SetProperty(ref _columns, value, PropertyNames.Columns);
            }
        }

        /// <summary>
        /// In Linear and ShapeFactor modes the UI writes into this list in place, so the list is
        /// shared with the control.
        /// </summary>
        public List<float> CurveValues
        {
            get
            {
                return _curveValues;
            }
            set
            {
                SetProperty(ref _curveValues, value, PropertyNames.CurveValues);
            }
        }

        public double ShapeFactor
        {
            get { return _shapeFactor; }
            set { SetProperty(ref _shapeFactor, value, PropertyNames.ShapeFactor); }
        }

        public CharacterizationType CharactType
        {
            get { return _charactType; }
            set { SetProperty(ref _charactType, value, PropertyNames.CharacterizationType); }
        }

        public string XLabel
        {
            get { return _xLabel; }
            set { SetProperty(ref _xLabel, value, PropertyNames.XLabel); }
        }

        public string YLabel
        {
            get { return _yLabel; }
            set { SetProperty(ref _yLabel, value, PropertyNames.YLabel); }
        }

        /// <summary>
        /// The UI matches PropertyChanged names against these constants; Enabled is not listed here
        /// and is compared as a literal string there.
        /// </summary>
        public static class PropertyNames
        {
            public const string Columns = "Columns";

            public const string CurveValues = "CurveValues";

            public const string ShapeFactor = "ShapeFactor";

            public const string CharacterizationType = "CharacterizationType";

            public const string XLabel = "XLabel";
            public const string YLabel = "YLabel";
        }
    }
}
