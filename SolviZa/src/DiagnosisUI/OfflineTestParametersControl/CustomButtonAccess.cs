/*
 * Keeps a single list of custom button view models in static state that all callers share through
 * Set and Get.
 */
using System.Collections.Generic;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DiagnosisUI.OfflineTestParametersControl
{
    public static class CustomButtonAccess
    {
        private static List<ActionAreaCustomButtonViewModel> _customButtons;

        /// <summary>
        /// Returns null before any Set call.
        /// </summary>
        public static List<ActionAreaCustomButtonViewModel> Get()
        {
            return _customButtons;
        }

        public static void Set(List<ActionAreaCustomButtonViewModel> value)
        {
            _customButtons = value;
        }
    }
}
