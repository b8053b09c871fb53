/*
 * Extends ControlViewModel with a DTM action id that raises a change notification when set, a
 * reflection lookup of property values by name, and a per-instance table of parameter tags that
 * derived classes fill through AddPropertyTag.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;
using System.Collections.Generic;
using System.Reflection;


namespace SolviZa.DtmIntegration
{
  public class MimelixControlViewModel: ControlViewModel,IMimelixDtmAction, IMimelixControlProperties
  {
    private SharedEnums.DtmActionId _action;
    
    SharedEnums.DtmActionId IMimelixDtmAction.Action { get { return _action; } set { _action = value; InvokePropertyChanged(PropertyNames.Action); } }
    
    public static List<string> ControlAttributes = new List<string>{PropertyNames.Show};

    // factory for reading properties from property names
    string IMimelixControlProperties.GetPropertyValue(string name)
    {
      // Only the first letter is upper-cased, so "show" finds a property named Show; an empty name
      // throws.
      PropertyInfo info = GetType().GetProperty(name.Substring(0, 1).ToUpper() + name.Substring(1));
      return info == null ? null : info.GetValue(this, null).ToString();
    }

    // additional Properties
    public static class PropertyNames
    {
      public const string Action = "Action";
      public const string Show = "show";
    }

    private Dictionary<string, string> ControlParameters = new Dictionary<string, string>();

    protected void AddPropertyTag(string propertyName,string parameterTag)
    {
      // Dictionary.Add throws if the same property name is registered twice.
      ControlParameters.Add(propertyName, parameterTag);
    }

    public string GetPropertyTag(string propertyName)
    {
      string tagValue;
      // Leaves tagValue null when no tag was registered, so callers get null.
      ControlParameters.TryGetValue(propertyName, out tagValue);
      return tagValue;
    }
  }
}
