/*
 * Adds the fields common to parameter controls on top of the base mapper: at creation it sets
 * tooltip and unit from the layout, and on each data update it applies value, unit, state flags,
 * semantic error, tooltip and visibility. Each data field is copied only when present or flagged
 * as specified, so absent fields leave the earlier view model state unchanged.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DtmIntegration.Mapping
{
  abstract class ParameterControlDataMapper<TLayoutInfo, TControlInfo, TViewModel> : ViewModelControlMapper<TLayoutInfo, TControlInfo, TViewModel>
    where TLayoutInfo : FdtParameterControlInfo
    where TControlInfo : ControlDataInfo
    where TViewModel : ParameterControlViewModel
  {
    public override void MapControlData(TControlInfo controlDataInfo, TViewModel controlViewModel)
    {
      // first map base
      base.MapControlData(controlDataInfo, controlViewModel);

      // map additional attributes
      if (controlDataInfo.Value != null)
      {
        controlViewModel.ApplyValueFromString(controlDataInfo.Value);
      }

            if (controlDataInfo.Unit != null)
            {
                if (controlDataInfo.Unit == "C" || controlDataInfo.Unit == "F")
                {
                    // A bare C or F gets a degree sign, so C is shown as °C; the input object
                    // itself is changed, and a second pass over it sees °C and adds nothing more.
                    controlDataInfo.Unit = "°"+ controlDataInfo.Unit;
                }
                controlViewModel.Unit = controlDataInfo.Unit;
            }  
     

      if (controlDataInfo.ModifiedSpecified)
      {
        controlViewModel.Modified = controlDataInfo.Modified;
      }

      if (controlDataInfo.RefreshingSpecified)
      {
        controlViewModel.Refreshing = controlDataInfo.Refreshing;
      }

      if (controlDataInfo.AvailableSpecified)
      {
        controlViewModel.Available = controlDataInfo.Available;
      }

      if (controlDataInfo.SemanticError != null)
      {
        controlViewModel.SemanticError = controlDataInfo.SemanticError;
      }

      if (controlDataInfo.Tooltip != null)
      {
        controlViewModel.Tooltip = controlDataInfo.Tooltip;
      }

      if(controlDataInfo.VisibleSpecified)
      {
        controlViewModel.Visible = controlDataInfo.Visible;
      }
    }

    protected override void MapLayoutAttributes(TViewModel controlViewModel, TLayoutInfo fdtControlInfo)
    {
      base.MapLayoutAttributes(controlViewModel, fdtControlInfo);
      controlViewModel.Tooltip = fdtControlInfo.Tooltip;
      // Unlike the data path, tooltip and unit are assigned here even when null.
      controlViewModel.Unit = fdtControlInfo.Unit;
    }
  }
}
