/*
 * Holds the settings and the data series of a chart control and raises a change notification
 * through SetProperty for each of them. Series arrive one at a time through the write-only
 * GraphSeries property, which fills in missing X values from XColumns. It then stores or drops
 * each series by its tag in GraphData, which readers use to get all current series. It also sets
 * the X-axis label from the first series that carries one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DiagnosisUI.GenericGraphControl
{
    public class GenericGraphViewModel : ControlViewModel
    {
        private bool _anchor = false;
        private int _width = 700;
        private int _height = 300;
        private string _imageFileName;
        private string _imagePath;
        private bool _saveImage = false;
        /// <summary>
        /// The X limits and ExtendedZoomYMax stay NaN until they are assigned.
        /// </summary>
        private double _xMin = Double.NaN;
        private double _xMax = Double.NaN;
        private double _zoomOutYMax = Double.NaN;
        private bool _hideLegend = false;
        private string _xLabel = null;
        private string _xColumns = null;

        /// <summary>
        /// Sorted by series tag, so a series with an existing tag replaces the old one.
        /// </summary>
        protected SortedDictionary<string, GenericGraphSeries> _graphData = new SortedDictionary<string, GenericGraphSeries>();
        private GenericGraphSeries _graphSeries;

        private SeriesChartType _chartType = SeriesChartType.Line;

        public int Width
        {
            get { return _width; }
            set { SetProperty(ref _width, value, PropertyNames.Width); }
        }

        public int Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value, PropertyNames.Height); }
        }
        
        public string ImageFileName
        {
            get { return _imageFileName; }
            set { SetProperty(ref _imageFileName, value, PropertyNames.ImageFileName); }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set { SetProperty(ref _imagePath, value, PropertyNames.ImagePath); }
        }

        public bool SaveImage
        {
            get { return _saveImage; }
            set
            {
                // Resetting to false first means every assignment of true is a change from false,
                // even if the field was already true.
                SetProperty(ref _saveImage, false, PropertyNames.SaveImage);
                SetProperty(ref _saveImage, value, PropertyNames.SaveImage);
            }
        }

        public bool Anchor
        {
            get { return _anchor; }
            set { SetProperty(ref _anchor, value, PropertyNames.Anchor); }
        }

        public string XLabel
        {
            get { return _xLabel; }
            set { SetProperty(ref _xLabel, value, PropertyNames.XLabel); }
        }

        public string XColumns
        {
            get { return _xColumns; }
            set { SetProperty(ref _xColumns, value, PropertyNames.XColumns); }
        }

        public Double XMin
        {
            get { return _xMin; }
            set { SetProperty(ref _xMin, value, PropertyNames.XMin); }
        }

        public Double XMax
        {
            get { return _xMax; }
            set { SetProperty(ref _xMax, value, PropertyNames.XMax); }
        }

        public bool HideLegend
        {
            get { return _hideLegend; }
            set { SetProperty(ref _hideLegend, value, PropertyNames.HideLegend); }
        }

        /// <summary>
        /// The field and constant use different names, but the notification string matches this
        /// property's name.
        /// </summary>
        public Double ExtendedZoomYMax
        {
            get { return _zoomOutYMax; }
            set { SetProperty(ref _zoomOutYMax, value, PropertyNames.ZoomOutYMax); }
        }

        public SortedDictionary<String, GenericGraphSeries> GraphData
        {
            get { return _graphData; }
        }

        public GenericGraphSeries GraphSeries
        {
            set
            {
                // A series without its own X values takes the shared XColumns list. For example,
                // "a;b;c" gives three X values. Because StringSplitOptions.None is used, "a;;b"
                // also gives three, one of them empty.
                if (!value.HasX() && this.XColumns != null && this.XColumns.Length > 0)
                {
                    value.XValues = new System.Collections.ArrayList(this.XColumns.Split(new String[]{";"}, StringSplitOptions.None));

                    // Y values are padded with NaN to the X count only when at least one exists.
                    // For example, one Y value with three X values becomes the value followed by
                    // two NaN entries.
                    if (value.YValues.Count > 0)
                    {
                        while(value.YValues.Count < value.XValues.Count)
                        {
                            value.YValues.Add(float.NaN);
                        }
                    }
                }

                // A series that still has no Y or no X values is removed from GraphData, so an
                // empty series clears an earlier one with the same tag.
                if (value.YValues.Count == 0 || !value.HasX())
                {
                    if (_graphData.Keys.Contains(value.Tag))
                    {
                        _graphData.Remove(value.Tag);
                    }
                }
                else
                {
                    _graphData[value.Tag] = value;
                    // The series' own XLabel always wins. Its XUnit is used only while no label is
                    // set yet.
                    if (value.XLabel != null)
                    {
                        this.XLabel = value.XLabel;
                    }
                    else if (this.XLabel == null || this.XLabel.Length == 0)
                    {
                        this.XLabel = value.XUnit;
                    }
                }
                // Notification is raised for removed series too, so listeners see drops as well as
                // additions.
                this.SetProperty(ref _graphSeries, value, PropertyNames.GraphSeries);
                _graphSeries = value;
            }
        }

        /// <summary>
        /// Empties GraphData without raising any change notification.
        /// </summary>
        public void ClearGraphs()
        {
            _graphData.Clear();
        }

        public SeriesChartType ChartType
        {
            get { return _chartType; }
            set { SetProperty(ref _chartType, value, PropertyNames.ChartType); }
        }

        public static class PropertyNames
        {
            public const String Anchor = "Anchor";
            public const String Width = "Width";
            public const String Height = "Height";
            public const String XLabel = "XLabel";
            public const String XColumns = "XColumns";
            public const String XMin = "XMin";
            public const String XMax = "XMax";
            public const String HideLegend = "HideLegend";
            public const String ZoomOutYMax = "ExtendedZoomYMax";
            public const String ImageFileName = "ImageFileName";
            public const String ImagePath = "ImagePath";
            public const String SaveImage = "SaveImage";
            public const String GraphSeries = "GraphSeries";
            public const String ChartType = "ChartType";
        }
    }
}
