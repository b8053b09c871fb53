/*
 * Turns a trend graph layout entry into a TrendGraphViewModel and then fills that view model from
 * data items. CreateViewModel builds the view model once. It maps the common layout attributes and
 * copies the three limit tag strings. MapControlData runs for each data item and copies whatever
 * "trend-" attributes the item carries. When the item's tag matches one of the stored limit tags,
 * it also copies the item's value into the matching limit value. CreateViewModel has to run first,
 * because the tag matching relies on the tags it stored.
 */
using System;
using System.Linq;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using System.Xml;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.ObserveUI.TrendGraphControl;


namespace SolviZa.ObserveUI.TrendGraphControl
{
    /// <summary>
    /// The trend graph control mapper when viewmodel-mapping is used for the implementation.
    /// </summary>
    internal class TrendGraphMapper : ViewModelControlMapper<TrendGraphInfo, ControlDataInfo, TrendGraphViewModel>
    {
        #region Public methods

        /// <summary>
        /// Creates a TrendGraphViewModel object and fills it with information from the XML-derived TrendGraphInfo object.
        /// </summary>
        /// <param name="layoutInfo"></param>
        /// <returns>TrendGraphViewModel object</returns>
        public override TrendGraphViewModel CreateViewModel(TrendGraphInfo layoutInfo)
        {
            // A new view model is created on every call, and the mapper keeps nothing between
            // calls.
            TrendGraphViewModel viewModel = new TrendGraphViewModel();

            // The base mapper's MapLayoutAttributes handles the attributes shared by all controls;
            // only the trend-graph-specific ones are set below.
            this.MapLayoutAttributes(viewModel, layoutInfo);

            // These are tag names, not values: they identify the data items whose values
            // MapControlData later stores in HighLimitValue, LowLimitValue and WindowLimitValue.
            viewModel.HighLimit = layoutInfo.HighLimit;
            viewModel.LowLimit = layoutInfo.LowLimit;
            viewModel.WindowLimit = layoutInfo.WindowLimit;
            
            return viewModel;
        }

        /// <summary>
        /// Assigns values from the xml attributes to the corresponding viewModel properties.
        /// </summary>
        /// <param name="controlDataInfo">Info object, which contains data from the xml file.</param>
        /// <param name="controlViewModel">Viewmodel object, which contains the information to be displayed on screen.</param>
        public override void MapControlData(ControlDataInfo controlDataInfo, TrendGraphViewModel controlViewModel)
        {
            // When XAttributes is null this block is skipped and only the tag matching below runs.
            // An attribute missing from an item leaves its view-model property untouched, so a
            // value set from an earlier item stays in place.
            if (controlDataInfo.XAttributes != null)
            {
                // Names are compared exactly and case-sensitively. Exists guards the Find call,
                // which returns null when nothing matches, so reading Value is only done on a real
                // attribute. If a name appears twice, the first occurrence is used; the same
                // pattern repeats for each of the twelve names.
                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-time")))
                {
                    controlViewModel.Time = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-time")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-lastPointTime")))
                {
                    controlViewModel.LastPointTime = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-lastPointTime")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-resolution")))
                {
                    controlViewModel.Resolution = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-resolution")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-xmin")))
                {
                    controlViewModel.XMin = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-xmin")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-xmax")))
                {
                    controlViewModel.XMax = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-xmax")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-unit")))
                {
                    controlViewModel.Unit = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-unit")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-title")))
                {
                    controlViewModel.Title = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-title")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-selection")))
                {
                    controlViewModel.Selection = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-selection")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-min")))
                {
                    controlViewModel.Min = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-min")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-max")))
                {
                    controlViewModel.Max = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-max")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-avg")))
                {
                    controlViewModel.Avg = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-avg")).Value;
                }

                if (Array.Exists<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-imagepath")))
                {
                    controlViewModel.ImagePath = Array.Find<XmlAttribute>(controlDataInfo.XAttributes, attr => attr.Name.Equals("trend-imagepath")).Value;
                }
            }

            // Tags are compared as string values. Because this is an if/else-if chain, an item
            // sets at most one limit, and the window limit is tested first. If windowLimit and
            // highLimit name the same tag, only WindowLimitValue is set. A limit absent from the
            // layout is null and therefore matches an item whose Tag is also null.
            if(controlDataInfo.Tag == controlViewModel.WindowLimit)
            {
                controlViewModel.WindowLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.HighLimit)
            {
                // Example: with layout highLimit="HL1", a data item with Tag "HL1" and Value "80"
                // sets HighLimitValue to "80", copied as is with no conversion here.
                controlViewModel.HighLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.LowLimit)
            {
                controlViewModel.LowLimitValue = controlDataInfo.Value;
            }
            
        }

        #endregion
    }
}
