/*
 * Plain data holder for one graph series, as built by GenericGraphMapper.MapGraphData. XValues can
 * hold floats or string labels.
 */
using System.Collections.Generic;

namespace SolviZa.DiagnosisUI.GenericGraphControl
{
    public class GenericGraphSeries
    {
        public string Tag { get; set; }
        public string Label { get; set; }
        public System.Collections.ArrayList XValues { get; set; }
        public List<float> YValues { get; set; }
        public string XUnit { get; set; }
        public string YUnit { get; set; }
        public string XLabel { get; set; }        
        public string Date { get; set; }
        /// <summary>
        /// Returns true only when XValues is non-null and contains at least one element.
        /// </summary>
        public bool HasX()
        {
            if(XValues != null && XValues.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
