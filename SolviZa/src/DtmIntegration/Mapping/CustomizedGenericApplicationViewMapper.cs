/*
 * Extends the generic view mapper so that, before the base view model is built, controls in
 * StatusConfig or DiagLimit views get positions computed from a row and column grid.
 * CreateViewModel picks the grid from AutoLayout, rewrites the control infos in place, then hands
 * the same layoutInfo to the base mapper. OverrideCoordinatesByColumns walks FdtControls in order.
 * It advances a running y on each control that starts a new row and looks up x in a column table
 * chosen by the control's exact type. InjectUILogic is separate: it takes a view model that is
 * already built and attaches a logic manager chosen by LogicManager.
 */
namespace SolviZa.DtmIntegration.Mapping
{
	using System;
	using System.Collections.Generic;
	using SolviZa.Exceptions;
	using SolviZa.DtmIntegration.XmlEntities;
	using SydaRio.DtmManager.DtmUi.ViewModel;

	internal class CustomizedGenericApplicationViewMapper : GenericApplicationViewMapper
	{
		/// <summary>
		/// Holds the manager made by the latest InjectUILogic call; it is null until then and stays
		/// as it is when LogicManager is None.
		/// </summary>
		private BaseLogicManager logicManager;

		public CustomizedGenericApplicationViewMapper(ViewModelMapper viewModelMapper)
			: base(viewModelMapper)
		{
			logicManager = null;
		}

		/// <summary>
		/// Example with the StatusConfig values (start y 60, row height 40): y begins at 20, and a
		/// caption that opens the first row moves it to 60, then adds 20 for 80; the next
		/// non-caption new row lands at 120.
		/// </summary>
		private void OverrideCoordinatesByColumns(GenericViewInfo layoutInfo, int y, int rowHeight, Dictionary<Type, int> typedRowSpacing, int[] defaultColumns, Dictionary<Type, int[]> typedColumns)
		{
			// Backs up one row so that the first NewRow control brings y back to the given start.
			y -= rowHeight;
			foreach (FdtControlInfo control in layoutInfo.FdtControls)
			{
				if (control.Location.NewRow)
				{
					y += rowHeight;
					try
					{
						y += typedRowSpacing[control.GetType()];
					}
					catch (KeyNotFoundException)
					{
					}
				}
				// Only zero coordinates are replaced, so positions set in the XML are kept, and a
				// repeat call on the same layoutInfo treats the earlier results as set.
				if (control.Location.LocationY == 0)
				{
					control.Location.LocationY = y;
				}
				if(control.Location.LocationX == 0)
				{
					int[] columns;
					try
					{
						columns = typedColumns[control.GetType()];
					}
					catch (KeyNotFoundException)
					{
						columns = defaultColumns;
					}
					try
					{
						// Column indexes the chosen array; a Column past its end, such as 3 for a
						// caption in StatusConfig, becomes InvalidLayoutXmlException.
						control.Location.LocationX = columns[control.Location.Column];
					}
					catch(IndexOutOfRangeException outOfRange)
					{
						throw new InvalidLayoutXmlException(outOfRange);
					}
				}
			}
		}

		private void OverrideCoordinatesByColumns(GenericViewInfo layoutInfo, int y, int rowHeight, int[] columns)
		{
			OverrideCoordinatesByColumns(layoutInfo, y, rowHeight, new Dictionary<Type, int>(), columns, new Dictionary<Type, int[]>());
		}

		private void OverrideStatusConfigCoordinates(GenericViewInfo layoutInfo)
		{
			int[] cols = new int[] {	8, 40, 282, 517, };
			Dictionary<Type, int[]> typedColumns = new Dictionary<Type, int[]>
			{
				{typeof (FdtCaptionControlInfo), new int[] {40, 558, 794}}
			};
			Dictionary<Type, int> typedRowSpacing = new Dictionary<Type, int>
			{
				{typeof (FdtCaptionControlInfo), 20}
			};
			OverrideCoordinatesByColumns(layoutInfo, 60, 40, typedRowSpacing, cols, typedColumns);
		}

		private void OverrideDiagLimitCoordinates(GenericViewInfo layoutInfo)
		{
			int[] cols = new int[] { 8, 40, 282, 495, };
			Dictionary<Type, int[]> typedColumns = new Dictionary<Type, int[]>();
			Dictionary<Type, int> typedRowSpacing = new Dictionary<Type, int>
			{
				{typeof (FdtCaptionControlInfo), 10},
			};
			OverrideCoordinatesByColumns(layoutInfo, 70, 34, typedRowSpacing, cols, typedColumns);
		}

		public override GenericApplicationViewViewModel CreateViewModel(GenericViewInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
		{
			switch (layoutInfo.AutoLayout)
			{
				case GenericViewInfo.AutoLayoutType.StatusConfig:
					OverrideStatusConfigCoordinates(layoutInfo);
					break;
				case GenericViewInfo.AutoLayoutType.DiagLimit:
					OverrideDiagLimitCoordinates(layoutInfo);
					break;
			}
			return base.CreateViewModel(layoutInfo, applicationAreaInfo);
		}

		public void InjectUILogic(ViewLayoutInfo viewLayoutInfo, ApplicationViewBaseViewModel viewViewModel, DtmUiViewModel UiViewModel)
		{
			GenericViewInfo layoutInfo = viewLayoutInfo as GenericViewInfo;
			GenericApplicationViewViewModel viewModel = viewViewModel as GenericApplicationViewViewModel;
			// Other view or view model types are ignored without error.
			if (layoutInfo == null || viewModel == null)
			{
				return;
			}
			switch(layoutInfo.LogicManager)
			{
				case GenericViewInfo.LogicManagerType.OfflineTestConfiguration:
					logicManager = new OfflineTestSetupLogicManager(viewModel, UiViewModel);
					break;
				case GenericViewInfo.LogicManagerType.OfflineTestSetup:
					logicManager = new OfflineTestResultsLogicManager(viewModel, UiViewModel);
					break;
			}
		}
	}
}
