using System;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.DatePickerControl
{
	/// <summary>
	/// Maps XML data to a new <see cref="DatePickerViewModel">view model for the calendar control</see>.
	/// </summary>
	class DatePickerMapper : ParameterControlDataMapper<DatePickerInfo, ControlDataInfo, DatePickerViewModel>
	{
		////*********************************************
		//// Methods
		////*********************************************

		/* ViewModel Methods */

		/// <summary>
		/// Creates the view model that will be used in the view.
		/// </summary>
		/// <param name="layoutInfo">The control layout information.</param>
		/// <returns>A <see cref="DatePickerViewModel">calendar control view model</see>.</returns>
		public override DatePickerViewModel CreateViewModel(DatePickerInfo layoutInfo)
		{
			DatePickerViewModel viewModel = new DatePickerViewModel();

			this.MapLayoutAttributes(viewModel, layoutInfo);
			viewModel.AutoSize = layoutInfo.AutoSize;
			viewModel.StringLength = layoutInfo.StringLength;
			if (layoutInfo.OverwriteSize != null)
			{
				float scaleFactor = Constants.ScaleFactor();
				// The overwrite sizes from the layout are divided by the scale factor and rounded
				// up. A height of 30 at a factor of 1.25 gives 24.
				viewModel.ControlHeight = (int)Math.Ceiling(layoutInfo.OverwriteSize.ControlHeight / scaleFactor);
				viewModel.ControlWidth = (int)Math.Ceiling(layoutInfo.OverwriteSize.ControlWidth / scaleFactor);
			}
			if (layoutInfo.OverwriteLabelLines != null)
			{
				viewModel.LabelLines = layoutInfo.OverwriteLabelLines.LabelLines;
			}

			// The layout validator is only the initial one; device data (MapControlData) may replace it.
			viewModel.Validator = this.CreateValidator(layoutInfo.Validator); 

			return viewModel;
		}

		/* ControlDataInfo Methods */

		public override void MapControlData(ControlDataInfo controlDataInfo, DatePickerViewModel controlViewModel)
		{
			double register;
			// Empty or non-numeric values are dropped for all three tags, so the control keeps its
			// previous state.
			if (controlDataInfo.Value.Length > 0 && Common.Conversion.ParseFloat(controlDataInfo.Value, out register))
			{
				// One update may match the control's own tag, its time-sync source or its linked
				// tag. Only the first match is applied, in that order.
				if (controlDataInfo.Tag.Equals(controlViewModel.Tag))
				{
					base.MapControlData(controlDataInfo, controlViewModel);
					controlViewModel.DoubleValue = register;
					if(controlDataInfo.StringLengthSpecified)
						controlViewModel.StringLength = controlDataInfo.StringLength;

					var validate = this.CreateValidator(controlDataInfo.Validator);
					if (validate != null)
						controlViewModel.Validator = validate;

				}
				//if main raw data value has changed and is valid update the calendar
				else if (controlDataInfo.Tag.Equals(controlViewModel.TimeSyncSource))
				{
					try
					{
						controlViewModel.TimeSyncDevice = register;
						// The device reading and its OLE timestamp are stored together as the sync
						// reference. A FormatException is swallowed; an out-of-range OLE date is
						// not caught here.
						controlViewModel.TimeSyncCalendar = DateTime.FromOADate(controlDataInfo.OleDateTime);
					}
					catch (FormatException){}
				}
				else if (controlDataInfo.Tag.Equals(controlViewModel.LinkedTag))
				{
					controlViewModel.LinkedDoubleValue = register;
				}
			}
		}

		protected override void MapLayoutAttributes(DatePickerViewModel controlViewModel, DatePickerInfo layoutInfo)
		{
			base.MapLayoutAttributes(controlViewModel, layoutInfo);

			// A null attribute means the layout omitted it, so any value already set stays.
			if (layoutInfo.TimeSyncSource != null)
			{
				controlViewModel.TimeSyncSource = layoutInfo.TimeSyncSource;
			}
			if (layoutInfo.LinkedTag != null)
			{
				controlViewModel.LinkedTag = layoutInfo.LinkedTag;
			}
		}
	}
}
