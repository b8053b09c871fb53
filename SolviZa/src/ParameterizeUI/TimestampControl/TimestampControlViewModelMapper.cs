using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ParameterizeUI.TimestampControl
{
    /// <summary>
    /// Maps XML data to a new <see cref="TimestampControlViewModel">view model for the timestamp control</see>.
    /// </summary>
    class TimestampControlViewModelMapper : ViewModelControlMapper<TimestampControlInfo, ControlDataInfo, TimestampControlViewModel>
    {
        ////*********************************************
        //// Methods
        ////*********************************************

        /* ViewModel Methods */

        /// <summary>
        /// Creates the view model that will be used in the view.
        /// </summary>
        /// <param name="layoutInfo">The control layout information.</param>
        /// <returns>A <see cref="TimestampControlViewModel">timestamp control view model</see>.</returns>
        public override TimestampControlViewModel CreateViewModel(TimestampControlInfo layoutInfo)
        {
            // Only the layout attributes are mapped here; Timestamp stays null until
            // MapControlData supplies a device value.
            TimestampControlViewModel viewModel = new TimestampControlViewModel();

            //map the layout attributes to the view model
            this.MapLayoutAttributes(viewModel, layoutInfo);
            
            return viewModel;
        }

        /* ControlDataInfo Methods */

        /// <summary>
        /// Maps the control data information and raw values into the control.
        /// </summary>
        /// <param name="controlDataInfo">The control data.</param>
        /// <param name="controlViewModel">The control view model.</param>
        public override void MapControlData(ControlDataInfo controlDataInfo, TimestampControlViewModel controlViewModel)
        {
            // The raw value is passed through as text, with no parsing or formatting, so any
            // string the device sends is shown as is.
            controlViewModel.Timestamp = controlDataInfo.Value;
        }
    }
}
