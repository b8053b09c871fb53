/*
 * Keeps the offline test parameters control in step with the offline test type combo box: the
 * constructor finds both controls by Tag and subscribes to the combo box, and each change of its
 * Value is copied across.
 */
namespace SolviZa.DtmIntegration.Mapping
{
	using System.Linq;
	using System.ComponentModel;
	using SolviZa.DiagnosisUI.OfflineTestParametersControl;
	using SydaRio.DtmManager.DtmUi.ViewModel;

	internal class OfflineTestResultsLogicManager : BaseLogicManager
	{
		private OfflineTestParametersViewModel executedTestParametersViewModel;

		public OfflineTestResultsLogicManager(GenericApplicationViewViewModel viewViewModel, DtmUiViewModel uiViewModel)
			: base(viewViewModel, uiViewModel)
		{
			// First throws if no control has the tag; a control of another type yields null here.
			executedTestParametersViewModel = viewViewModel.Controls.Where(c => c.Tag == "offlineExecutedTestParameters").First() as OfflineTestParametersViewModel;
			ComboBoxControlViewModel testType = viewViewModel.Controls.Where(c => c.Tag == "offlineTestType").First() as ComboBoxControlViewModel;

			testType.PropertyChanged += SelectedTestTypeChanged;
		}

		void SelectedTestTypeChanged(object sender, PropertyChangedEventArgs e)
		{
			// A null name means all properties changed.
			if (e.PropertyName == null || e.PropertyName == "Value")
			{
				var testType = sender as ComboBoxControlViewModel;
				executedTestParametersViewModel.TestType = testType.Value;
				testType.Modified = false;
			}
		}
	}
}
