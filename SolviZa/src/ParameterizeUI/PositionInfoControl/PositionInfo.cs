/*
 * One displayed reading: Tag keys its grid columns, while label, value and unit are text.
 */
namespace SolviZa.ParameterizeUI.PositionInfoControl
{
    public class PositionInfo
    {
        public string Tag { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
    }
}
