/*
 * Base for all control mappers: it exposes the layout and view model types so callers can pick a
 * mapper, builds view models from layout entries and applies later control data. The non-generic
 * interface members cast their arguments to the generic types, so each mapper must get matching
 * layout and view model objects or the cast throws. Subclasses extend MapControlData and
 * MapLayoutAttributes by calling the base first.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;
using System.ComponentModel;
using System.Globalization;

namespace SolviZa.DtmIntegration.Mapping
{
  abstract class ViewModelControlMapper<TLayoutInfo, TControlInfo, TViewModel> : IViewModelControlMapper
    where TLayoutInfo : FdtControlInfo
    where TControlInfo : ControlDataInfo
    where TViewModel : ControlViewModel
  {
    public Type LayoutType
    {
      get { return typeof (TLayoutInfo); }
    }

    public Type ViewModelType
    {
      get { return typeof (TViewModel); }
    }

    public abstract TViewModel CreateViewModel(TLayoutInfo layoutInfo);
    
    ControlViewModel IViewModelControlMapper.CreateViewModel(FdtControlInfo fdtControlInfo)
    {
      return CreateViewModel((TLayoutInfo) fdtControlInfo);
    }

    public virtual void MapControlData(TControlInfo controlDataInfo, TViewModel controlViewModel)
    {
      if (controlDataInfo.EnabledSpecified)
      {
        // Enabled and Label change only when the data carries them; the layout sets ReadOnly as
        // the inverse of its own Enabled flag, while this sets Enabled.
        controlViewModel.Enabled = controlDataInfo.Enabled;
      }

      if (controlDataInfo.Label != null)
      {
        controlViewModel.Label = controlDataInfo.Label;
      }
    }
    
    void IViewModelControlMapper.MapControlData(ControlDataInfo controlDataInfo, ControlViewModel controlViewModel)
    {
      MapControlData((TControlInfo) controlDataInfo, (TViewModel) controlViewModel);
    }

    protected IValidator CreateValidator(ValidatorInfo validatorInfo)
    {

      if (validatorInfo == null)
      {
        return null;
      }

      IValidator validator = null;
      
      if (validatorInfo.Type == "numericRange")
      {
        var min = Convert.ToInt64(validatorInfo.Min );
        var max = Convert.ToInt64(validatorInfo.Max );
        // Integer ranges use whole-number bounds; Convert turns a null Min or Max into 0.
        validator = new ValidatorNumericRangeSigned(min, max);
      }
      else if (validatorInfo.Type == "numericRange_double")
      {
        double min = Convert.ToDouble(validatorInfo.Min, NumberFormatInfo.InvariantInfo);
        double max = Convert.ToDouble(validatorInfo.Max, NumberFormatInfo.InvariantInfo);
        // Double bounds are read with invariant culture, so 1.5 needs a dot, and rounded to two
        // places, so 3.14159 becomes 3.14.
        validator = new ValidatorNumericRangeDouble(Math.Round(min, 2), Math.Round(max, 2));
      }

      // Any other Type string leaves the validator null.
      return validator;
    }

        protected virtual void MapLayoutAttributes(TViewModel controlViewModel, TLayoutInfo fdtControlInfo)
        {
            controlViewModel.Tag = fdtControlInfo.Tag;
            controlViewModel.ReadOnly = !fdtControlInfo.Enabled;
            controlViewModel.Label = fdtControlInfo.Label;
            if (fdtControlInfo.Location != null)
            {
                var scaleFactor = Theme.Constants.ScaleFactor();
                controlViewModel.Column = fdtControlInfo.Location.Column;
                // Positions are scaled like sizes, divided by the theme scale factor and rounded
                // up, while Column and NewRow are copied unchanged; without a Location none of
                // these four fields are touched.
                controlViewModel.LocationX = (int)Math.Ceiling(fdtControlInfo.Location.LocationX / scaleFactor);
                controlViewModel.LocationY = (int)Math.Ceiling(fdtControlInfo.Location.LocationY / scaleFactor);
                controlViewModel.NewRow = fdtControlInfo.Location.NewRow;
            }
        }
    }
}
