/*
 * Groups the integer codes used for DTM integration and supplies English fallback texts for
 * user-interface text IDs. Constants holds only nested types, each with explicit numeric values:
 * one update-reason code and enums for DTM state, data set state and user role. DefaultStrings
 * fills a private dictionary once in its constructor, mapping each ID constant it declares to a
 * fixed English text. GetString then reads that dictionary and never fails: an ID without an entry
 * yields a marked placeholder built from the number. Some texts keep literal tokens such as {min},
 * {max}, {step} or {0}, which GetString returns unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolviZa.DtmIntegration
{
    /// <summary>
    /// Has no instance members, so callers reach its values through the type name, for example
    /// Constants.DtmState.Online or Constants.UpdateReason.DtmStatusChanged.
    /// </summary>
    internal class Constants
    {
        public class UpdateReason
        {
            /// <summary>
            /// As a const int, this value is compiled into each caller as the literal 1, so
            /// changing it needs those callers rebuilt as well.
            /// </summary>
            public const int DtmStatusChanged = 1;

        }
        #region Enums

            /// <summary>
            ///     DTM States
            /// </summary>
            public enum DtmState
            {
                /// <summary>
                /// Values run without gaps from 0 to 12; casting an int outside that range to
                /// DtmState does not throw but gives a value with no name here.
                /// </summary>
                Up = 0,
                NewCreated = 1,
                NewEnabled = 2,
                ExistingCreated = 3,
                Running = 4,
                Configured = 5,
                GoingOffline = 6,
                Online = 7,
                GoingOnline = 8,
                Destroyed = 9,
                CommunicationSet = 10,
                Zombie = 11,
                Aborted = 12
            }

        /// <summary>
        /// Values run from 0 to 3 with Default as 0, which is also the value of an uninitialized
        /// DataSetState field.
        /// </summary>
        public enum DataSetState
        {
            Default = 0,
            ValidModified = 1,
            InvalidModified = 2,
            AllDataLoaded = 3
        }

        #endregion

        #region User

        /// <summary>
        /// Roles are numbered 0 to 5 in the same order as the role texts at IDs 45 to 50, from
        /// Observer (0 and 45) to OEMService (5 and 50), although nothing here converts between the
        /// two.
        /// </summary>
        public enum UserRole
        {
            Observer = 0,
            Operator = 1,
            Maintenance = 2,
            PlanningEngineer = 3,
            Administrator = 4,
            OEMService = 5
        };

        #endregion
    }
    /// <summary>
    /// Each instance builds its own dictionary, so texts are looked up per instance and are not
    /// shared between instances.
    /// </summary>
    internal class DefaultStrings
    {
        /// <summary>
        /// Keyed by the ID constants below; the reference is readonly, and entries are added only
        /// by LoadDefaultStrings.
        /// </summary>
        private readonly Dictionary<int, string> _defaultStrings;

        public DefaultStrings()
        {
            _defaultStrings = new Dictionary<int, string>();
            // Must run after the dictionary is created, because LoadDefaultStrings reads its Count
            // and calls Add on it.
            LoadDefaultStrings();
        }

        /// <summary>
        /// Status, button, wizard and title IDs all share one number space. Values 2, 12, 63 and 70
        /// have no constant, and neither do 82 to 99, so GetString returns the placeholder for
        /// them.
        /// </summary>
        public const int SB_TEXT_CONNECTED = 0;
        public const int SB_TEXT_DISCONNECTED = 1;
        public const int SB_TIPTEXT_VALIDMODIFIED = 3;
        public const int SB_TIPTEXT_INVALIDMODIFIED = 4;
        public const int SB_TIPTEXT_ALLDATALOADED = 5;
        public const int SB_TIPTEXT_DEFAULT = 6;
        public const int SB_TIPTEXT_COMMUNICATING = 7;
        public const int SB_TEXT_DATASET = 8;
        public const int SB_TEXT_DATASET_LOCKED = 9;
        public const int SB_TEXT_DEVICE = 10;
        public const int SB_TEXT_DEVICE_LOCKED = 11;
        public const int SB_TIPTEXT_FAILURE = 13;
        public const int SB_TIPTEXT_FUNCTIONAL_CHECK = 14;
        public const int SB_TIPTEXT_OFF_SPECIFICATION = 15;
        public const int SB_TIPTEXT_MAINTENANCE_REQUIRED = 16;
        public const int SB_TIPTEXT_OK = 17;
        public const int SB_TIPTEXT_DIAGNOSIS_DEACTIVATED = 18;
        public const int VALIDATION_UNKNOWN = 19;
        public const int VALIDATION_OUT_OF_NUMERIC_RANGE = 20;
        public const int VALIDATION_OUT_OF_STRINGLENTH_RANGE = 21;
        public const int VALIDATION_INVALID_INTEGER_FORMAT = 22;
        public const int VALIDATION_INVALID_DOUBLE_FORMAT = 23;
        public const int VALIDATION_INVALID_STEP = 24;
        public const int SB_TIPTEXT_MODIFIED_IN_DEVICE = 25;
        public const int SB_TIPTEXT_DIRECT_MODE = 26;
        public const int TB_ACTION_DISABLED = 27;
        public const int ICON_TOOLTIP_INSECUREVALUE = 28;
        public const int ICON_TOOLTIP_DYNAMICVALUE = 29;
        public const int ICON_TOOLTIP_VALIDMODIFIED = 30;
        public const int POPUP_COLLAPSE_ALL = 31;
        public const int POPUP_EXPAND_ALL = 32;
        public const int SB_TEXT_DEVICE_DATASET = 33;
        public const int SB_TEXT_DEVICE_DATASET_LOCKED = 34;
        public const int ICON_TOOLTIP_PARAMSTATE_INVALIDVALUE = 35;
        public const int ICON_TOOLTIP_PARAMSTATE_DATASETVALUE = 36;
        public const int ICON_TOOLTIP_PARAMSTATE_INSECUREVALUE = 37;
        public const int ICON_TOOLTIP_PARAMSTATE_DYNAMICVALUE = 38;
        public const int ICON_TOOLTIP_PARAMSTATE_VALIDMODIFIED = 39;
        public const int ICON_TOOLTIP_INSTANCESTATE_NOT_ALLDATALOADED = 40;
        public const int SB_TEXT_CONNECTING = 41;
        public const int SB_TEXT_DISCONNECTING = 42;
        public const int SB_TEXT_STANDBY = 43;
        public const int SB_TEXT_DISTURBED = 44;
        public const int SB_TEXT_OBSERVER = 45;
        public const int SB_TEXT_OPERATOR = 46;
        public const int SB_TEXT_MAINTENANCE = 47;
        public const int SB_TEXT_PLANNING_ENGINEER = 48;
        public const int SB_TEXT_ADMINISTRATOR = 49;
        public const int SB_TEXT_OEM_SERVICE = 50;

        //Button
        public const int BTN_TEXT_OK = 51;
        public const int BTN_TEXT_CANCEL = 52;
        public const int BTN_TEXT_APPLY = 53;
        public const int BTN_TEXT_DISCARD = 54;
        public const int BTN_TEXT_CLOSE = 55;
        public const int BTN_TEXT_NEXT = 56;
        public const int BTN_TEXT_BACK = 57;
        public const int BTN_TEXT_FINISH = 58;

        //Wizard
        public const int WIZ_TEXT_ASSEMBLY = 59;
        public const int WIZ_TEXT_ASSEMBLY_DESC = 60;
        public const int WIZ_TEXT_CALIBRATION = 61;
        public const int WIZ_TEXT_CALIBRATION_DESC = 62;
        public const int WIZ_TEXT_FINISH = 64;
        public const int WIZ_TEXT_FINISH_DESC = 65;
        public const int WIZ_TEXT_FINISH_DESC_FAIL = 66;
        public const int WIZ_TEXT_IN_PROGRESS = 67;
        public const int WIZ_TEXT_TEST = 68;
        public const int WIZ_TEXT_TEST_DESC = 69;
        public const int WIZ_TEXT_TEST_SELECT = 71;
        public const int WIZ_TEXT_TEST_SELECT_DESC = 72;
        public const int WIZ_TEXT_TEST_INPUT = 73;
        public const int WIZ_TEXT_TEST_INPUT_DESC = 74;
        public const int WIZ_TEXT_TEST_EXECUTE = 75;
        public const int WIZ_TEXT_TEST_RESULTS = 76;
        public const int WIZ_TEXT_TEST_FINISH_DESC = 77;
        public const int BTN_TEXT_REFRESH = 78;

        public const int TITLE_PARAMETRIZE = 79;
        public const int TITLE_ONLINEPARAMETRIZE = 80;
        public const int TITLE_DIAGNOSIS = 81;

        //Security
        public const int TEXT_ID_USER = 100;

        /// <summary>
        /// Returns the stored text when the ID has an entry and otherwise a placeholder, so the
        /// result is never null and no int input throws. For example, GetString(8) gives "Data set"
        /// and GetString(12) gives "##UI_TEXT_12".
        /// </summary>
        public string GetString(int id)
        {
            if (_defaultStrings.ContainsKey(id))
            {
                return _defaultStrings[id];
            }
            // The "##UI_TEXT_" prefix marks an ID without an entry; a negative ID gives, for
            // example, "##UI_TEXT_-1".
            return string.Format("##UI_TEXT_{0}", id);
        }

        /// <summary>
        /// Adds exactly one entry for each ID constant in this class. Dictionary.Add throws
        /// ArgumentException on a repeated key, so a new constant that reuses an existing number
        /// makes the constructor fail.
        /// </summary>
        private void LoadDefaultStrings()
        {
            // Returns early if the dictionary already has entries; a second fill would otherwise
            // throw on its first Add, because every key is already present.
            if (_defaultStrings.Count > 0)
            {
                return;
            }
            _defaultStrings.Add(SB_TEXT_CONNECTED, "Connected");
            _defaultStrings.Add(SB_TEXT_DISCONNECTED, "Disconnected");
            _defaultStrings.Add(SB_TIPTEXT_VALIDMODIFIED, "Data set is valid modified.");
            _defaultStrings.Add(SB_TIPTEXT_INVALIDMODIFIED, "Data set is invalid modified.");
            _defaultStrings.Add(SB_TIPTEXT_ALLDATALOADED, "All data is loaded");
            _defaultStrings.Add(SB_TIPTEXT_DEFAULT, "Default");
            _defaultStrings.Add(SB_TIPTEXT_COMMUNICATING, "Communication with device is in progress");
            _defaultStrings.Add(SB_TEXT_DATASET, "Data set");
            _defaultStrings.Add(SB_TEXT_DATASET_LOCKED, "Data set locked");
            _defaultStrings.Add(SB_TEXT_DEVICE, "Device");
            _defaultStrings.Add(SB_TEXT_DEVICE_LOCKED, "Device locked");
            _defaultStrings.Add(SB_TIPTEXT_FAILURE, "Failure");
            _defaultStrings.Add(SB_TIPTEXT_FUNCTIONAL_CHECK, "Functional check");
            _defaultStrings.Add(SB_TIPTEXT_OFF_SPECIFICATION, "Off specification");
            _defaultStrings.Add(SB_TIPTEXT_MAINTENANCE_REQUIRED, "Maintenance required");
            _defaultStrings.Add(SB_TIPTEXT_OK, "OK");
            _defaultStrings.Add(SB_TIPTEXT_DIAGNOSIS_DEACTIVATED, "Diagnosis deactivated");
            _defaultStrings.Add(VALIDATION_UNKNOWN, "Unknown validation error");
            // The {min} and {max} tokens are named, not numbered; string.Format would reject them
            // with a FormatException, so any substitution has to replace them as plain text.
            _defaultStrings.Add(VALIDATION_OUT_OF_NUMERIC_RANGE, "Numeric value must be within {min} and {max}");
            _defaultStrings.Add(VALIDATION_OUT_OF_STRINGLENTH_RANGE, "String length must be within {min} and {max}");
            _defaultStrings.Add(VALIDATION_INVALID_INTEGER_FORMAT, "Input is not a valid whole number");
            _defaultStrings.Add(VALIDATION_INVALID_DOUBLE_FORMAT, "Input is not a valid floating number");
            // The {step} token, like {min} and {max}, is returned literally and has to be replaced
            // by the caller.
            _defaultStrings.Add(VALIDATION_INVALID_STEP, "Input value must be divisible by {step}");
            _defaultStrings.Add(SB_TIPTEXT_MODIFIED_IN_DEVICE, "Data modified in device");
            _defaultStrings.Add(SB_TIPTEXT_DIRECT_MODE, "Direct mode");
            _defaultStrings.Add(TB_ACTION_DISABLED, "This button is currently disabled.");
            _defaultStrings.Add(ICON_TOOLTIP_INSECUREVALUE,
                "Value is not available.");
            _defaultStrings.Add(ICON_TOOLTIP_DYNAMICVALUE, "This value is read from device periodically.");
            _defaultStrings.Add(ICON_TOOLTIP_VALIDMODIFIED, "This value is modified.");
            _defaultStrings.Add(POPUP_COLLAPSE_ALL, "Collapse");
            _defaultStrings.Add(POPUP_EXPAND_ALL, "Expand");
            _defaultStrings.Add(SB_TEXT_DEVICE_DATASET, "Device/Data set");
            _defaultStrings.Add(SB_TEXT_DEVICE_DATASET_LOCKED, "Device/Data set locked");
            _defaultStrings.Add(ICON_TOOLTIP_PARAMSTATE_INVALIDVALUE, "Invalid modified");
            _defaultStrings.Add(ICON_TOOLTIP_PARAMSTATE_DATASETVALUE, "Data set value");
            _defaultStrings.Add(ICON_TOOLTIP_PARAMSTATE_INSECUREVALUE, "Insecure value");
            _defaultStrings.Add(ICON_TOOLTIP_PARAMSTATE_DYNAMICVALUE, "Cyclic refresh");
            _defaultStrings.Add(ICON_TOOLTIP_PARAMSTATE_VALIDMODIFIED, "Modified");
            _defaultStrings.Add(ICON_TOOLTIP_INSTANCESTATE_NOT_ALLDATALOADED,
                "Instance data set not equal device data set");
            _defaultStrings.Add(SB_TEXT_CONNECTING, "Connecting");
            _defaultStrings.Add(SB_TEXT_DISCONNECTING, "Disconnecting");
            _defaultStrings.Add(SB_TEXT_STANDBY, "Stand by");
            _defaultStrings.Add(SB_TEXT_DISTURBED, "Disturbed");
            _defaultStrings.Add(SB_TEXT_OBSERVER, "Observer");
            _defaultStrings.Add(SB_TEXT_OPERATOR, "Operator");
            _defaultStrings.Add(SB_TEXT_MAINTENANCE, "Maintenance personnel");
            _defaultStrings.Add(SB_TEXT_PLANNING_ENGINEER, "Planning Engineer");
            _defaultStrings.Add(SB_TEXT_ADMINISTRATOR, "Administrator");
            _defaultStrings.Add(SB_TEXT_OEM_SERVICE, "OEM Service");
            // This repeats the "OK" text of SB_TIPTEXT_OK under a separate key, so the two texts
            // can differ later without affecting each other.
            _defaultStrings.Add(BTN_TEXT_OK, "OK");
            _defaultStrings.Add(BTN_TEXT_CANCEL, "Cancel");
            _defaultStrings.Add(BTN_TEXT_APPLY, "Apply");
            _defaultStrings.Add(BTN_TEXT_DISCARD, "Discard");
            _defaultStrings.Add(BTN_TEXT_CLOSE, "Close");
            _defaultStrings.Add(BTN_TEXT_NEXT, "Next");
            _defaultStrings.Add(BTN_TEXT_BACK, "Back");
            _defaultStrings.Add(BTN_TEXT_FINISH, "Finish");
            _defaultStrings.Add(WIZ_TEXT_ASSEMBLY, "Assembly");
            _defaultStrings.Add(WIZ_TEXT_ASSEMBLY_DESC, "Check the assembly parameters of this view; Next downloads them to the device.");
            _defaultStrings.Add(WIZ_TEXT_CALIBRATION, "Calibration");
            _defaultStrings.Add(WIZ_TEXT_CALIBRATION_DESC, "Next calibrates the positioner on the valve.");
            // Has the same text as BTN_TEXT_FINISH but a separate ID, one for the wizard page
            // title and one for the button caption.
            _defaultStrings.Add(WIZ_TEXT_FINISH, "Finish");
            _defaultStrings.Add(WIZ_TEXT_FINISH_DESC, "Commissioning is complete.");
            _defaultStrings.Add(WIZ_TEXT_FINISH_DESC_FAIL, "Press Finish to start again.");
            // The numbered {0} slot fits string.Format; for example, formatting it with
            // "Calibration" gives "Calibration in progress...".
            _defaultStrings.Add(WIZ_TEXT_IN_PROGRESS, "{0} in progress...");
            _defaultStrings.Add(WIZ_TEXT_TEST, "Offline test");
            _defaultStrings.Add(WIZ_TEXT_TEST_DESC, "Next starts the offline test.");
            _defaultStrings.Add(WIZ_TEXT_TEST_SELECT, "Test selection");
            _defaultStrings.Add(WIZ_TEXT_TEST_SELECT_DESC, "Select the test to run.");
            _defaultStrings.Add(WIZ_TEXT_TEST_INPUT, "Test parameters");
            _defaultStrings.Add(WIZ_TEXT_TEST_INPUT_DESC, "Select the test type and template and enter the test parameters.");
            _defaultStrings.Add(WIZ_TEXT_TEST_EXECUTE, "Execute test");
            _defaultStrings.Add(WIZ_TEXT_TEST_RESULTS, "Test results");
            _defaultStrings.Add(WIZ_TEXT_TEST_FINISH_DESC, "The test data are read; Finish shows the results.");
            _defaultStrings.Add(BTN_TEXT_REFRESH, "Refresh");
            _defaultStrings.Add(TITLE_PARAMETRIZE, "Parameterize");
            _defaultStrings.Add(TITLE_ONLINEPARAMETRIZE, "Online Parameterize");
            _defaultStrings.Add(TITLE_DIAGNOSIS, "Diagnosis");
            // TEXT_ID_USER is 100, far beyond the other IDs, so it stays clear of any new IDs
            // numbered on from 81.
            _defaultStrings.Add(TEXT_ID_USER, "User");
        }
    }
}
