/*
 * Shows and edits the settings of a DTM configuration file kept under the common application data
 * folder. The constructor first builds the themed controls in code. It then opens the file's
 * appSettings into a DTMSettings value and binds each value to a control through a view model. If
 * the file is absent, only an error message is shown and nothing is bound. OK reads the view model
 * values and the data folder label back into a DTMSettings and writes them through the same opened
 * Configuration, skipping empty values; Cancel closes without writing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using NDXDTMConfigurator.Properties;

namespace VallaZa {
    public partial class MainForm : Form {
        /// <summary>
        /// One string per appSettings key, passed between the file and the controls as raw text
        /// with no parsing, so interval values are not checked to be numbers here.
        /// </summary>
        internal struct DTMSettings {
            internal string languageId;
            internal string loggingId;
            internal string modeId;
            internal string dataFolderPath;
            internal string monitorInterval;
            internal string positionInfoInterval;
            internal string deviceStatusInterval;
            internal string performanceInterval;
            internal string dtmVendor;
        };

        /// <summary>
        /// Set by ReadAppSettings and reused by SaveAppSettings, so the save goes to the same
        /// mapped file that was read. It stays null when the file was not found, and btnOk_Click
        /// checks that before saving.
        /// </summary>
        private Configuration _config;
        /// <summary>
        /// Key names inside the file's appSettings section; ReadAppSettings, SaveAppSettings and
        /// the language label all use them.
        /// </summary>
        private const string LogLevelKey = "LogLevel";
        private const string ExecutionModeKey = "ExecutionMode";
        private const string LanguageKey = "Language";
        private const string DataFolderKey = "DataPath";
        private const string MonitorIntervalKey = "MonitorInterval";
        private const string PositionInfoIntervalKey = "PositionInfoInterval";
        private const string DeviceStatusIntervalKey = "DeviceStatusInterval";
        private const string PerformanceIntervalKey = "PerformanceInterval";
        private const string DtmVendorKey = "DtmVendor";

        /// <summary>
        /// Order matters: InitializeComponent creates the designer controls, and
        /// InitializeControlsProgrammatically reads their positions and adds to their panels, so it
        /// has to come second.
        /// </summary>
        public MainForm() {
            InitializeComponent();

            InitializeControlsProgrammatically();

            // The executing assembly has to carry an AssemblyCompanyAttribute, since Company is
            // read straight off the cast result.
            string companyName = ((AssemblyCompanyAttribute)AssemblyCompanyAttribute.GetCustomAttribute(
                Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), inherit: false)).Company;

            // With CommonApplicationData at C:\ProgramData this gives
            // C:\ProgramData\<company>\Telnovo NDX Valve Manager
            // DTM\Config\TelnovoDTMProject.dll.config. The file is shared with the driver, not
            // owned by this tool.
            string configFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                     "\\" + companyName + "\\Telnovo NDX Valve Manager DTM\\Config\\TelnovoDTMProject.dll.config";

            // Nothing is created when the file is missing; the form still opens, with only the
            // error text.
            if (File.Exists(configFilePath)) {
                // Read config file settings
                DTMSettings ndx = ReadAppSettings(configFilePath);
                // ConfigureControls attaches the view models that btnOk_Click later casts and
                // reads, so those controls are only usable on this branch.
                ConfigureControls(ndx);
            }
            else {
                // labelInfo was cleared and turned red in InitializeControlsProgrammatically, so
                // this is the only text it can show.
                labelInfo.Text = "Error: Could not find configuration file!";
            }
        }

        /// <summary>
        /// Builds the themed controls that the designer file only declares, places them in
        /// panelSettings, panelAdvanced or the form, and wires the OK, Cancel and data folder
        /// clicks. Several positions are computed from designer controls, so InitializeComponent
        /// has to run first.
        /// </summary>
        private void InitializeControlsProgrammatically() {
            comboBoxLanguage = new FdtComboBoxControl2();
            comboBoxLogging = new FdtComboBoxControl2();
            comboBoxMode = new FdtComboBoxControl2();
            buttonOk = new FdtButtonControl2();
            buttonCancel = new FdtButtonControl2();
            buttonDataFolder = new FdtButtonControl2();
            monitorInterval = new FdtTextControl2();
            positionInfoInterval = new FdtTextControl2();
            deviceStatusInterval = new FdtTextControl2();
            performanceInterval = new FdtTextControl2();
            comboBoxDtmVendor = new FdtComboBoxControl2();
            // 
            // Language ComboBox
            // 
            comboBoxLanguage.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point);
            comboBoxLanguage.ForeColor = Color.FromArgb(((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))));
            comboBoxLanguage.LabelLines = 1;
            // Language sits in panelSettings while Logging sits in panelAdvanced, so both can use
            // (15, 10) without overlapping.
            comboBoxLanguage.Location = new System.Drawing.Point(15, 10);
            comboBoxLanguage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            comboBoxLanguage.Name = "comboBoxLanguage";
            comboBoxLanguage.Size = new System.Drawing.Size(462, 39);
            comboBoxLanguage.TabIndex = 10;
            comboBoxLanguage.Tooltip = null;
            // 
            // Logging ComboBox
            // 
            comboBoxLogging.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point);
            comboBoxLogging.ForeColor = Color.FromArgb(((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))));
            comboBoxLogging.LabelLines = 1;
            comboBoxLogging.Location = new System.Drawing.Point(15, 10);
            comboBoxLogging.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            comboBoxLogging.Name = "comboBoxLogging";
            comboBoxLogging.Size = new System.Drawing.Size(462, 39);
            comboBoxLogging.TabIndex = 11;
            comboBoxLogging.Tooltip = null;
            // 
            // Mode ComboBox
            // 
            comboBoxMode.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point);
            comboBoxMode.ForeColor = Color.FromArgb(((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))));
            comboBoxMode.LabelLines = 1;
            comboBoxMode.Location = new System.Drawing.Point(15, 57);
            comboBoxMode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            comboBoxMode.Name = "comboBoxMode";
            comboBoxMode.Size = new System.Drawing.Size(462, 39);
            comboBoxMode.TabIndex = 12;
            comboBoxMode.Tooltip = null;
            // 
            // monitorInterval
            // 
            monitorInterval.Location = new System.Drawing.Point(15, 104);
            // The text controls and the vendor combo are stacked 40 px apart inside panelAdvanced:
            // Y = 104, 144, 184, 224 and 264.
            monitorInterval.Name = "monitorInterval";
            monitorInterval.Size = new System.Drawing.Size(462, 39);
            // 
            // positionInfoInterval
            // 
            positionInfoInterval.Tooltip = "Overrides position info interval.";
            positionInfoInterval.Location = new System.Drawing.Point(15, 144);
            positionInfoInterval.Name = "positionInfoInterval";
            positionInfoInterval.Size = new System.Drawing.Size(462, 39);
            positionInfoInterval.Tooltip = "Has no effect when Observe UI is open.";

            // 
            // deviceStatusInterval
            // 
            deviceStatusInterval.Location = new System.Drawing.Point(15, 184);
            deviceStatusInterval.Name = "deviceStatusInterval";
            deviceStatusInterval.Size = new System.Drawing.Size(462, 39);
            // 
            // performanceInterval
            // 
            performanceInterval.Location = new System.Drawing.Point(15, 224);
            performanceInterval.Name = "performanceInterval";
            performanceInterval.Size = new System.Drawing.Size(462, 39);
            // 
            // dtmVendor
            // 
            comboBoxDtmVendor.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point);
            comboBoxDtmVendor.ForeColor = Color.FromArgb(((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))), ((Int32)(((Byte)(58)))));
            comboBoxDtmVendor.LabelLines = 1;
            comboBoxDtmVendor.Location = new System.Drawing.Point(15, 264);
            comboBoxDtmVendor.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            comboBoxDtmVendor.Name = "comboBoxDtmVendor";
            comboBoxDtmVendor.Size = new System.Drawing.Size(462, 39);
            comboBoxDtmVendor.TabIndex = 18;
            comboBoxDtmVendor.Tooltip = null;
            // 
            // OK Button
            // 
            buttonOk.Location = new System.Drawing.Point(150, labelInfo.Location.Y + labelInfo.Height + 20);
            // The Location set just above puts the button 20 px under labelInfo. With the
            // designer's Y of 447 and height of 13, that is Y = 480, computed before labelInfo
            // gets its larger font further down.
            buttonOk.Name = "buttonOk";
            buttonOk.Priority = ActionStyle.Primary;
            buttonOk.Size = new System.Drawing.Size(102, 32);
            buttonOk.TabIndex = 13;
            // 
            // Cancel Button
            // 
            buttonCancel.Location = new System.Drawing.Point(286, labelInfo.Location.Y + labelInfo.Height + 20);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Priority = ActionStyle.Secondary;
            buttonCancel.Size = new System.Drawing.Size(103, 32);
            buttonCancel.TabIndex = 14;
            // 
            // LogFolder button
            // 
            buttonDataFolder.Location = new System.Drawing.Point(labelDataFolder.Location.X + 2, labelDataFolder.Location.Y + labelDataFolder.Height + 5);
            // The Location set just above places the button under the data folder label inside
            // panelSettings: X = 196 + 2 = 198, Y = 59 + 49 + 5 = 113.
            buttonDataFolder.Name = "buttonLogFolder";
            buttonDataFolder.Priority = ActionStyle.Secondary;
            buttonDataFolder.Size = new Size(70, 22);
            buttonDataFolder.TabIndex = 17;
            // 
            // panelSettings
            // 
            panelSettings.Controls.Add(comboBoxLanguage);
            // Only Language and the data folder button are added to the always visible settings
            // panel; the rest go into the collapsible advanced panel.
            panelSettings.Controls.Add(buttonDataFolder);
            // 
            // panelAdvanced
            // 
            panelAdvanced.Controls.Add(comboBoxLogging);
            // These controls are only visible after buttonExpand toggles panelAdvanced, which the
            // designer creates hidden.
            panelAdvanced.Controls.Add(comboBoxMode);
            panelAdvanced.Controls.Add(monitorInterval);
            panelAdvanced.Controls.Add(positionInfoInterval);
            panelAdvanced.Controls.Add(deviceStatusInterval);
            panelAdvanced.Controls.Add(performanceInterval);
            panelAdvanced.Controls.Add(comboBoxDtmVendor);
            // The advanced controls reach down to 264 + 39 = 303 px, while the panel is 150 px
            // high, so it has to scroll.
            panelAdvanced.AutoScroll = true;

            // 
            // Add to form
            // 
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);

            // Configure form and controls
            string imagesFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images");
            // Replaces the icon InitializeComponent loaded from resources. Both this call and
            // Image.FromFile need the files to exist in the Images folder beside the assembly, or
            // the form constructor throws.
            this.Icon = Icon.ExtractAssociatedIcon(Path.Combine(imagesFolder, "CompanyIconNoName.ico"));
            this.pictureBoxDevice.Image = Image.FromFile(Path.Combine(imagesFolder, "Device.png"));

            // Overrides the designer caption of the title label.
            this.labelTitle.Font = new Font("Maven Pro Light", 16, FontStyle.Regular);
            this.labelTitle.ForeColor = Constants.BrandColorLightBlue;
            this.labelTitle.Text = "NDX DTM Settings";

            // Cleared so that the designer placeholder "info" is not shown on a normal start.
            labelInfo.Text = "";
            labelInfo.ForeColor = Color.Red;
            labelInfo.Font = new Font("Maven Pro Light", 14, FontStyle.Regular);

            // Each themed button is expected to hold a child Button named _button. Caption, size
            // and click handler go on that inner control, and its size is matched to the outer
            // control set above.
            var okButton = buttonOk.Controls["_button"] as Button;
            okButton.Text = "OK";
            okButton.Size = buttonOk.Size;
            okButton.Click += btnOk_Click;

            var cancelButton = buttonCancel.Controls["_button"] as Button;
            cancelButton.Text = "Cancel";
            cancelButton.Size = buttonCancel.Size;
            cancelButton.Click += btnCancel_Click;

            // The click opens a folder dialog whose result is shown in labelDataFolder, the label
            // btnOk_Click reads back.
            var dataFolderButton = buttonDataFolder.Controls["_button"] as Button;
            dataFolderButton.Text = "Change...";
            dataFolderButton.Font = new Font("Arial", 8, FontStyle.Regular);
            dataFolderButton.Size = buttonDataFolder.Size;
            dataFolderButton.Click += btnDataFolder_Click;

            // Starts as Expand because panelAdvanced starts hidden; the toggle handlers swap it to
            // Collapse and back.
            buttonExpand.Image = Resources.Expand;
            buttonExpand.FlatAppearance.BorderSize = 0;

            labelAdvanced.ForeColor = Constants.DTMEnabledForeColor;
            labelAdvanced.Font = new Font("Arial", 8, FontStyle.Regular);

            labelDataFolderCaption.ForeColor = Constants.DTMEnabledForeColor;
            labelDataFolderCaption.Font = new Font("Arial", 10, FontStyle.Regular);

            labelDataFolder.ForeColor = Constants.DTMEnabledForeColor;
            labelDataFolder.Font = new Font("Arial", 8, FontStyle.Regular);
        }

        /// <summary>
        /// Lets the user pick a folder for the data path shown in labelDataFolder. Nothing is
        /// written to the file here; OK does that.
        /// </summary>
        private void btnDataFolder_Click(object sender, EventArgs e) {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.RootFolder = Environment.SpecialFolder.MyComputer;
            // The dialog opens at the current path, which usually ends with a backslash from the
            // file or an earlier pick.
            folderDlg.SelectedPath = labelDataFolder.Text;

            if (folderDlg.ShowDialog() == DialogResult.OK) {
                // A trailing backslash is appended, so picking C:\Data stores "C:\Data\". If the
                // dialog is cancelled, the label keeps its old text.
                labelDataFolder.Text = folderDlg.SelectedPath + "\\";
            }
        }

        /// <summary>
        /// Opens the file at path as an exe configuration, keeps it in _config for the later save,
        /// and copies the nine appSettings values into a new DTMSettings.
        /// </summary>
        private DTMSettings ReadAppSettings(string path) {
            // Map the new configuration file.
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = path;

            // Get the mapped configuration file
            _config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            // Each of the nine keys must be present in appSettings, since Value is read directly
            // from the indexer result.
            DTMSettings ndx = new DTMSettings();
            ndx.languageId = _config.AppSettings.Settings[LanguageKey].Value;
            ndx.loggingId = _config.AppSettings.Settings[LogLevelKey].Value;
            ndx.modeId = _config.AppSettings.Settings[ExecutionModeKey].Value;
            ndx.dataFolderPath = _config.AppSettings.Settings[DataFolderKey].Value;
            ndx.monitorInterval = _config.AppSettings.Settings[MonitorIntervalKey].Value;
            ndx.positionInfoInterval = _config.AppSettings.Settings[PositionInfoIntervalKey].Value;
            ndx.deviceStatusInterval = _config.AppSettings.Settings[DeviceStatusIntervalKey].Value;
            ndx.performanceInterval = _config.AppSettings.Settings[PerformanceIntervalKey].Value;
            ndx.dtmVendor = _config.AppSettings.Settings[DtmVendorKey].Value;
            return ndx;
        }

        /// <summary>
        /// Copies every non-empty field into the matching appSettings entry of _config, then saves
        /// the file. It relies on ReadAppSettings having set _config and on every key already
        /// existing.
        /// </summary>
        private void SaveAppSettings(DTMSettings settings) {
            // A null or empty field leaves the file's old value in place. For example, if no
            // language is selected and languageId is null, the Language key keeps what it had.
            if (!string.IsNullOrEmpty(settings.languageId))
                _config.AppSettings.Settings[LanguageKey].Value = settings.languageId;

            if (!string.IsNullOrEmpty(settings.loggingId))
                _config.AppSettings.Settings[LogLevelKey].Value = settings.loggingId;

            if (!string.IsNullOrEmpty(settings.modeId))
                _config.AppSettings.Settings[ExecutionModeKey].Value = settings.modeId;

            if (!string.IsNullOrEmpty(settings.dataFolderPath))
                _config.AppSettings.Settings[DataFolderKey].Value = settings.dataFolderPath;

            if (!string.IsNullOrEmpty(settings.monitorInterval))
                _config.AppSettings.Settings[MonitorIntervalKey].Value = settings.monitorInterval;

            if (!string.IsNullOrEmpty(settings.positionInfoInterval))
                _config.AppSettings.Settings[PositionInfoIntervalKey].Value = settings.positionInfoInterval;

            if (!string.IsNullOrEmpty(settings.deviceStatusInterval))
                _config.AppSettings.Settings[DeviceStatusIntervalKey].Value = settings.deviceStatusInterval;

            if (!string.IsNullOrEmpty(settings.performanceInterval))
                _config.AppSettings.Settings[PerformanceIntervalKey].Value = settings.performanceInterval;

            if (!string.IsNullOrEmpty(settings.dtmVendor))
                _config.AppSettings.Settings[DtmVendorKey].Value = settings.dtmVendor;

            // Writes to the file mapped in ReadAppSettings, the file the constructor found under
            // common application data.
            _config.Save();
        }

        /// <summary>
        /// Gives each combo box its choices and each text control a view model, attaches the view
        /// model, sets its Value from settings, and fills the child _label and _unit captions. The
        /// attached view models are what btnOk_Click later casts back and reads.
        /// </summary>
        private void ConfigureControls(DTMSettings settings) {
            // Language
            ComboBoxControlViewModel languageComboBoxViewModel = new ComboBoxControlViewModel();
            // The Tag is the string stored under the Language key and the Caption is what the user
            // sees; "Frame language" is stored as "0".
            languageComboBoxViewModel.SetChoices(new List<ChoiceViewModel> {
                new ChoiceViewModel() { Caption = "Frame language", Tag = "0" },
                new ChoiceViewModel() { Caption = "English", Tag = "1033" },
                  new ChoiceViewModel() { Caption = "German", Tag = "1031" },
                  new ChoiceViewModel() { Caption = "Chinese", Tag = "2052" },
            });
            comboBoxLanguage.AttachViewModelElement(languageComboBoxViewModel);
            // The value from the file is applied after the view model is attached to the control.
            languageComboBoxViewModel.Value = settings.languageId;
            // Each themed control is expected to contain children named _label and _unit; an empty
            // _unit means the value has no unit.
            comboBoxLanguage.Controls["_label"].Text = LanguageKey;
            comboBoxLanguage.Controls["_unit"].Text = "";

            // Internal logging
            ComboBoxControlViewModel loggingComboBoxViewModel = new ComboBoxControlViewModel();
            loggingComboBoxViewModel.SetChoices(new List<ChoiceViewModel> {
                new ChoiceViewModel() { Caption = "Normal", Tag = "2" },
                new ChoiceViewModel() { Caption = "Debug trace limited", Tag = "4" },
                new ChoiceViewModel() { Caption = "Debug trace full", Tag = "5" },
            });
            comboBoxLogging.AttachViewModelElement(loggingComboBoxViewModel);
            loggingComboBoxViewModel.Value = settings.loggingId;
            comboBoxLogging.Controls["_label"].Text = "Internal logging";
            comboBoxLogging.Controls["_unit"].Text = "";

            // Mode
            ComboBoxControlViewModel modeComboBoxViewModel = new ComboBoxControlViewModel();
            modeComboBoxViewModel.SetChoices(new List<ChoiceViewModel> {
                new ChoiceViewModel() { Caption = "Normal", Tag = "0" },
                new ChoiceViewModel() { Caption = "Service mode", Tag = "1" },
                new ChoiceViewModel() { Caption = "Test mode", Tag = "2" },
            });
            comboBoxMode.AttachViewModelElement(modeComboBoxViewModel);
            modeComboBoxViewModel.Value = settings.modeId;
            comboBoxMode.Controls["_label"].Text = "Execution mode";
            comboBoxMode.Controls["_unit"].Text = "";

            // Set data folder
            labelDataFolder.Text = settings.dataFolderPath;
            // Monitor interval
            var monitorIntervalViewModel = new TextControlViewModel();
            // The four interval fields use free text view models with a "ms" unit, so any string
            // the user types is saved as it is.
            monitorInterval.AttachViewModelElement(monitorIntervalViewModel);
            monitorIntervalViewModel.Value = settings.monitorInterval;
            monitorInterval.Controls["_label"].Text = "Monitor interval";
            monitorInterval.Controls["_unit"].Text = "ms";

            // Info interval
            var positionInfoIntervalViewModel = new TextControlViewModel();
            positionInfoInterval.AttachViewModelElement(positionInfoIntervalViewModel);
            positionInfoIntervalViewModel.Value = settings.positionInfoInterval;
            positionInfoInterval.Controls["_label"].Text = "Position Info interval";
            positionInfoInterval.Controls["_unit"].Text = "ms";

            // Device Status interval
            var deviceStatusIntervalViewModel = new TextControlViewModel();
            deviceStatusInterval.AttachViewModelElement(deviceStatusIntervalViewModel);
            deviceStatusIntervalViewModel.Value = settings.deviceStatusInterval;
            deviceStatusInterval.Controls["_label"].Text = "Device Status interval";
            deviceStatusInterval.Controls["_unit"].Text = "ms";

            // Performance interval
            var performanceIntervalViewModel = new TextControlViewModel();
            performanceInterval.AttachViewModelElement(performanceIntervalViewModel);
            performanceIntervalViewModel.Value = settings.performanceInterval;
            performanceInterval.Controls["_label"].Text = "Performance interval";
            performanceInterval.Controls["_unit"].Text = "ms";

            // DTM Vendor
            ComboBoxControlViewModel dtmVendorComboBoxViewModel = new ComboBoxControlViewModel();
            // The vendor is stored as the Tag string, "1" to "3", not as the caption.
            dtmVendorComboBoxViewModel.SetChoices(new List<ChoiceViewModel> {
                new ChoiceViewModel() { Caption = "Telnovo", Tag = "1" },
                new ChoiceViewModel() { Caption = "Northwind", Tag = "2" },
                new ChoiceViewModel() { Caption = "Valvatec", Tag = "3" },
            });
            comboBoxDtmVendor.AttachViewModelElement(dtmVendorComboBoxViewModel);
            dtmVendorComboBoxViewModel.Value = settings.dtmVendor;
            comboBoxDtmVendor.Controls["_label"].Text = "DTM Vendor";
            comboBoxDtmVendor.Controls["_unit"].Text = "";
        }

        /// <summary>
        /// Closes without touching the file; values edited in the controls are dropped.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Gathers the current control values into a DTMSettings, saves them if a configuration was
        /// opened, and closes the form in either case.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e) {
            // _config is null when the file was missing. In that case ConfigureControls never ran,
            // so the view model casts below are skipped along with the save.
            if (_config != null) {
                DTMSettings settings = new DTMSettings();
                settings.languageId = ((ComboBoxControlViewModel)comboBoxLanguage.ViewModelElement).Value;
                settings.loggingId = ((ComboBoxControlViewModel)comboBoxLogging.ViewModelElement).Value;
                settings.modeId = ((ComboBoxControlViewModel)comboBoxMode.ViewModelElement).Value;
                // Taken from the label text, which holds either the value read from the file or
                // the last folder picked, with its trailing backslash.
                settings.dataFolderPath = labelDataFolder.Text;
                settings.monitorInterval = ((TextControlViewModel)monitorInterval.ViewModelElement).Value;
                settings.positionInfoInterval = ((TextControlViewModel)positionInfoInterval.ViewModelElement).Value;
                settings.deviceStatusInterval = ((TextControlViewModel)deviceStatusInterval.ViewModelElement).Value;
                settings.performanceInterval = ((TextControlViewModel)performanceInterval.ViewModelElement).Value;
                settings.dtmVendor = ((ComboBoxControlViewModel)comboBoxDtmVendor.ViewModelElement).Value;

                // Fields left empty are skipped by SaveAppSettings, so their old values stay in
                // the file.
                SaveAppSettings(settings);
            }
            // Reached on both branches, so OK always closes the form, whether or not anything was
            // saved.
            Close();
        }

        /// <summary>
        /// Flips the advanced panel's visibility and shows Collapse while it is open, Expand while
        /// it is closed.
        /// </summary>
        private void buttonExpand_Click(object sender, EventArgs e) {
            panelAdvanced.Visible = !panelAdvanced.Visible;
            buttonExpand.Image = panelAdvanced.Visible ? Resources.Collapse : Resources.Expand;
        }

        /// <summary>
        /// Does the same toggle as buttonExpand_Click, for a mouse click instead of a button click.
        /// </summary>
        private void panelAdvancedHeader_MouseClick(object sender, MouseEventArgs e) {
            panelAdvanced.Visible = !panelAdvanced.Visible;
            buttonExpand.Image = panelAdvanced.Visible ? Resources.Collapse : Resources.Expand;
        }
    }
}
