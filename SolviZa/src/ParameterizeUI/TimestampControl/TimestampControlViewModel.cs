using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.TimestampControl
{
    /// <summary>
    /// The view model for <see cref="Theme.TimestampControl">timestamp control</see>.
    /// </summary>
    public class TimestampControlViewModel : ControlViewModel
    {
        ////*********************************************
        //// Property Change Constants
        ////*********************************************

        /// <summary>
        /// Defines property names that can be used with Binding.
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>
            /// The name passed to SetProperty, so it must match the Timestamp property name used by
            /// bindings.
            /// </summary>
            public const string Timestamp = "Timestamp";
        }

        private string _timestamp;

        ////*********************************************
        //// Public Properties
        ////*********************************************

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        public string Timestamp
        {
            get { return _timestamp; }
            // SetProperty stores the value and raises change notification under
            // PropertyNames.Timestamp.
            set { SetProperty(ref _timestamp, value, PropertyNames.Timestamp); }
        }

        ////*********************************************
        //// Constructors
        ////*********************************************

        /// <summary>
        /// Initializes a new instance of the <see cref="TimestampControlViewModel"/> class.
        /// </summary>
        public TimestampControlViewModel()
        {
        }
    }
}
