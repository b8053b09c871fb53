/*
 * Turns trend layout and control data into a TrendViewModel. CreateViewModel copies axis limits,
 * unit and tag names from the layout. Those tags then decide, for each incoming ControlDataInfo,
 * whether it sets the high limit, sets the reference value, or goes to the base mapper as graph
 * data. X positions for period series are generated from fixed index ranges. The layout mapping
 * must run before any data is mapped.
 */
using System.Collections;
using SolviZa.Common;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.XmlEntities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SolviZa.DiagnosisUI.TrendControl
{
    class TrendMapper : GenericGraphMapper<TrendInfo, ControlDataInfo, TrendViewModel>
    {

        public override TrendViewModel CreateViewModel(TrendInfo layoutInfo)
        {
            var viewModel = new TrendViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }
        public override ArrayList ExtractXValues(ControlDataInfo controlDataInfo, TrendViewModel controlViewModel)
        {
            string xData = "";
            // Each period gets its own index range, newest first, with one unused index between
            // neighbours: years 29..0, months 42..31, days 73..44, hours 98..75. A tag matching
            // none of them leaves xData empty.
            if (controlDataInfo.Tag.Equals(controlViewModel.YearsTag))
            {
                xData = CreateTrendXData(0, 29);
            }
            else if (controlDataInfo.Tag.Equals(controlViewModel.MonthsTag))
            {
                xData = CreateTrendXData(31, 42);
            }
            else if (controlDataInfo.Tag.Equals(controlViewModel.DaysTag))
            {
                xData = CreateTrendXData(44, 73);
            }
            else if (controlDataInfo.Tag.Equals(controlViewModel.HoursTag))
            {
                xData = CreateTrendXData(75, 98);
            }
            var values = Conversion.DelimitedStringToFloatList(xData, ";");
            // Parse values to ArrayList 
            return new ArrayList(values);
        }

        public override List<float> ExtractYValues(ControlDataInfo controlDataInfo, TrendViewModel controlViewModel)
        {
            // Y values are the semicolon-separated numbers in Value, in the order they were sent.
            return Conversion.DelimitedStringToFloatList(controlDataInfo.Value, ";");
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, TrendViewModel controlViewModel)
        {
            double value;
            if (controlDataInfo.Tag.Equals(controlViewModel.HighLimitTag))
            {
                // A value that fails to parse keeps the previous high limit. Enabled is taken only
                // when the XML carried it, as EnabledSpecified shows.
                if (Conversion.ParseFloat(controlDataInfo.Value, out value))
                {
                    controlViewModel.HighLimit = value;
                }
                if (controlDataInfo.EnabledSpecified)
                {
                    controlViewModel.HighLimitEnabled = controlDataInfo.Enabled;
                }
            }
            else if (controlDataInfo.Tag.Equals(controlViewModel.RefTag))
            {
                if (Conversion.ParseFloat(controlDataInfo.Value, out value))
                {
                    controlViewModel.Ref = value;
                }
            }
            else
            {
                // Any other tag is handed to the base mapper.
                base.MapControlData(controlDataInfo, controlViewModel);
            }
        }

        protected override void MapLayoutAttributes(TrendViewModel viewModel, TrendInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);
            // Get Max and min values and convert those
            double yMax;
            double yMin;
            // Parsing uses the invariant culture, so the layout must write decimals with a point.
            // A missing or unparsable value keeps the view model default: YMax NaN, YMin 0.
            if (double.TryParse(layoutInfo.YMax, NumberStyles.Any, CultureInfo.InvariantCulture, out yMax))
                viewModel.YMax = yMax;
            if (double.TryParse(layoutInfo.YMin, NumberStyles.Any, CultureInfo.InvariantCulture, out yMin))
                viewModel.YMin = yMin;

            viewModel.YUnit = layoutInfo.YUnit;

            // The tags are stored on the view model because MapControlData and ExtractXValues
            // compare incoming tags against them.
            viewModel.RefTag = layoutInfo.refTag;
            viewModel.HighLimitTag = layoutInfo.highLimitTag;

            viewModel.HoursTag = layoutInfo.hoursTag;
            viewModel.DaysTag = layoutInfo.daysTag;
            viewModel.MonthsTag = layoutInfo.monthsTag;
            viewModel.YearsTag = layoutInfo.yearsTag;
        }

        private string CreateTrendXData(int oldest, int newest)
        {
            string xData = "";
            // Counts down from newest to oldest and adds ';' before every number but the first.
            // For example, CreateTrendXData(75, 98) gives "98;97;...;75", which is 24 values.
            for (int i = newest; i >= oldest; i--)
            {
                if (i != newest)
                {
                    xData += ";";
                }
                xData += i.ToString();
            }
            return xData;
        }
    }
}
