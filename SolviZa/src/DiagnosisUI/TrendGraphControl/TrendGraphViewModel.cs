/*
 * Holds the state of a trend graph control: limit names and values, statistics text, axis range
 * and resolution, run and pause state, latest times and an image path, each set through
 * SetProperty. The five limit properties hold names assigned at run time. Each value setter
 * notifies under the name currently in its limit property, so listeners react to a limit by that
 * name. WindowLimitValue writes one number into both the high value and the negated low value.
 * GetValueByLimitName maps a name back to its value.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;

namespace SolviZa.DiagnosisUI.TrendGraphControl
{
   public class TrendGraphViewModel : ControlViewModel
   {
       #region Fields

       /// <summary>
       /// Limit names and values are kept as strings and are never parsed here.
       /// </summary>
       private string _lowLimit;
       private string _highLimit;
       private string _windowLimit;
       private string _warnLimit;
       private string _alarmLimit;
       private string _lowLimitValue;
       private string _highLimitValue;
       private string _warnLimitValue;
       private string _alarmLimitValue;
       private string _avg;
       private string _min;
       private string _max;
       private string _unit;
       private int _resolution;
       private int _xmin;
       private int _xmax;
       private bool _isrunning;
       private string _absAvgLabel;
       private int _latestDeviceTime;
       private DateTime _latestCalendarTime;
       private string _selection;
       private string _imagePath;
       private string _pauseMonitoring;
       #endregion
       #region Constants
       public static class PropertyNames
       {
           public const string LowLimit = "LowLimit";
           public const string HighLimit = "HighLimit";
           public const string WindowLimit = "WindowLimit";
           public const string WarnLimit = "WarnLimit";
           public const string AlarmLimit = "AlarmLimit";
           public const string LowLimitValue = "LowLimitValue";
           public const string HighLimitValue = "HighLimitValue";
           public const string WindowLimitValue = "WindowLimitValue";
           public const string WarnLimitValue = "WarnLimitValue";
           public const string AlarmLimitValue = "AlarmLimitValue";
           /// <summary>
           /// Several notification names carry a prefix such as "Trend-" and differ from the
           /// property names, so listeners must compare against these constants.
           /// </summary>
           public const string Avg = "Trend-Avg";
           public const string AbsAvgLabel = "AbsAvgLabel";
           public const string Min = "Trend-Min";
           public const string Max = "Trend-Max";
           public const string IsRunning = "Trend-IsRunning";
           public const string Selection = "Trend-Selection";
           public const string PauseMonitoring = "Pause-Monitoring";
           public const string ImagePath = "Trend-ImagePath";
           public const string LatestDeviceTime = "LatestDeviceTime";
           public const string LatestCalendarTime = "LatestCalendarTime";
           public const string LastPointTime = "Trend-LastPointTime";
           public const string Resolution = "Trend-Resolution";
           public const string XMin = "Trend-XMin";
           public const string XMax = "Trend-XMax";
           /// <summary>
           /// ApplyGraph has no backing property; it is only raised by TriggerApplyGraph.
           /// </summary>
           public const string ApplyGraph = "ApplyGraph";
       }
       #endregion

       #region Properties

        /// <summary>
        /// LowLimit through AlarmLimit hold the run-time limit names; the value setters and
        /// GetValueByLimitName use them as notification and lookup keys.
        /// </summary>
        public string LowLimit
        {
            get { return _lowLimit; }
            set { SetProperty(ref _lowLimit, value, LowLimit); }
        }

       public string HighLimit
       {
           get { return _highLimit; }
           set { SetProperty(ref _highLimit, value, HighLimit); }
       }

       public string WindowLimit
       {
           get { return _windowLimit; }
           set { SetProperty(ref _windowLimit, value, WindowLimit); }
       }

       public string WarnLimit
       {
           get { return _warnLimit; }
           set { SetProperty(ref _warnLimit, value, WarnLimit); }
       }

       public string AlarmLimit
       {
           get { return _alarmLimit; }
           set { SetProperty(ref _alarmLimit, value, AlarmLimit); }
       }

       public string LowLimitValue
       {
           get { return _lowLimitValue; }
           set
           {
               SetProperty(ref _lowLimitValue, value, LowLimit);
               // InvokePropertyChanged runs after SetProperty regardless of what SetProperty did,
               // so a notification under the limit name goes out even when the same value is set
               // again.
               InvokePropertyChanged(LowLimit);
           }
       }

       public string HighLimitValue
       {
           get { return _highLimitValue; }
           set
           {
               SetProperty(ref _highLimitValue, value, HighLimit);
               InvokePropertyChanged(HighLimit);
           }
       }
       /// <summary>
       /// Set of properties for logic of TrendGraph control in Diagnosis UI.
       /// There are two values LowLimitValue and HighLimitValue, but only one window 
       /// limit in the graphics. User need to set actually one number, which will
       /// be stored into both of the values as HighLimitValue = setValue, 
       /// LowLimitValue = -setValue
       /// </summary>
       public string WindowLimitValue
       {
           // Reading the window limit returns the high value, since both share the _highLimitValue
           // field.
           get { return _highLimitValue; }
           set
           {
               SetProperty(ref _highLimitValue, value, HighLimit);
               // The low value is the text negated by prefixing a minus and dropping a resulting
               // double minus. For example, "5" gives "-5", "-5" gives "5", and null or empty
               // gives "-".
               var low = "-" + value;
               if (low.StartsWith("--"))
               {
                   low = low.Remove(0, 2);
               }
               // High, low and window notifications go out in that order, each under the name
               // currently in HighLimit, LowLimit and WindowLimit.
               SetProperty(ref _lowLimitValue, low, LowLimit);
               InvokePropertyChanged(WindowLimit);
           }
       }

       public string WarnLimitValue
       {
           get { return _warnLimitValue; }
           set
           {
               SetProperty(ref _warnLimitValue, value, WarnLimit);
               InvokePropertyChanged(WarnLimit);
           }
       }

       public string AlarmLimitValue
       {
           get { return _alarmLimitValue; }
           set
           {
               SetProperty(ref _alarmLimitValue, value, AlarmLimit);
               InvokePropertyChanged(AlarmLimit);
           }
       }
        public string Avg
        {
            get { return _avg; }
            set { SetProperty(ref _avg, value, PropertyNames.Avg); }
        }

        public string Unit
        {
            get { return _unit; }
            // Unit notifies under the literal "Unit", which has no entry in PropertyNames.
            set { SetProperty(ref _unit, value, "Unit"); }
        }
        public string Min
        {
            get { return _min; }
            set { SetProperty(ref _min, value, PropertyNames.Min); }
        }

        public string Max
        {
            get { return _max; }
            set { SetProperty(ref _max, value, PropertyNames.Max); }
        }

        public int Resolution
        {
            get { return _resolution; }
            set { SetProperty(ref _resolution, value, PropertyNames.Resolution); }
        }

        public int XMin
        {
            get { return _xmin; }
            set { SetProperty(ref _xmin, value, PropertyNames.XMin); }
        }

        public int XMax
        {
            get { return _xmax; }
            set { SetProperty(ref _xmax, value, PropertyNames.XMax); }
        }

        public string Selection
        {
            get { return _selection; }
            set { SetProperty(ref _selection, value, PropertyNames.Selection); }
        }

        public string PauseMonitoring
        {
            get { return _pauseMonitoring; }
            set { SetProperty(ref _pauseMonitoring, value, PropertyNames.PauseMonitoring); }
        }

        public int LatestDeviceTime
        {
            get { return _latestDeviceTime; }
            set { SetProperty(ref _latestDeviceTime, value, PropertyNames.LatestDeviceTime); }
        }

        public bool IsRunning
        {
            get { return _isrunning; }
            set { SetProperty(ref _isrunning, value, PropertyNames.IsRunning); }
        }
        public DateTime LatestCalendarTime
        {
            get { return _latestCalendarTime; }
            set { SetProperty(ref _latestCalendarTime, value, PropertyNames.LatestCalendarTime); }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                SetProperty(ref _imagePath, value, PropertyNames.ImagePath);
                // ImagePath is announced again after SetProperty, so listeners hear of it even
                // when the same path is assigned again.
                InvokePropertyChanged(PropertyNames.ImagePath);
            }
        }

        public string AbsAvgLabel
        {
            get { return _absAvgLabel; }
            set { SetProperty(ref _absAvgLabel, value, PropertyNames.AbsAvgLabel); }
        }

       #endregion
       #region Methods

       public void TriggerApplyGraph()
       {
           // Lets listeners act on the current values without any field changing.
           InvokePropertyChanged(PropertyNames.ApplyGraph);
       }

       /// <summary>
       /// Matches the given name against the current limit names, which are set at run time;
       /// returns null when nothing matches or when the matching limit has no value yet. An empty
       /// name is no limit name, also where a limit of the graph has no tag.
       /// </summary>
       public string GetValueByLimitName(string name)
       {
           string value = null;
           if (string.IsNullOrEmpty(name))
           {
               return null;
           }
           // Checks run in the order window, high, low, warn, alarm, so when two limits share a
           // name the earlier one wins. The window and high checks both read _highLimitValue.
           if (name == WindowLimit)
           {
               value = WindowLimitValue;
           }
           else if (name == HighLimit)
           {
               value = HighLimitValue;
           }
           else if (name == LowLimit)
           {
               value = LowLimitValue;
           }
           else if (name == WarnLimit)
           {
               value = WarnLimitValue;
           }
           else if (name == AlarmLimit)
           {
               value = AlarmLimitValue;
           }
           return value;
       }

       #endregion
   }
}
