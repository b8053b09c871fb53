/*
 * Builds a trend graph view model from its layout description and then feeds it incoming parameter
 * data. CreateViewModel copies the tags of the limit parameters, so it must run before
 * MapControlData, which compares each data item's Tag with those tags and with the control's own
 * Tag. Limit data only stores a value. Data for the control's own tag updates the unit, trend
 * range, statistics and state from XML attributes, and asks for a redraw once a full set of
 * statistics is present.
 */
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using System;
using System.Globalization;

namespace SolviZa.DiagnosisUI.TrendGraphControl
{
    internal class TrendGraphMapper : ViewModelControlMapper<TrendGraphInfo, ControlDataInfo, TrendGraphViewModel>
    {
        public override TrendGraphViewModel CreateViewModel(TrendGraphInfo layoutInfo)
        {
            var viewModel = new TrendGraphViewModel();

            MapLayoutAttributes(viewModel, layoutInfo);
            // These are parameter tags, not values; MapControlData matches incoming data against
            // them to fill the matching limit value properties.
            viewModel.HighLimit = layoutInfo.HighLimit;
            viewModel.LowLimit = layoutInfo.LowLimit;
            viewModel.WindowLimit = layoutInfo.WindowLimit;
            viewModel.WarnLimit = layoutInfo.WarnLimit;
            viewModel.AlarmLimit = layoutInfo.AlarmLimit;
            viewModel.AbsAvgLabel = layoutInfo.LabelAvg;

            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, TrendGraphViewModel controlViewModel)
        {
            // The branches are tried in this order and the first matching tag wins, so a tag
            // shared by a limit and the control itself is treated only as that limit.
            if (controlDataInfo.Tag == controlViewModel.WindowLimit)
            {
                controlViewModel.WindowLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.HighLimit)
            {
                controlViewModel.HighLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.LowLimit)
            {
                controlViewModel.LowLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.WarnLimit)
            {
                controlViewModel.WarnLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.AlarmLimit)
            {
                controlViewModel.AlarmLimitValue = controlDataInfo.Value;
            }
            else if (controlDataInfo.Tag == controlViewModel.Tag)
            {
                base.MapControlData(controlDataInfo, controlViewModel);
                controlViewModel.Unit = controlDataInfo.Unit;

                // Without extra XML attributes, only the base mapping and the unit apply, and no
                // redraw is requested.
                if (controlDataInfo.XAttributes != null)
                {
                    // hasNewGraphData records whether this update carried min, max or avg;
                    // stateParseFailed records a malformed timestamp or running flag and
                    // suppresses the redraw for this update.
                    bool hasNewGraphData = false;
                    bool stateParseFailed = false;
                    foreach (System.Xml.XmlAttribute attribute in controlDataInfo.XAttributes)
                    {
                        // Attribute names are matched exactly, including case; unknown names are
                        // ignored.
                        if (attribute.Name.Equals("trend-resolution"))
                        {
                            int value = -1;
                            // TryParse writes 0 to value when parsing fails, so the -1 default
                            // never survives; an unparsable resolution becomes 0 and blocks the
                            // redraw check below.
                            int.TryParse(attribute.Value, out value);
                            controlViewModel.Resolution = value;
                        }
                        else if (attribute.Name.Equals("trend-xmin"))
                        {
                            int value = -1;
                            int.TryParse(attribute.Value, out value);
                            controlViewModel.XMin = value;
                        }
                        else if (attribute.Name.Equals("trend-xmax"))
                        {
                            int value = -1;
                            int.TryParse(attribute.Value, out value);
                            controlViewModel.XMax = value;
                        }
                        else if (attribute.Name.Equals("trend-min"))
                        {
                            // Statistics are kept as strings and stay on the view model between
                            // updates.
                            controlViewModel.Min = attribute.Value;
                            hasNewGraphData = true;
                        }
                        else if (attribute.Name.Equals("trend-max"))
                        {
                            controlViewModel.Max = attribute.Value;
                            hasNewGraphData = true;
                        }
                        else if (attribute.Name.Equals("trend-avg"))
                        {
                            controlViewModel.Avg = attribute.Value;
                            hasNewGraphData = true;
                        }
                        else if (attribute.Name.Equals("trend-imagepath"))
                        {
                            controlViewModel.ImagePath = attribute.Value;
                        }
                        else if (attribute.Name.Equals("latest-time-calendar"))
                        {
                            try
                            {
                                // The calendar time is a day count from the OLE Automation epoch,
                                // parsed in invariant culture, with the fraction giving the time
                                // of day, so a fraction of 0.25 adds six hours.
                                var calendarValue = Double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                controlViewModel.LatestCalendarTime = DateTime.FromOADate(calendarValue);
                            }
                            catch (FormatException)
                            {
                                stateParseFailed = true;
                            }
                        }
                        else if (attribute.Name.Equals("latest-time-device"))
                        {
                            try
                            {
                                controlViewModel.LatestDeviceTime = Int32.Parse(attribute.Value);
                            }
                            catch (FormatException)
                            {
                                stateParseFailed = true;
                            }
                        }
                        else if (attribute.Name.Equals("trend-isrunning"))
                        {
                            try
                            {
                                // Boolean.Parse accepts True or False in any letter case and
                                // ignores surrounding whitespace.
                                controlViewModel.IsRunning = Boolean.Parse(attribute.Value);
                            }
                            catch (FormatException)
                            {
                                stateParseFailed = true;
                            }
                        }
                    }
                    // Min, max and avg need not all arrive in this update. If earlier updates set
                    // them and a resolution above 0, a message carrying only trend-avg still
                    // triggers the redraw, whereas one carrying only trend-resolution does not.
                    if (hasNewGraphData && !stateParseFailed && !string.IsNullOrEmpty(controlViewModel.Min) && !string.IsNullOrEmpty(controlViewModel.Max) && !string.IsNullOrEmpty(controlViewModel.Avg) && controlViewModel.Resolution > 0)
                    {
                        controlViewModel.TriggerApplyGraph();
                    }
                }
            }
        }
    }
}
