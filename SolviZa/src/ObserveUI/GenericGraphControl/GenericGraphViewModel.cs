/*
 * Holds the settings and plotted series of a generic graph control, and each property raises a
 * change notification under the name listed in PropertyNames. Series arrive one at a time through
 * the write-only GraphSeries property. That setter fills missing X values from XColumns, stores
 * plottable series in GraphData keyed by tag and drops the others, then announces the series it
 * received. Because GraphData is a SortedDictionary, series are ordered by their tag string, and a
 * series sent again under the same tag replaces the earlier one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.GenericGraphControl
{
    public class GenericGraphViewModel : ControlViewModel
    {
        #region Private properties
        /// <summary>
        /// The default size is 700 by 300 until Width and Height are set.
        /// </summary>
        int _width = 700;
        int _height = 300;

        bool _anchor;
        /// <summary>
        /// Starts as NaN until ExtendedZoomYMax is assigned.
        /// </summary>
        double _zoomOutYMax = double.NaN;
        string _imageFileName;
        string _imagePath;
        bool _saveImage;

        string _xLabel;
        string _xColumns;
        double _xMax;

        SortedDictionary<string, GenericGraphSeries> _graphData = new SortedDictionary<string, GenericGraphSeries>();
        private GenericGraphSeries _graphSeries;
        #endregion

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
            // Resetting to false before storing the value turns every assignment of true into a
            // transition from false, even when the flag was already true.
            set
            {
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

        public double XMax
        {
            get { return _xMax; }
            set { SetProperty(ref _xMax, value, PropertyNames.XMax); }
        }

        public double ExtendedZoomYMax
        {
            get { return _zoomOutYMax; }
            set { SetProperty(ref _zoomOutYMax, value, PropertyNames.ZoomOutYMax); }
        }

        /// <summary>
        /// The dictionary itself is exposed, so callers see the later changes that GraphSeries
        /// makes to it.
        /// </summary>
        public SortedDictionary<string, GenericGraphSeries> GraphData
        {
            get { return _graphData; }
        }
		
		public GenericGraphSeries GraphSeries
        {
            set
            {
                // XColumns is a semicolon-separated list of X values for series that have none of
                // their own. With XColumns "a;b;c" and Y values 1 and 2, the series gets X a, b, c
                // and Y 1, 2, NaN.
                if (!value.HasX() && this.XColumns != null && XColumns.Length > 0)
                {
                    value.XValues = new ArrayList(this.XColumns.Split(new[] {";"}, System.StringSplitOptions.None));
                    // Padding applies only to series that already have Y values; an empty series
                    // stays empty and is removed below.
                    if (value.YValues.Count > 0)
                    {
                        while (value.YValues.Count < value.XValues.Count)
                        {
                            value.YValues.Add(float.NaN);
                        }
                    }
                }

                // When axis values are null or the number of the Y-values is zero then
                // generic graph cannot plot such graph. Remove that from the sorted
                // dictionary.
                if (value.YValues.Count == 0 || !value.HasX())
                {
                    // Only a tag already present is removed; a new unplottable series just never
                    // enters the dictionary.
                    if (_graphData.Keys.Contains(value.Tag))
                    {
                        _graphData.Remove(value.Tag);
                    }

                }
                else
                {
                    _graphData[value.Tag] = value;
                    // While XLabel is empty, it is taken from the XUnit of the next series that
                    // gets stored.
                    if (this.XLabel == null || this.XLabel.Length == 0)
                    {
                        this.XLabel = value.XUnit;
                    }
                }

                // The change is raised for removed series too, so listeners hear about every
                // series that is sent, whether or not it is plotted.
                SetProperty(ref _graphSeries, value, PropertyNames.GraphSeries);
                _graphSeries = value;
            }
		}

        public static class PropertyNames
        {
             public const string Anchor = "Anchor";
             public const string Width = "Width";
             public const string Height = "Height";
             public const string XLabel = "XLabel";
             public const string XColumns = "XColumns";
             public const string XMax = "XMax";
            /// <summary>
            /// The constant's name differs from its value, and the value matches the property name
            /// ExtendedZoomYMax.
            /// </summary>
            public const string ZoomOutYMax = "ExtendedZoomYMax";
            public const string ImageFileName = "ImageFileName";
            public const string ImagePath = "ImagePath";
            public const string SaveImage = "SaveImage";
            public const string GraphSeries = "GraphSeries";

        }
    }
}
