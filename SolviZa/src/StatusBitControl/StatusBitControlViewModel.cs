using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.StatusBitControl
{
    /// <summary>
    /// View model Element used .
    /// </summary>
    public class StatusBitControlViewModel : ControlViewModel
    {
        #region Property Names

        /// <summary>
        /// Property Names cached to avoid magic strings.
        /// </summary>
        public static class PropertyNames
        {
            public const string BitSet = "BitSet";
        }

        #endregion
        #region Private Data

        private bool _bitSet;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the status bit is set.
        /// </summary>
        public bool BitSet
        {
            get { return _bitSet; }

            // SetProperty raises PropertyChanged with this name, which the UI compares against to
            // decide whether to refresh the lamp.
            set { SetProperty(ref _bitSet, value, PropertyNames.BitSet); }
        }

        #endregion

    }
}
