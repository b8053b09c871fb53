using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.Wizard.WizardStepControl
{
    /// <summary>
    /// User control that displays a wizard
    /// </summary>
    public class WizardStepControlUi : FdtControl, IDtmUiArea<WizardStepControlViewModel>
    {
        #region Private data

        // The attached view model
        private WizardStepControlViewModel _viewModel;

        //Component Designer
        private IContainer components;
        
        private Panel stepsPanel;
        private Label wizardLabel;

        #endregion

        #region Construtor

        /// <summary>
        /// Scales the designer size by 96 / vertical DPI, so at 120 DPI the 748 x 210 control
        /// becomes 598 x 168.
        /// </summary>
        public WizardStepControlUi()
        {
            InitializeComponent();

            //Scale the control according to the screen resolution
            this.Size = new System.Drawing.Size((int)(this.Width * Constants.ScaleFactor()), (int)(this.Height * Constants.ScaleFactor()));

            //Make label align according to resolution
            wizardLabel.Font = new Font(Constants.DTMFontName, Constants.ScaleFactor() * 14);
        }

        #endregion

        #region IDtmUiArea implementation

        public void ReleaseViewModelElement()
        {
            // Detach from the viewModelElement
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summary>
        /// Attaches the user interface to a viewModelElement
        /// </summary>
        /// <param name="viewModelElement">The viewModel element to attach</param>
        public void AttachViewModelElement(WizardStepControlViewModel viewModelElement)
        {
            // Detaches any earlier view model first, so one control never listens to two models.
            ReleaseViewModelElement();

            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            // A null property name refreshes every bound value at once.
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {
            // A null or empty name means all properties changed, so the label is refreshed in that
            // case as well.
            if (string.IsNullOrEmpty(propertyName) || propertyName == WizardStepControlViewModel.PropertyNames.Label)
            {
                wizardLabel.Text = _viewModel.Label;
            }

            // Steps are never copied into the control; a repaint makes the paint handler read them
            // again from the view model.
            if (propertyName == WizardStepControlViewModel.PropertyNames.Steps)
            {
                Refresh();
            }
        }

        /// <summary>
        /// The attached view model element
        /// </summary>
        public WizardStepControlViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Lays the steps out in one row, each 40 pixels wide and 200 pixels from the previous one,
        /// so step 3 starts at x = 400. The panel does not scroll, so steps past its width are cut
        /// off.
        /// </summary>
        private void stepsPanel_Paint(object sender, PaintEventArgs e)
        {

            int locationX = 0; // Step location x
            int locationY = 0; // Step location y
            int stepDiameter = 40; // Step diameter in pixels
            int stepDist = stepDiameter * 5; // Distance between steps in pixels

            // The handler reads _viewModel directly, so nothing is drawn while no view model is
            // attached.
            if (_viewModel == null || _viewModel.Steps == null)
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Loop throguh all steps
            for (int i = 0; i < _viewModel.Steps.Count; i++)
            {
                // Every step shares the same top, so the row stays on a single line.
                locationX = i * stepDist;

                // Draw the info message of state
                switch (_viewModel.Steps[i].State)
                {
                    // Every Active, Executing or Failed step writes its message into the same
                    // strip at the bottom of the panel. If more than one step is in these states,
                    // the messages overdraw each other.
                    case WizardActionHandler.WizardStepState.Active:
                        // Waiting for user
                        DrawStepInformation(e.Graphics, i + 1, _viewModel.Steps[i].Name, _viewModel.Steps[i].Description);
                        break;
                    case WizardActionHandler.WizardStepState.Executing:
                        // An action is being executed
                        DrawStepInformation(e.Graphics, i + 1, _viewModel.Steps[i].Name, _viewModel.Steps[i].ExecuteDescription);
                        break;
                    case WizardActionHandler.WizardStepState.Failed:
                        // Wizard failed
                        DrawStepInformation(e.Graphics, i + 1, _viewModel.Steps[i].Name, _viewModel.Steps[i].FailDescription);
                        break;
                }

                // Draw step
                DrawStep(e.Graphics, _viewModel.Steps[i].State, i + 1, _viewModel.Steps[i].Name, locationX, locationY, stepDiameter);

                // Draw connector except for last step
                if (i < _viewModel.Steps.Count - 1)
                {
                    // The connector starts 10 pixels after the circle and stops 8 pixels before
                    // the next one. Its colour follows the state of the left-hand step.
                    DrawStepConnector(e.Graphics, _viewModel.Steps[i].State,
                        new Point(locationX + stepDiameter + 10, locationY + stepDiameter / 2),
                        new Point(((i+1) * stepDist) - 8, locationY + stepDiameter / 2));
                }
            }
        }

        // Draw an round step in different colors
        private void DrawStep(Graphics graphics, WizardActionHandler.WizardStepState state, int stepNum, string name, int x, int y, int diameter)
        {
            // The one-pixel shift applies to everything drawn for this step, including the number
            // and the name.
            x += 1; // Move one pixel because of precision problems when drawing borders

            // One brush is reused for the fill, number, border and name, so its Color is set again
            // before each of those draws.
            using (SolidBrush solidBrushBackground = new SolidBrush(Constants.DTMStepInactiveColor))
            {
                Color textColor; // Color of text
                Color numberColor; // Color of step number
                Color borderColor; // Color of border around step

                // Set colors according to state
                switch (state)
                {
                    case WizardActionHandler.WizardStepState.Active:
                    case WizardActionHandler.WizardStepState.Executing:
                        // Current
                        textColor = Constants.DTMStepActiveColor;
                        numberColor = Constants.DTMStepActiveColor;
                        borderColor = Constants.DTMStepActiveColor;
                        break;
                    case WizardActionHandler.WizardStepState.Succeeded:
                        // Succeeded
                        solidBrushBackground.Color = Constants.DTMStepSucceededColor;
                        textColor = Constants.DTMStepSucceededColor;
                        numberColor = Color.White;
                        // Color.Empty is the marker for no border, and the check further down
                        // skips the outline for it.
                        borderColor = Color.Empty;
                        break;
                    case WizardActionHandler.WizardStepState.Failed:
                        // Failed
                        solidBrushBackground.Color = Constants.DTMStepFailedColor;
                        textColor = Constants.DTMStepFailedColor;
                        numberColor = Color.White;
                        borderColor = Color.Empty;
                        break;
                    case WizardActionHandler.WizardStepState.NotExecuted:
                    default:
                        // Inactive
                        solidBrushBackground.Color = Constants.DTMStepInactiveColor;
                        textColor = Constants.DTMStepTextInactiveColor;
                        numberColor = Constants.DTMStepTextInactiveColor;
                        borderColor = Color.Empty;
                        break;
                }

                // Draw filled circle
                graphics.FillEllipse(solidBrushBackground, new Rectangle(x, y, diameter, diameter));

                // Draw step number
                solidBrushBackground.Color = numberColor;
                using (Font font = new Font(Constants.DTMFontName, Constants.ScaleFactor() * 14))
                {
                    // The number is placed at a third of the width and a quarter of the height, so
                    // it is only roughly centred. It does not adjust for wide numbers.
                    graphics.DrawString(stepNum.ToString(), font, solidBrushBackground, new PointF(x + diameter / 3, y + diameter / 4));
                }

                // Draw border around step if this step has border
                if (borderColor != Color.Empty)
                {
                    solidBrushBackground.Color = borderColor;
                    using (Pen pen = new Pen(solidBrushBackground))
                    {
                        pen.Width = 2;
                        graphics.DrawEllipse(pen, new Rectangle(x, y, diameter, diameter));
                    }
                }

                // Draw step description
                solidBrushBackground.Color = textColor;
                using (Font font = new Font(Constants.DTMFontName, Constants.ScaleFactor() * 10))
                {
                    // Make sure the step name is align center if possible
                    SizeF stepNameSize = graphics.MeasureString(name, font);
                    // Centres the name under the circle with a 3-pixel nudge. The vertical
                    // position uses diameter rather than y, so it assumes the row starts at y = 0.
                    PointF point = new PointF(x + diameter / 2 - stepNameSize.Width / 2 + 3, diameter + diameter / 3);
                    // If centring would push the name past the left edge, as with a long name on
                    // the first step, the name is left-aligned at the circle instead.
                    if(x + diameter / 2 - stepNameSize.Width / 2 + 3 < 0)
                    {
                        point = new PointF(x - 3, diameter + diameter /3);
                    }
                    
                    graphics.DrawString(name, font, solidBrushBackground, point);
                }
            }
        }

        // Draw the connector between steps
        private void DrawStepConnector(Graphics graphics, WizardActionHandler.WizardStepState state, Point from, Point to)
        {
            Color color; // Color of the connector

            // Set color according to state
            switch (state)
            {
                case WizardActionHandler.WizardStepState.Succeeded:
                    // Succeeded
                    color = Constants.DTMStepSucceededColor;
                    break;
                case WizardActionHandler.WizardStepState.Failed:
                    // Failed
                    color = Constants.DTMStepFailedColor;
                    break;
                default:
                    // Not finished yet
                    color = Constants.DTMStepInactiveColor;
                    break;
            }

            using (SolidBrush solidBrush = new SolidBrush(color))
            {
                using (Pen pen = new Pen(solidBrush))
                {
                    // Draw dotted line
                    pen.Width = 5;
                    pen.DashStyle = DashStyle.Dot;
                    graphics.DrawLine(pen, from, to);
                }
            }
        }

        // Draw the information of the current state
        // This message will be shown in the middle of the control at the bottom
        private void DrawStepInformation(Graphics graphics, int stepNum, string name, string description)
        {
            using (SolidBrush solidBrush = new SolidBrush(Constants.DTMStepActiveColor))
            {
                using (Font font = new Font(Constants.DTMFontName, Constants.ScaleFactor() * 10))
                {
                    // The message box is three font lines high and anchored to the bottom of the
                    // panel, so its position follows panel resizes.
                    Rectangle rect = new Rectangle(0, stepsPanel.Height - font.Height * 3, stepsPanel.Width, font.Height * 3);
                    graphics.DrawString(description, font, solidBrush, rect);
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The label font was created in the constructor and is owned by this control, so it is
            // disposed here and cleared so it is not reused.
            if (!IsDisposed && wizardLabel.Font != null)
            {
                wizardLabel.Font.Dispose();
                wizardLabel.Font = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.stepsPanel = new System.Windows.Forms.Panel();
            this.wizardLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // stepsPanel
            // 
            this.stepsPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.stepsPanel.Location = new System.Drawing.Point(80, 60);
            this.stepsPanel.Name = "stepsPanel";
            this.stepsPanel.Size = new System.Drawing.Size(665, 150);
            this.stepsPanel.TabIndex = 0;
            this.stepsPanel.Paint += new PaintEventHandler(this.stepsPanel_Paint);
            // 
            // wizardLabel
            // 
            this.wizardLabel.AutoSize = true;
            this.wizardLabel.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point,
                        ((byte)(0)));
            this.wizardLabel.Location = new System.Drawing.Point(14, 13);
            this.wizardLabel.Name = "wizardLabel";
            this.wizardLabel.Size = new System.Drawing.Size(121, 22);
            this.wizardLabel.TabIndex = 1;
            this.wizardLabel.Text = "Wizard Label";
            // 
            // WizardStepControlUi
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardLabel);
            this.Controls.Add(this.stepsPanel);
            this.Name = "WizardStepControlUi";
            this.Size = new System.Drawing.Size(748, 210);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
