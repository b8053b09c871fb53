/*
 * Provides a WinForms user-control base for the IDtmActiveXControl contract. Init checks the DTM
 * and the function call, stores them, and calls the OnInitialize hook. PrepareToRelease runs
 * OnPrepareToRelease on the control's synchronization context and then clears Dtm. UpdateUiArgs
 * pairs an update reason code with optional details for UI refresh requests.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using SolviZa.Common;

namespace SolviZa.FdtActiveX
{
    // Standard implementation for DTM integration user controls.
    public class FdtActiveXImpl : UserControl, IDtmActiveXControl
    {
        private IContainer _components;

        protected string ProgId { get; private set; }

        protected IDtm Dtm { get; private set; }

        protected string InvokeId { get; private set; }

        protected string FunctionCall { get; private set; }

        protected WindowsFormsSynchronizationContext SynchronizationContext { get; private set; }

        /// <summary>
        /// The constructor chains to the private one, which builds the component container first;
        /// the synchronization context is then created on the constructing thread.
        /// </summary>
        protected FdtActiveXImpl(string progId) : this()
        {
            ProgId = progId;
            SynchronizationContext = new WindowsFormsSynchronizationContext();
        }

        private FdtActiveXImpl()
        {
            InitializeComponent();
        }

        #region Implementation of IDtmActiveXControl
        bool IDtmActiveXControl.Init(string invokeId, string functionCall, IDtm dtm)
        {
            // A null DTM, or a function call without the schema reference, is rejected and nothing
            // is stored.
            if (dtm == null || !functionCall.Contains("x-schema:DTMFunctionCallSchema.xml"))
                return false;
            
            Dtm         = dtm;
            InvokeId    = invokeId;
            FunctionCall = functionCall;
            // The hook runs only after all three properties are set, so overrides can use them.
            OnInitialize(); 
            
            return true;
        }

        bool IDtmActiveXControl.PrepareToRelease()
        {
            // NOTE: Send is used here instead of Invoke.
            SynchronizationContext.Send(SynchronizedPrepareToRelease, null);
            return true;
        }
        #endregion

        protected virtual void OnInitialize()
        { }

        // Override, not event handler, since this must be called last always (upon controled shutdown).
        protected virtual void OnPrepareToRelease()
        { }

        private void SynchronizedPrepareToRelease(object state)
        {
            OnPrepareToRelease();
            // The DTM is cleared only after the hook, so the hook can still call it.
            Dtm = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
                _components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }

    /// <summary>
    /// Parameter class to trigger UI updates
    /// </summary>
    internal class UpdateUiArgs
    {
        public UpdateUiArgs(int reason, object details)
        {
            this.Reason = reason;
            this.Details = details;
        }

        public object Details { get; private set; }
        public int Reason { get; private set; }

        /// <summary>
        /// These constants alias reason codes; REASON_UPDATE_PARTIAL_VALUES is the UpdateViewData
        /// reason that DiagnosisDtmController handles.
        /// </summary>
        public const int REASON_CONNECTION_STATE_CHANGED = DtmIntegration.Constants.UpdateReason.DtmStatusChanged;
        public const int REASON_UPDATE_PARTIAL_VALUES = (int)SharedEnums.DtmUiUpdateReason.UpdateViewData;
        public const int REASON_VIEW_RESTORE_FROM_DTM = (int)SharedEnums.DtmUiUpdateReason.LoadLayout;
    }
} // namespace
