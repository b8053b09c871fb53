using System;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.StatusBitControl
{
    /// <summary>
    /// Defines the Status bit View mapper. used to map the Layour Information provided by the 
    /// Wizard ( according to the XML layout ) to the View Model
    /// Call the CreateViewModel First, this will create the view Model and Map the Layout attributes
    /// Then when the data is set the Control data is set
    /// </summary>
    internal class StatusBitControlViewModelMapper : ViewModelControlMapper<StatusBitControlInfo, ControlDataInfo, StatusBitControlViewModel>
    {
        #region Constructor

        /// <summary>
        /// Creates a View Model Object
        /// </summary>
        /// <param name="layoutInfo">Layout Information of the View Model</param>
        /// <returns></returns>
        public override StatusBitControlViewModel CreateViewModel(StatusBitControlInfo layoutInfo)
        {
            //Create a new instance of the Status Control View Model
            var viewModel=new StatusBitControlViewModel();

            //Map the layout Atributes
            this.MapLayoutAttributes(viewModel,layoutInfo);

            return viewModel;
        }
        #endregion

        #region Implementation of Abstract Methods

        /// <summary>
        /// Maps the Control Data information to the View Model.
        /// Converts Control Data Info passed, converting to the viewModel
        /// </summary>
        /// <param name="controlDataInfo"></param>
        /// <param name="controlViewModel"></param>
        public override void MapControlData(ControlDataInfo controlDataInfo, StatusBitControlViewModel controlViewModel)
        {
            //check the Tag, only the specific tag are allowed
            if (controlDataInfo.Tag != controlViewModel.Tag)
            {
                // Data meant for other tags is ignored, so the control keeps its current value.
                return;
            }

            // Parse from a specified string to a boolean.
            bool bitSet;
            // bool.TryParse accepts only "true" or "false", in any letter case, with surrounding
            // whitespace allowed. Values such as "1", null or empty fall through to the else
            // branch.
            if (bool.TryParse(controlDataInfo.Value, out bitSet))
            {
                //Map the valid Control Value to the View Model
                controlViewModel.BitSet = bitSet;
            }
            else
            {//If not able to set the bit shared send a false status to view Model
                // Unparseable values turn the lamp off rather than leaving the old state.
                controlViewModel.BitSet = false;
            }
        }

        #endregion
    }
}
