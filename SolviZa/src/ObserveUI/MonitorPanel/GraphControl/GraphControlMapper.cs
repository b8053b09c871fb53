/*
 * Builds a GraphControlViewModel from layout attributes and maps control data onto its Draw flag.
 */
using SolviZa.DtmIntegration.Mapping;
using System;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    class GraphControlMapper : ViewModelControlMapper<GraphControlInfo, ControlDataInfo, GraphControlViewModel>
    {
        public override GraphControlViewModel CreateViewModel(GraphControlInfo layoutInfo)
        {
            GraphControlViewModel viewModel = new GraphControlViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            viewModel.XLabel = layoutInfo.xLabel;
            viewModel.XTag = layoutInfo.xTag;
            // Convert.ToInt32 turns a missing attribute into 0, replacing the default of 10, and
            // throws FormatException on non-numeric text.
            viewModel.MaxPointCount = Convert.ToInt32(layoutInfo.maxPointCount);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, GraphControlViewModel controlViewModel)
        {
            // Only the exact, case-sensitive value "draw" yields true.
            controlViewModel.Draw = controlDataInfo.Value.Equals("draw");            
        }
    }
}
