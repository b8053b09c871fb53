/*
 * Base for objects that hold a generic view's view model and the DtmUiViewModel, kept as protected
 * fields for subclasses.
 */
namespace SolviZa.DtmIntegration.Mapping
{
	using SydaRio.DtmManager.DtmUi.ViewModel;

	internal abstract class BaseLogicManager
	{
		protected GenericApplicationViewViewModel viewViewModel;
		protected DtmUiViewModel uiViewModel;

		public BaseLogicManager(GenericApplicationViewViewModel viewViewModel, DtmUiViewModel uiViewModel)
		{
			this.viewViewModel = viewViewModel;
			this.uiViewModel = uiViewModel;
		}
	}
}
