/*
 * Maps monitor-panel graph layout and data onto a GraphControlViewModel. The layout sets the label
 * and the point limit. Data updates only toggle drawing, and only for the matching tag.
 */
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    class GraphControlMapper : ViewModelControlMapper<GraphControlInfo, ControlDataInfo, GraphControlViewModel>
    {
        public override GraphControlViewModel CreateViewModel(GraphControlInfo layoutInfo)
        {
            GraphControlViewModel viewModel = new GraphControlViewModel();
            MapLayoutAttributes(viewModel,layoutInfo);
            viewModel.XLabel = layoutInfo.xLabel;
            // A missing attribute converts to 0 and replaces the default of 10. A non-numeric
            // value makes Convert.ToInt32 throw.
            viewModel.MaxPointCount = System.Convert.ToInt32(layoutInfo.maxPointCount);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, GraphControlViewModel controlViewModel)
        {
            // The static String.Equals compares the tags without calling a method on either of
            // them, so null tags do not throw at this point.
            if (System.String.Equals(controlDataInfo.Tag,controlViewModel.Tag))
            {
                // Draw is set true only for the exact value "draw". Any other value assigns false.
                controlViewModel.Draw = controlDataInfo.Value.Equals("draw");
            }
        }
    }
}
