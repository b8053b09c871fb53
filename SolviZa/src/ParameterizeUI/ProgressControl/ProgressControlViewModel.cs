/*
 * Holds a progress value as an integer and converts it to and from text for the parameter
 * framework, raising ProgressValue changes through SetProperty.
 */
using System;
using SolviZa.Common;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.ProgressControl
{
    public class ProgressControlViewModel : ParameterControlViewModel
    {

        public static class PropertyNames
        {
            public const string ProgressValue = "ProgressValue";
            public const string Label = "Label";
        }
        /// <summary>
        /// Starts at the Hide value of DtmProgress.
        /// </summary>
        private int _progressValue = (int)SharedEnums.DtmProgress.Hide;

        public ProgressControlViewModel()
        {
        }


        public int ProgressValue
        {
            get { return _progressValue; }
            set { this.SetProperty(ref _progressValue, value, "ProgressValue"); }
        }

        #region Implementation of ViewModelElement

        public override void ApplyValueFromString(string value)
        {
            double doubleValue;
            Conversion.ParseFloat(value, out doubleValue);
            // Convert.ToInt32 rounds half to even: 2.5 becomes 2 and 3.5 becomes 4.
            this.ProgressValue = Convert.ToInt32(doubleValue);
        }

        public override string ConvertValueToString()
        {
            // Returns the stored integer as plain text.
            return this._progressValue.ToString();
            
        }
        #endregion
    }
}
