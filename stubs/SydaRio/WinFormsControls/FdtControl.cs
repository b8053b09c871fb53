// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// Base of the controls shown in an application view. The framework controls lay out a label
    /// (child "_label") on the left, the value next to it and the unit (child "_unit") after it;
    /// they show what their view model holds and follow its changes.
    /// </summary>
    public class FdtControl : UserControl
    {
        internal const int DefaultLabelWidth = 160;
        internal const int Gap = 4;

        private ViewModelElement _viewModelElement;
        private ToolTip _toolTip;
        private string _tooltip;
        private int _labelLines = 1;
        private bool _arranging;
        private bool _sizingToPreferred;

        public FdtControl()
        {
            Size = new Size(400, 26);
        }

        /// <summary>The view model bound by BindViewModelElement (each framework control
        /// offers it as its typed ViewModelElement).</summary>
        internal ViewModelElement BoundViewModelElement
        {
            get { return _viewModelElement; }
        }

        /// <summary>
        /// The application view holding this control (the first parent that is an
        /// IApplicationView), or null.
        /// </summary>
        protected Control ApplicationView
        {
            get
            {
                for (Control parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is IApplicationView)
                    {
                        return parent;
                    }
                }
                return null;
            }
        }

        /// <summary>Tooltip of the whole control (label and value).</summary>
        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                _tooltip = value;
                ApplyTooltip();
            }
        }

        /// <summary>Number of text lines the label may take.</summary>
        public int LabelLines
        {
            get { return _labelLines; }
            set
            {
                _labelLines = Math.Max(1, value);
                ArrangeChildren();
            }
        }

        internal void UnbindViewModelElement()
        {
            if (_viewModelElement != null)
            {
                _viewModelElement.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModelElement = null;
            }
        }

        /// <summary>
        /// Binds the view model: all properties are shown once, then each change as it comes.
        /// </summary>
        internal void BindViewModelElement(ViewModelElement viewModelElement)
        {
            UnbindViewModelElement();
            _viewModelElement = viewModelElement;
            if (viewModelElement != null)
            {
                viewModelElement.PropertyChanged += HandleViewModelPropertyChanged;
                ShowViewModelProperty(null);
                ArrangeChildren();
            }
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowViewModelProperty(e.PropertyName);
        }

        /// <summary>
        /// Shows one property of the view model (all of them for a null name). The base shows the
        /// ControlViewModel properties Visible and Tooltip.
        /// </summary>
        internal virtual void ShowViewModelProperty(string propertyName)
        {
            ControlViewModel control = _viewModelElement as ControlViewModel;
            if (control == null)
            {
                return;
            }
            bool all = string.IsNullOrEmpty(propertyName);
            if (all || propertyName == "Visible")
            {
                Visible = control.Visible;
            }
            ParameterControlViewModel parameter = control as ParameterControlViewModel;
            if (parameter != null)
            {
                // A view model without a tooltip leaves the control's own.
                if ((all || propertyName == "Tooltip") && parameter.Tooltip != null)
                {
                    Tooltip = parameter.Tooltip;
                }
                if (all || propertyName == "LabelLines")
                {
                    LabelLines = parameter.LabelLines;
                }
            }
        }

        /// <summary>Places the child controls; framework controls override it.</summary>
        internal virtual void LayoutChildren()
        {
        }

        /// <summary>The width the label needs for its text (0 for controls without a label).</summary>
        internal virtual int PreferredLabelWidth
        {
            get { return 0; }
        }

        /// <summary>The size the control needs; the generic view gives it this size.</summary>
        internal virtual Size PreferredControlSize
        {
            get { return Size; }
        }

        /// <summary>
        /// True once the control changed its own size after its view model was bound (as a control
        /// drawing its value itself does); the generic view then keeps that size.
        /// </summary>
        internal bool HasOwnSize { get; private set; }

        /// <summary>Gives the control its PreferredControlSize, unless it has a size of its own.</summary>
        internal void ApplyPreferredSize()
        {
            if (HasOwnSize)
            {
                return;
            }
            _sizingToPreferred = true;
            try
            {
                Size = PreferredControlSize;
            }
            finally
            {
                _sizingToPreferred = false;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!_sizingToPreferred && _viewModelElement != null && (width != Width || height != Height))
            {
                HasOwnSize = true;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        internal int LabelWidth
        {
            get
            {
                IApplicationView view = ApplicationView as IApplicationView;
                return view != null ? view.GetLabelWidth(DefaultLabelWidth) : DefaultLabelWidth;
            }
        }

        internal int LabelHeight(Control label)
        {
            return Math.Max(label.Font.Height * _labelLines + 4, 20);
        }

        internal void ArrangeChildren()
        {
            if (_arranging)
            {
                return;
            }
            _arranging = true;
            try
            {
                LayoutChildren();
            }
            finally
            {
                _arranging = false;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeChildren();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            ArrangeChildren();
            ApplyTooltip();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!string.IsNullOrEmpty(_tooltip))
            {
                ApplyTooltip();
            }
        }

        private void ApplyTooltip()
        {
            string text = _tooltip ?? string.Empty;
            IApplicationView view = ApplicationView as IApplicationView;
            if (_toolTip == null && (view == null && text.Length > 0))
            {
                _toolTip = new ToolTip();
            }
            foreach (Control child in Controls)
            {
                if (view != null)
                {
                    view.SetTooltip(child, text);
                }
                else if (_toolTip != null)
                {
                    _toolTip.SetToolTip(child, text);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnbindViewModelElement();
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                    _toolTip = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
