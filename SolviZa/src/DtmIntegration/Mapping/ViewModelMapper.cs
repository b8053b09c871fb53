/*
 * Builds and updates the parts of DtmUiViewModel from the parsed XML entities: application views,
 * the navigation tree, control values, and the status and identification areas. View and control
 * mappers are chosen by runtime type from two lookups. These lookups are filled on first access
 * through the virtual Register methods, so a subclass can change the set.
 * CreateApplicationAreaViewModel must run before MapControlData, because control data reaches
 * controls by a tag search in the area stored on ViewModel. Each Create method replaces its part
 * of ViewModel outright, while MapDtmStatusInfo changes only the fields whose values are present.
 */
using System;
using System.Collections.Generic;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DtmIntegration.Mapping
{
    /// <summary>
    /// Maps the XML layout, control data and status information of the DTM to the UI view model.
    /// </summary>
    internal class ViewModelMapper
    {
        /// <summary>
        /// Stays null until ControlMappers is first read.
        /// </summary>
        private ControlMappersLookup _controlMappers;
        private ApplicationViewMappersLookup _applicationViewMappers;

        public ViewModelMapper(DtmUiViewModel viewModel, TextResources textResources)
        {
            TextResources = textResources;
            ViewModel = viewModel;
        }

        /// <summary>
        /// The field is assigned before RegisterControlMappers runs. Registration code that reads
        /// ControlMappers therefore gets this instance instead of entering the null branch again
        /// and recursing without end.
        /// </summary>
        public ControlMappersLookup ControlMappers
        {
            get
            {
                if (_controlMappers == null)
                {
                    _controlMappers = new ControlMappersLookup();
                    RegisterControlMappers();
                }
                return _controlMappers;
            }
        }

        /// <summary>
        /// Filled lazily in the same order as ControlMappers, for the same reason.
        /// </summary>
        public ApplicationViewMappersLookup ApplicationViewMappers
        {
            get
            {
                if (_applicationViewMappers == null)
                {
                    _applicationViewMappers = new ApplicationViewMappersLookup();
                    RegisterApplicationViewMappers();
                }
                return _applicationViewMappers;
            }
        }

        protected TextResources TextResources { get; private set; }

        protected DtmUiViewModel ViewModel { get; private set; }

        /// <summary>
        /// Each layout gets a mapper picked by the layout's runtime type, and a layout with no
        /// registered mapper is skipped and produces no view. The customized generic mapper also
        /// injects UI logic, which needs the view just created, so it runs after CreateViewModel.
        /// ApplicationViews must not be null.
        /// </summary>
        public void CreateApplicationAreaViewModel(ApplicationAreaInfo applicationAreaInfo)
        {
            if (applicationAreaInfo == null)
            {
                throw new ArgumentNullException("applicationAreaInfo");
            }

            List<ApplicationViewBaseViewModel> applicationViews = new List<ApplicationViewBaseViewModel>();
            foreach (ViewLayoutInfo layoutInfo in applicationAreaInfo.ApplicationViews)
            {
                IApplicationViewDataMapper mapper = ApplicationViewMappers.GetByLayoutType(layoutInfo.GetType());
                if (mapper != null)
                {
                    ApplicationViewBaseViewModel applicationView = mapper.CreateViewModel(layoutInfo, applicationAreaInfo);
                    applicationViews.Add(applicationView);

                    CustomizedGenericApplicationViewMapper customizedMapper = mapper as CustomizedGenericApplicationViewMapper;
                    if (customizedMapper != null)
                    {
                        customizedMapper.InjectUILogic(layoutInfo, applicationView, ViewModel);
                    }
                }
            }

            // The new area replaces any earlier one, so MapControlData afterwards finds controls
            // only in this area.
            ApplicationAreaViewModel applicationArea = new ApplicationAreaViewModel();
            applicationArea.EnableIconTooltip = applicationAreaInfo.EnableIconTooltip;
            applicationArea.SetApplicationViews(applicationViews);
            applicationArea.CacheSize = 50;
            ViewModel.ApplicationArea = applicationArea;
        }

        /// <summary>
        /// When the XML has no entries, MapNavigationElements returns null, and that null is what
        /// SetRootElements receives.
        /// </summary>
        public void CreateNavigationViewModel(NavigationAreaInfo navigationAreaInfo)
        {
            if (navigationAreaInfo == null)
            {
                throw new ArgumentNullException("navigationAreaInfo");
            }

            NavigationViewModel navigation = new NavigationViewModel();
            MyNavigationElementViewModel[] rootElements = MapNavigationElements(navigationAreaInfo);
            navigation.SetRootElements(rootElements);
            ViewModel.Navigation = navigation;
        }

        /// <summary>
        /// Reads ViewModel.ApplicationArea, so an area must already exist; without one, the first
        /// FindControlsByTag call fails on null.
        /// </summary>
        public void MapControlData(ControlDataInfo[] controlDataInfos)
        {
            if (controlDataInfos == null)
            {
                throw new ArgumentNullException("controlDataInfos");
            }

            ApplicationAreaViewModel applicationArea = ViewModel.ApplicationArea;
            foreach (ControlDataInfo controlDataInfo in controlDataInfos)
            {
                // Each control whose tag matches receives the data through the mapper registered
                // for its own view model type; controls without a mapper are passed over.
                ControlViewModel[] sourceControls = applicationArea.FindControlsByTag(controlDataInfo.Tag);
                if (sourceControls != null)
                {
                    foreach (ControlViewModel control in sourceControls)
                    {
                        IViewModelControlMapper mapper = ControlMappers.GetByViewModelType(control.GetType());
                        if (mapper != null)
                        {
                            mapper.MapControlData(controlDataInfo, control);
                        }
                    }
                }

                // The same data object is also delivered to every control listed as a destination,
                // found by the destination's tag.
                if (controlDataInfo.DestinationControls != null)
                {
                    foreach (DestinationControlInfo destination in controlDataInfo.DestinationControls)
                    {
                        ControlViewModel[] destinationControls = applicationArea.FindControlsByTag(destination.Tag);
                        if (destinationControls != null)
                        {
                            foreach (ControlViewModel control in destinationControls)
                            {
                                IViewModelControlMapper mapper = ControlMappers.GetByViewModelType(control.GetType());
                                if (mapper != null)
                                {
                                    // Before a destination control is mapped, the data object's
                                    // Label is overwritten with the first source control's label.
                                    // The source controls were already mapped with the original
                                    // Label, and the change remains on the caller's object.
                                    if (sourceControls != null && sourceControls.Length != 0)
                                    {
                                        controlDataInfo.Label = sourceControls[0].Label;
                                    }
                                    mapper.MapControlData(controlDataInfo, control);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each block runs only when its value is present, so a partial update leaves the other
        /// status fields as they were; dtmInfo must not be null.
        /// </summary>
        public void MapDtmStatusInfo(DtmInfo dtmInfo)
        {
            if (dtmInfo.IsCommunicatingSpecified)
            {
                ViewModel.StatusArea.CommunicationInProgress = dtmInfo.IsCommunicating;
                // While no communication is in progress, the text is set to empty, so no earlier
                // message remains.
                ViewModel.StatusArea.CommunicationInProgressText = dtmInfo.IsCommunicating ? TextResources.TranslateText(DefaultStrings.SB_TIPTEXT_COMMUNICATING) : string.Empty;
            }

            if (!string.IsNullOrEmpty(dtmInfo.State))
            {
                // Names are matched ignoring case. A value that is neither a member name nor a
                // number throws out of this method, and any parsed state other than the four
                // listed shows as offline.
                switch ((Constants.DtmState)Enum.Parse(typeof(Constants.DtmState), dtmInfo.State, true))
                {
                    case Constants.DtmState.Online:
                        ViewModel.StatusArea.ConnectionState = ConnectionState.Online;
                        ViewModel.StatusArea.ConnectionStateText = TextResources.TranslateText(DefaultStrings.SB_TEXT_CONNECTED);
                        break;
                    case Constants.DtmState.GoingOnline:
                        ViewModel.StatusArea.ConnectionState = ConnectionState.GoingOnline;
                        ViewModel.StatusArea.ConnectionStateText = TextResources.TranslateText(DefaultStrings.SB_TEXT_CONNECTING);
                        break;
                    case Constants.DtmState.Aborted:
                        ViewModel.StatusArea.ConnectionState = ConnectionState.Aborted;
                        ViewModel.StatusArea.ConnectionStateText = TextResources.TranslateText(DefaultStrings.SB_TEXT_DISTURBED);
                        break;
                    case Constants.DtmState.GoingOffline:
                        ViewModel.StatusArea.ConnectionState = ConnectionState.GoingOffline;
                        ViewModel.StatusArea.ConnectionStateText = TextResources.TranslateText(DefaultStrings.SB_TEXT_DISCONNECTING);
                        break;
                    default:
                        ViewModel.StatusArea.ConnectionState = ConnectionState.Offline;
                        ViewModel.StatusArea.ConnectionStateText = TextResources.TranslateText(DefaultStrings.SB_TEXT_DISCONNECTED);
                        break;
                }
            }

            if (!string.IsNullOrEmpty(dtmInfo.DataSetState))
            {
                // Both modified states share one display state and text. Any other state shows as
                // all right and leaves InstanceDataSetStateText as it was. An unparsable value
                // throws here too.
                switch ((Constants.DataSetState)Enum.Parse(typeof(Constants.DataSetState), dtmInfo.DataSetState, true))
                {
                    case Constants.DataSetState.ValidModified:
                        ViewModel.StatusArea.InstanceDataSetState = InstanceDataSetState.Modified;
                        ViewModel.StatusArea.InstanceDataSetStateText = TextResources.TranslateText(40);
                        break;
                    case Constants.DataSetState.InvalidModified:
                        ViewModel.StatusArea.InstanceDataSetState = InstanceDataSetState.Modified;
                        ViewModel.StatusArea.InstanceDataSetStateText = TextResources.TranslateText(40);
                        break;
                    default:
                        ViewModel.StatusArea.InstanceDataSetState = InstanceDataSetState.Allright;
                        break;
                }
            }

            // Only this block checks StatusArea for null and catches parse failures. An unknown
            // role shows the raw UserLevel string, while a number that parses but matches no case
            // leaves UserInfo unchanged.
            if (!string.IsNullOrEmpty(dtmInfo.UserLevel) && ViewModel.StatusArea != null)
            {
                try
                {
                    switch ((Constants.UserRole)Enum.Parse(typeof(Constants.UserRole), dtmInfo.UserLevel, true))
                    {
                        case Constants.UserRole.Administrator:
                            ViewModel.StatusArea.UserInfo = TextResources.TranslateText(DefaultStrings.SB_TEXT_ADMINISTRATOR);
                            break;
                        case Constants.UserRole.Maintenance:
                            ViewModel.StatusArea.UserInfo = TextResources.TranslateText(DefaultStrings.SB_TEXT_MAINTENANCE);
                            break;
                        case Constants.UserRole.Observer:
                            ViewModel.StatusArea.UserInfo = TextResources.TranslateText(DefaultStrings.SB_TEXT_OBSERVER);
                            break;
                        case Constants.UserRole.OEMService:
                            ViewModel.StatusArea.UserInfo = TextResources.TranslateText(DefaultStrings.SB_TEXT_OEM_SERVICE);
                            break;
                        case Constants.UserRole.Operator:
                            ViewModel.StatusArea.UserInfo = TextResources.TranslateText(DefaultStrings.SB_TEXT_OPERATOR);
                            break;
                        case Constants.UserRole.PlanningEngineer:
                            ViewModel.StatusArea.UserInfo = TextResources.TranslateText(DefaultStrings.SB_TEXT_PLANNING_ENGINEER);
                            break;
                    }
                }
                catch (Exception)
                {
                    ViewModel.StatusArea.UserInfo = dtmInfo.UserLevel;
                }
            }

            if (dtmInfo.IsPrivateDialogEnabledSpecified)
            {
                ViewModel.PrivateDialogEnabled = dtmInfo.IsPrivateDialogEnabled;
            }

            if (!string.IsNullOrEmpty(dtmInfo.DtmName) && ViewModel.IdentificationArea != null)
            {
                ViewModel.IdentificationArea.DeviceName = dtmInfo.DtmName;
                // Both checks are case-sensitive. A name containing 'H6' shows HART 6 and any
                // other name HART 7, and then a name containing 'FF' clears the type, so 'XY FF
                // H6' ends with an empty type.
                ViewModel.IdentificationArea.DeviceType = dtmInfo.DtmName.Contains("H6") ? "HART 6" : "HART 7";
                if (dtmInfo.DtmName.Contains("FF"))
                {
                    ViewModel.IdentificationArea.DeviceType = "";
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can register a different set. Each mapper is keyed by control
        /// info, data and view model types, and MapControlData looks it up by the view model type.
        /// </summary>
        protected virtual void RegisterControlMappers()
        {
            ControlMappers.AddControlMapper<FdtTextControlInfo, ControlDataInfo, TextControlViewModel>(new TextControlDataMapper());
            ControlMappers.AddControlMapper<FdtComboBoxControlInfo, ControlDataInfo, ComboBoxControlViewModel>(new ComboBoxControlDataMapper());
            ControlMappers.AddControlMapper<FdtStaticTextControlInfo, ControlDataInfo, StaticTextControlViewModel>(new StaticTextControlDataMapper());
            ControlMappers.AddControlMapper<FdtCaptionControlInfo, ControlDataInfo, CaptionControlViewModel>(new CaptionControlDataMapper());
            ControlMappers.AddControlMapper<FdtImageControlInfo, ControlDataInfo, ImageControlViewModel>(new ImageControlDataMapper());
            ControlMappers.AddControlMapper<FdtBitEnumeratedControlInfo, ControlDataInfo, BitEnumeratedControlViewModel>(new BitEnumeratedControlDataMapper());
            ControlMappers.AddControlMapper<FdtOptionControlInfo, ControlDataInfo, OptionControlViewModel>(new OptionControlDataMapper());
            ControlMappers.AddControlMapper<FdtPackedAsciiControlInfo, ControlDataInfo, PackedAsciiControlViewModel>(new PackedAsciiControlDataMapper());
            ControlMappers.AddControlMapper<FdtButtonControlInfo, ControlDataInfo, ButtonControlViewModel>(new ButtonControlDataMapper());
            ControlMappers.AddControlMapper<FdtIpAddressControlInfo, ControlDataInfo, IpAddressControlViewModel>(new IpAddressControlDataMapper());
        }

        /// <summary>
        /// Virtual like RegisterControlMappers; both view mappers receive this mapper instance.
        /// </summary>
        protected virtual void RegisterApplicationViewMappers()
        {
            ApplicationViewMappers.AddApplicationViewMapper<GenericViewInfo, GenericApplicationViewViewModel>(new CustomizedGenericApplicationViewMapper(this));
            ApplicationViewMappers.AddApplicationViewMapper<TabbedViewInfo, GenericTabbedApplicationViewViewModel>(new TabbedApplicationViewMapper(this));
        }

        /// <summary>
        /// Copies one entry onto its view model and recurses into child entries depth first, so the
        /// view tree mirrors the XML tree. An entry whose Entries is null gets no child list at
        /// all, while an empty array gives an empty one.
        /// </summary>
        private static void MapNavigationElement(MyNavigationElementViewModel viewModelElement, EntryInfo xmlElement)
        {
            viewModelElement.Label = xmlElement.Label;
            viewModelElement.ApplicationViewId = xmlElement.AssignedApplicationViewId;
            viewModelElement.ConnState = xmlElement.ConnState;

            if (xmlElement.Entries != null)
            {
                List<NavigationElementViewModel> childItems = new List<NavigationElementViewModel>();
                foreach (EntryInfo entry in xmlElement.Entries)
                {
                    MyNavigationElementViewModel child = new MyNavigationElementViewModel();
                    MapNavigationElement(child, entry);
                    childItems.Add(child);
                }
                viewModelElement.SetChildItems(childItems);
            }
        }

        /// <summary>
        /// Returns null, not an empty array, when there are no root entries.
        /// </summary>
        private MyNavigationElementViewModel[] MapNavigationElements(NavigationAreaInfo navigationAreaInfo)
        {
            List<MyNavigationElementViewModel> elements = new List<MyNavigationElementViewModel>();
            if (navigationAreaInfo.Entries != null && navigationAreaInfo.Entries.Length != 0)
            {
                foreach (EntryInfo entry in navigationAreaInfo.Entries)
                {
                    MyNavigationElementViewModel element = new MyNavigationElementViewModel();
                    MapNavigationElement(element, entry);
                    elements.Add(element);
                }
            }

            if (elements.Count > 0)
            {
                return elements.ToArray();
            }
            return null;
        }
    }
}
