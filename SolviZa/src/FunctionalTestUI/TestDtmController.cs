/*
 * Extends the base DTM controller for a functional test screen. Control edits and test-driven
 * writes go to the DTM as set-value item keys, and DTM traffic is echoed into two text controls.
 * OnControlValueChanged writes a value, then passes the DTM's data-set item back through UpdateUi
 * as view data. OnUpdateUi lets the base handle the update first, then finds the "testResults" and
 * "uiUpdates" controls once, caches them in fields, and appends text to them. GetLayoutFromDtm
 * reads layout XML under this class's item key and builds the navigation and application-area view
 * models, with UpdatingFromDtm set for the whole read.
 */
namespace SolviZa.FunctionalTestUI
{
	using System;
	using System.Text;
    using System.Xml.Serialization;
    using SydaRio.DtmManager.DtmUi.ViewModel;
	using SolviZa.DtmIntegration;
	using SolviZa.DtmIntegration.XmlEntities;
	using SolviZa.Exceptions;
	using Jigfdt.Fdt100;
	using SolviZa.DtmIntegration.Mapping;
	using SolviZa.Theme;
	using SydaRio.DtmManager.DtmUi.WinFormsControls;
	using SolviZa.FdtActiveX;

	/// <summary>
	/// DtmController containing specific functionality for the 'Functional Test' UI demonstration.
	/// </summary>
	internal class TestDtmController : DtmController
	{		
		/// <summary>
		/// Filled on the first OnUpdateUi call if the tag lookup returns an array; while it is
		/// still null, the lookup is repeated on each call.
		/// </summary>
		private ControlViewModel _resultControlViewModel = null;
		private ControlViewModel _uiUpdateControlViewModel = null;

		#region ItemKeys protocol extensions

		/// <summary>
		/// Layout is requested under this key instead of the base controller's key.
		/// </summary>
		protected override string ItemKeyLayoutDesc
		{
			get { return "LayoutDescriptionFunctionalTest"; }
		}

		#endregion

		public TestDtmController(IDtm dtm, DtmUiViewModel viewModel, ViewModelMapper viewModelMapper, TextResources textResources, string invokeId, AdvancedApplicationArea2 advancedAppArea, ActionArea actionArea)
			: base(dtm, viewModel, viewModelMapper, textResources, invokeId, advancedAppArea, actionArea)
        {
		}

		#region Public (test controller only) methods ***********************************************
        
		public void SetItemValue(string tag, object value)
		{
			// The tag is appended directly to the set-value prefix, with no separator.
			string itemKey = ItemKeySetValue + tag;

			SetItemToDtm(itemKey, value);
		}

		public void SetItemValueFromControls()
		{
			ControlViewModel tagControl = null;
			ControlViewModel valueControl = null;
			ControlViewModel[] controls = null;

			// Only the first application view is searched, and the first control that matches each
			// tag is used.
			controls = this.ViewModel.ApplicationArea.ApplicationViews[0].FindControlsByTag("testTag");
			if (controls != null) tagControl = controls[0];
			controls = this.ViewModel.ApplicationArea.ApplicationViews[0].FindControlsByTag("testValue");
			if (controls != null) valueControl = controls[0];

			// Nothing is written unless both controls were found; the tag control's text becomes
			// the key suffix and the value control's text is the value.
			if (tagControl != null && valueControl != null)
			{
				string itemKey = ItemKeySetValue + (tagControl as ParameterControlViewModel).ConvertValueToString();
				string itemValue = (valueControl as ParameterControlViewModel).ConvertValueToString();

				SetItemToDtm(itemKey, itemValue);
			}
		}

		#endregion

		protected override void OnControlValueChanged(ParameterControlViewModel parameterControlViewModel)
		{
			// Values that fail validation are not sent to the DTM.
			if (parameterControlViewModel.Valid == false) return;

			var controlTag = parameterControlViewModel.Tag;
			string itemKey = string.Format("{0}{1}", ItemKeySetValue, controlTag);

			SetItemToDtm(itemKey, parameterControlViewModel.ConvertValueToString());

			// After each write, the data-set item is read back and handled as view data, so it
			// ends up in the update log.
			UpdateUi(new UpdateUiArgs((int)SharedEnums.DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
        }

		protected override bool OnUpdateUi(UpdateUiArgs args)
		{
			// If the base controller handled the reason, this class does nothing more with it.
			if (base.OnUpdateUi(args)) return true;

			if (_resultControlViewModel == null)
			{
				ControlViewModel[] controls = ViewModel.ApplicationArea.ApplicationViews[0].FindControlsByTag("testResults");
				if (controls != null) _resultControlViewModel = controls[0];
			}

			if (_uiUpdateControlViewModel == null)
			{
				ControlViewModel[] controls = ViewModel.ApplicationArea.ApplicationViews[0].FindControlsByTag("uiUpdates");
				if (controls != null) _uiUpdateControlViewModel = controls[0];
			}

			if (args.Reason == (int)SharedEnums.DtmUiUpdateReason.UpdateViewData)
			{
				// Non-string details are skipped, but the reason still counts as handled.
				if (args.Details != null && args.Details is string)
				{
					// The details and a newline are appended to the control's current text, so the
					// control keeps a growing log.
					var logString = new StringBuilder((_uiUpdateControlViewModel as ParameterControlViewModel).ConvertValueToString())
						.Append(args.Details.ToString()).Append(Environment.NewLine).ToString();
					(_uiUpdateControlViewModel as ParameterControlViewModel).ApplyValueFromString(logString);
				}

				return true;
			}

			if (args.Reason == (int)SharedEnums.DtmUiUpdateReason.Notify)
			{
				XmlEntityDeserializer reader = new XmlEntityDeserializer();
				// The details of a Notify update are parsed as notification XML.
				NotificationInfo notification = reader.ReadNotificationInfo(args.Details.ToString());

				var resultLabel = new StringBuilder((_resultControlViewModel as ParameterControlViewModel).ConvertValueToString());

				// Progress events append only their details and a space, so progress stays on one
				// line; other events append "action - event - details" and then a newline.
				var result = (notification.DtmActionEvent == (int)SharedEnums.DtmActionEvent.Progress)
					? resultLabel.Append(notification.Details).Append(" ").ToString()
					: resultLabel.Append(((SharedEnums.DtmActionId)notification.DtmActionId).ToString())
						.Append(" - ").Append(((SharedEnums.DtmActionEvent)notification.DtmActionEvent).ToString())
						.Append(" - ").Append(notification.Details).Append(Environment.NewLine).ToString();

				(_resultControlViewModel as ParameterControlViewModel).ApplyValueFromString(result);

				return true;
			}

			// Returning false tells the caller this reason was not handled.
			return false;
		}
		
		protected override void GetLayoutFromDtm()
		{
			try
			{
				// The finally block clears this flag on the early return for an empty layout and
				// on a parse failure as well.
				this.UpdatingFromDtm = true;

				string xmlUiLayout = GetItemFromDtm<string>(this.ItemKeyLayoutDesc);
				// An empty or missing layout leaves the existing view models as they are.
				if (string.IsNullOrEmpty(xmlUiLayout)) return;

				XmlEntityDeserializer reader = new XmlEntityDeserializer();
				UiLayoutDescriptionInfo uiLayout;

				try
				{
					uiLayout = reader.ReadUiLayoutDescriptionInfo(xmlUiLayout);
				}
				catch (InvalidOperationException ex)
				{
					if (this.ViewModel != null && this.ViewModel.LogService != null)
					{
						this.ViewModel.LogService.LogMessage(LogLevel.Critical, "DtmController.GetLayoutFromDtm", ex.ToString());
					}

					// The error is logged only when a log service exists, then wrapped so callers
					// get a layout-specific exception.
					throw new InvalidLayoutXmlException(ex);
				}

				// Each area is rebuilt only when the layout contains it.
				if (uiLayout.NavigationArea != null) ViewModelMapper.CreateNavigationViewModel(uiLayout.NavigationArea);
				if (uiLayout.ApplicationArea != null) ViewModelMapper.CreateApplicationAreaViewModel(uiLayout.ApplicationArea);
			}
			finally
			{
				this.UpdatingFromDtm = false;
			}
		}

        /// <summary>
        /// Selects the view with the given id again if it is still in the layout; if not, activates
        /// the first root navigation element, when one exists.
        /// </summary>
        private void RestoreView(string currentViewId)
        {
            bool found = false;

            // Check if the previously active view is still present in UI layout.
            foreach (ApplicationViewBaseViewModel item in ViewModel.ApplicationArea.ApplicationViews)
            {
                if (item.ApplicationViewId == currentViewId)
                {
                    ViewModel.ApplicationArea.CurrentViewId = currentViewId;
                    found = true;
                    break;
                }
            }

            // If previously active view is no more in the layout,
            // activate first navigation element.
            if (found == false && ViewModel.Navigation.RootElements.Count > 0)
            {
                NavigationElementViewModel firstNavigationElement = ViewModel.Navigation.RootElements[0];
                if (firstNavigationElement != null) firstNavigationElement.Activate();
            }
		}
	}
}
