/*
 * Provides the view model behind the wizard's step-list display and the mapper that builds it from
 * layout info. WizardActionHandler assigns its step list to Steps on each tagged control, and the
 * setter raises a Steps change notification so that bound views redraw.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.Wizard.WizardStepControl
{
	/// <summary>
	/// Layout info.
	/// </summary>
	public class WizardStepControlInfo : FdtControlInfo
	{
		public WizardStepControlInfo()
		{
		}
	}

	/// <summary>
	///   ViewModel for the wizard step control
	/// </summary>
	public class WizardStepControlViewModel : ControlViewModel
	{
		public static class PropertyNames
		{
			public const string Steps = "Steps";
			public const string Label = "Label";
		}

		private List<WizardActionHandler.WizardStep> _steps;

		/// <summary>
		/// Holds the handler's own list, so state changes made there are visible here; the
		/// notification fires on every assignment, even of the same list.
		/// </summary>
		internal List<WizardActionHandler.WizardStep> Steps
		{
			get { return _steps; }
			set
			{
				_steps = value;
				InvokePropertyChanged(PropertyNames.Steps);
			}
		}

		public WizardStepControlViewModel()
		{
		}
	}

	/// <summary>
	/// Mapper of the WizardStepControlViewModel
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed: base class")]
	[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "Reviewed: xaml autoalso")]
	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed: base class")]
	internal class WizardStepControlViewModelMapper : ViewModelControlMapper<WizardStepControlInfo, ControlDataInfo, WizardStepControlViewModel>
	{
		/// <summary>
		/// Only layout attributes are mapped; Steps stays null until the wizard handler assigns it.
		/// </summary>
		public override WizardStepControlViewModel CreateViewModel(WizardStepControlInfo layoutInfo)
		{
			WizardStepControlViewModel mappedModel = new WizardStepControlViewModel();
			MapLayoutAttributes(mappedModel, layoutInfo);

			return mappedModel;
		}

		/// <summary>
		/// Nothing is taken from control data; steps arrive through the Steps property instead.
		/// </summary>
		public override void MapControlData(ControlDataInfo controlDataInfo, WizardStepControlViewModel controlViewModel)
		{
		}
	}
}
