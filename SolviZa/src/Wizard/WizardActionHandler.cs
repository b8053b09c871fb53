/*
 * Runs a multi-step wizard on top of the DTM controller's view model. It replaces the action-area
 * buttons with Back, Next, Cancel, Finish and Refresh, moves between the views of the step list,
 * and sends each step's DTM action. _wizardState indexes the current step; sending a step's action
 * already moves the index past that step, so HandleActionEvent matches results against the step
 * before it. Step states are changed in place on the shared list and pushed to the step controls
 * by UpdateStepControl. ActivateWizard must run before any button click is handled, because it
 * builds the _customButtons list that the handlers index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SolviZa.DiagnosisUI;
using OfflineTestParametersControl = SolviZa.DiagnosisUI.OfflineTestParametersControl;
using SolviZa.DtmIntegration;

using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.Wizard
{
	internal class WizardActionHandler
	{
		public enum WizardStepState
		{
			NotExecuted,
			Active,
			Executing,
			Succeeded,
			Failed
		}

		public class WizardStep
		{
			public WizardStep()
			{
				State = WizardStepState.NotExecuted;
				FailDescription = "";
			}

			public string ViewId { get; set; }

			public SharedEnums.DtmActionId ActionId { get; set; }

			public string Name { get; set; }
			public string Description { get; set; }
			public string ExecuteDescription { get; set; }
			public string FailDescription { get; set; }

			public WizardStepState State { get; set; }
		};

		public enum WizardButtonAction
		{
			Back,
			Next,
			Cancel,
			Finish
		}

		private const string ItemKeyWizard = "Wizard";

		/// <summary>
		/// Tags used to find the progress controls and the step-list controls in the application
		/// area.
		/// </summary>
		private const string WizardProgressTag = "taskProgressWiz";
		private const string WizardStepsTag = "wizardStepControl";

		/// <summary>
		/// When non-empty, Finish navigates here instead of ReturnViewId; Cancel always uses
		/// ReturnViewId.
		/// </summary>
		private string _fixedReturnViewId;

		/// <summary>
		/// Needs at least one step; the first step's view is where the wizard starts and restarts.
		/// </summary>
		public string MainViewId { get { return _wizardSteps[0].ViewId; } }

		public bool Active { get; set; }

		public string ReturnViewId { get; set; }

		private DtmController _dtmController;
		private ReadOnlyCollection<ActionAreaStandardButtonViewModel> _standardButtons;
		private ReadOnlyCollection<ActionAreaCustomButtonViewModel> _originalCustomButtons;
		private List<ActionAreaCustomButtonViewModel> _customButtons;
		/// <summary>
		/// Index of the current step, from 0 to _maxState; _maxState is the last index, so three
		/// steps give 2.
		/// </summary>
		private int _wizardState;
		private int _maxState;

		private List<WizardStep> _wizardSteps;

		public WizardActionHandler(DtmController dtmController, List<WizardStep> wizardSteps, string fixedReturnViewId = "")
		{
			_dtmController = dtmController;
			_wizardSteps = wizardSteps;
			_fixedReturnViewId = fixedReturnViewId;
			_wizardState = 0;
			_maxState = _wizardSteps.Count - 1;
		}

		public bool IsWizardAppId(string appId)
		{
			foreach (WizardStep step in _wizardSteps)
			{
				if (step.ViewId == appId) return true;
			}
			return false;
		}

		public void ActivateWizard()
		{
			// The guard keeps a second call from saving the wizard's own buttons as the originals
			// and from subscribing the click handler twice.
			if (Active) return;
			Active = true;

			SelectNode(MainViewId);

			// The current buttons are kept for DeactivateWizard to restore; the standard buttons
			// are then hidden by passing null.
			_standardButtons = _dtmController.ViewModel.ActionArea.StandardButtons;
			_originalCustomButtons = _dtmController.ViewModel.ActionArea.CustomButtons;

			ConfigureCustomButtons();
			_dtmController.ViewModel.ActionArea.SetCustomButtons(_customButtons);
			_dtmController.ViewModel.ActionArea.SetStandardButtons(null);

			_dtmController.ViewModel.ActionArea.CustomButtonActivated += HandleActionAreaCustomButtonActivated;

			_wizardSteps[0].State = WizardStepState.Active;
			UpdateStepControl();
		}

		public void DeactivateWizard()
		{
			if (!Active) return;
			Active = false;
			_wizardState = 0;

			if (_standardButtons != null)
			{
				_dtmController.ViewModel.ActionArea.SetStandardButtons(_standardButtons);
			}

			// Resetting the index and every step lets a later ActivateWizard start again from the
			// first step, as Finish does after a failure.
			_wizardSteps.ForEach(s => s.State = WizardStepState.NotExecuted);

			_customButtons = null;
			_dtmController.ViewModel.ActionArea.SetCustomButtons(_originalCustomButtons);
			_dtmController.ViewModel.ActionArea.CustomButtonActivated -= HandleActionAreaCustomButtonActivated;
		}

		/// <summary>
		/// Worked case with three steps: after step 0's action succeeds the index is 1, so Next,
		/// Cancel and Back are enabled and Finish is not. A failure jumps to the last step's view
		/// and leaves Finish enabled for a restart.
		/// </summary>
		public void HandleActionEvent(SharedEnums.DtmActionId dtmAction, SharedEnums.DtmActionEvent actionEvent, string details)
		{
			// Drops events that arrive before any step has run, and events for any action other
			// than the one the step before the current index sent.
			if (_wizardState == 0 || dtmAction != _wizardSteps[_wizardState - 1].ActionId) return;

			if (actionEvent == SharedEnums.DtmActionEvent.Succeeded)
			{
				SelectNode(_wizardSteps[_wizardState].ViewId);
				_customButtons[(int)WizardButtonAction.Next].Enabled = _wizardState < _maxState;
				_customButtons[(int)WizardButtonAction.Cancel].Enabled = _wizardState < _maxState;
				_customButtons[(int)WizardButtonAction.Finish].Enabled = _wizardState == _maxState;
				_customButtons[(int)WizardButtonAction.Back].Enabled = _wizardState > 0;
				// Passing Hide resets every tagged progress control after a step succeeds.
				ActionProgress(((int)SharedEnums.DtmProgress.Hide).ToString());
				_wizardSteps[_wizardState - 1].State = WizardStepState.Succeeded;
				_wizardSteps[_wizardState].State = WizardStepState.Active;
			}
			else if (actionEvent == SharedEnums.DtmActionEvent.Failed)
			{
				_wizardSteps[_wizardState - 1].State = WizardStepState.Failed;
				SelectNode(_wizardSteps[_maxState].ViewId);
				_customButtons[(int)WizardButtonAction.Next].Enabled = false;
				_customButtons[(int)WizardButtonAction.Finish].Enabled = true;
				_customButtons[(int)WizardButtonAction.Cancel].Enabled = false;
				_customButtons[(int)WizardButtonAction.Back].Enabled = _wizardState > 0;
				_wizardSteps[_maxState].State = WizardStepState.Failed;
				// Produces e.g. "<step name> failed. <details>. <translated text>"; the details
				// part is left out when details is empty.
				_wizardSteps[_maxState].FailDescription = _wizardSteps[_wizardState - 1].Name + " failed. " + (details.Length > 0 ? details + ". " : "") + _dtmController.TranslateText(DefaultStrings.WIZ_TEXT_FINISH_DESC_FAIL);
			}
			else if (actionEvent == SharedEnums.DtmActionEvent.Progress)
			{
				ActionProgress(details);
			}

			// Progress changes no step state, so the step control is not refreshed for it.
			if (actionEvent != SharedEnums.DtmActionEvent.Progress) UpdateStepControl();
		}

		/// <summary>
		/// Every control tagged with WizardProgressTag gets the same string; nothing happens if
		/// none are found.
		/// </summary>
		private void ActionProgress(string value)
		{
			ControlViewModel[] progresses = _dtmController.ViewModel.ApplicationArea.FindControlsByTag(WizardProgressTag);

			if (progresses != null)
			{
				foreach (ControlViewModel progress in progresses)
				{
					(progress as ParameterControlViewModel).ApplyValueFromString(value);
				}
			}
		}

		/// <summary>
		/// Button order must match WizardButtonAction (Back 0, Next 1, Cancel 2, Finish 3), because
		/// the handlers index _customButtons by casting the enum. Refresh at index 4 carries a
		/// DtmController state, so the click handler ignores it.
		/// </summary>
		private void ConfigureCustomButtons()
		{
			_customButtons = new List<ActionAreaCustomButtonViewModel>();
			ActionAreaCustomButtonViewModel prev = new ActionAreaCustomButtonViewModel { Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_BACK), State = WizardButtonAction.Back, Enabled = false };
			_customButtons.Add(prev);
			ActionAreaCustomButtonViewModel next = new ActionAreaCustomButtonViewModel { Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_NEXT), State = WizardButtonAction.Next, Enabled = !_dtmController.ReadOnly };
			_customButtons.Add(next);
			ActionAreaCustomButtonViewModel cancel = new ActionAreaCustomButtonViewModel { Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_CANCEL), State = WizardButtonAction.Cancel };
			_customButtons.Add(cancel);
			ActionAreaCustomButtonViewModel finish = new ActionAreaCustomButtonViewModel { Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_FINISH), State = WizardButtonAction.Finish, Enabled = false };
			_customButtons.Add(finish);
			ActionAreaCustomButtonViewModel refreshValue = new ActionAreaCustomButtonViewModel { Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_REFRESH), State = DtmController.CustomButtonAction.Refresh, Enabled = true };
			_customButtons.Add(refreshValue);
			OfflineTestParametersControl.CustomButtonAccess.Set(_customButtons);
		}

		private void HandleActionAreaCustomButtonActivated(object sender, CustomButtonActivatedEventArgs e)
		{
			// Buttons whose State is not a WizardButtonAction, such as Refresh, return here.
			WizardButtonAction? wizardButtonAction = e.State as WizardButtonAction?;

			if (wizardButtonAction == null)
			{
				return;
			}

			switch ((WizardButtonAction)wizardButtonAction)
			{
				case WizardButtonAction.Back:
					// Resets the current step and the last step, which may hold a Failed state,
					// then moves back one step.
					_wizardSteps[_wizardState].State = WizardStepState.NotExecuted;
					_wizardSteps[_maxState].State = WizardStepState.NotExecuted;
					_wizardState--;
					_wizardSteps[_wizardState].State = WizardStepState.Active;
					SelectNode(_wizardSteps[_wizardState].ViewId);
					_customButtons[(int)WizardButtonAction.Next].Enabled = true;
					_customButtons[(int)WizardButtonAction.Cancel].Enabled = true;
					_customButtons[(int)WizardButtonAction.Finish].Enabled = false;
					_customButtons[(int)WizardButtonAction.Back].Enabled = _wizardState > 0;
					break;
				// With an action, the index advances only if SendAction accepts it, and the result
				// comes later through HandleActionEvent. A NoAction step advances at once and
				// raises a Succeeded event itself, which passes the guard because the previous
				// step's ActionId is NoAction.
				case WizardButtonAction.Next:
					if (_wizardSteps[_wizardState].ActionId != SharedEnums.DtmActionId.NoAction)
					{
						if (_dtmController.SendAction(_wizardSteps[_wizardState].ActionId, "Action"))
						{
							_customButtons[(int)WizardButtonAction.Next].Enabled = false;
							_customButtons[(int)WizardButtonAction.Back].Enabled = false;
							_wizardSteps[_wizardState].State = WizardStepState.Executing;
							_wizardState++;
						}
					}
					else
					{
						_wizardState++;
						HandleActionEvent(SharedEnums.DtmActionId.NoAction, SharedEnums.DtmActionEvent.Succeeded, "");
					}
					break;
				case WizardButtonAction.Cancel:
					// Cancel is sent only while the previous step is still executing; this branch
					// returns without refreshing the step control.
					if (_wizardState > 0 && _wizardSteps[_wizardState - 1].State == WizardStepState.Executing)
					{
						_dtmController.SendAction(SharedEnums.DtmActionId.Cancel, "Action");
					}
					SelectNode(ReturnViewId);
					return;
				case WizardButtonAction.Finish:
					if (_wizardSteps[_maxState].State == WizardStepState.Failed)
					{
						DeactivateWizard();
						ActivateWizard();
					}
					else
					{
						// Otherwise the current step's action is sent, and the wizard is left
						// without waiting for its result.
						if (_wizardSteps[_wizardState].ActionId != SharedEnums.DtmActionId.NoAction)
						{
							_dtmController.SendAction(_wizardSteps[_wizardState].ActionId, "Action");
						}
						SelectNode(String.IsNullOrEmpty(_fixedReturnViewId) ? ReturnViewId : _fixedReturnViewId);
					}
					return;
			}

			UpdateStepControl();
		}

		/// <summary>
		/// Activates the first navigation element for viewId; if none matches, the controller is
		/// closed instead.
		/// </summary>
		private void SelectNode(string viewId)
		{
			NavigationElementViewModel[] nodes = _dtmController.ViewModel.Navigation.FindElementsByViewId(viewId);

			if (nodes == null || nodes.Length == 0)
			{
				_dtmController.OnClose();
			}
			else
			{
				nodes[0].Activate();
			}
		}

		/// <summary>
		/// Assigns the same list again so that the Steps setter raises its change notification and
		/// the views show the states changed in place.
		/// </summary>
		private void UpdateStepControl()
		{
			ControlViewModel[] steps = _dtmController.ViewModel.ApplicationArea.FindControlsByTag(WizardStepsTag);

			if (steps != null)
			{
				foreach (ControlViewModel step in steps)
				{
					(step as Wizard.WizardStepControl.WizardStepControlViewModel).Steps = _wizardSteps;
				}
			}
		}
	}
}
