/*
 * Carries one graph series: x values as an untyped ArrayList, y values as floats, and tag, label
 * and unit strings. HasX is true only when XValues is non-null and holds at least one element.
 */
using System.Collections;
using System.Collections.Generic;

namespace SolviZa.ObserveUI.GenericGraphControl
{
    public class GenericGraphSeries
    {
        public string Tag { get; set; }

        public string Label { get; set; }

        public ArrayList XValues { get; set; }

        public List<float> YValues { get; set; }

        public string XUnit { get; set; }

        public string YUnit { get; set; }

        public bool HasX()
        {
            if (XValues != null && XValues.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
