/*
 * Owner-draws the navigation tree of the application area as full-width rows with an icon and a
 * name, both taken from node text of the form "Name [icon]". Node tags carry the state: "disabled"
 * greys the row and blocks its selection, "selected" blocks reselecting the current node, and any
 * other tag draws normally. Expanding is always cancelled. EnableOneNavigationNode and
 * EnableAllNavigationNodes rewrite the tags and then repaint, which runs MyDrawNode again for
 * every row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

using System.Drawing.Drawing2D;
using SolviZa.Properties;

namespace SolviZa.Theme
{
    class AdvancedApplicationArea2 : AdvancedApplicationArea
    {
        /// <summary>
        /// Maps the name inside the brackets of a node text to its bitmap. Any name not found here
        /// is drawn with "list".
        /// </summary>
        private Dictionary<string, Bitmap> icons;
        private const string NodeDisabled = "disabled";
        private const string NodeSelected = "selected";
        /// <summary>
        /// Node count seen at the last draw. A change makes MyDrawNode skip one node and schedule a
        /// full repaint.
        /// </summary>
        private int KnownNodes = 0;

        public AdvancedApplicationArea2()
            : base()
        {
            InitializeComponent();

            icons = new Dictionary<string, Bitmap>();
            icons.Add("eye", Properties.Resources.eye);
            icons.Add("wrenches", Properties.Resources.wrenches);
            icons.Add("cog", Properties.Resources.cog);
            icons.Add("list", Properties.Resources.list);
            icons.Add("bars", Properties.Resources.bars);
            icons.Add("tests", Properties.Resources.tests);
            icons.Add("signature", Properties.Resources.signature);
            icons.Add("test", Properties.Resources.test);
            icons.Add("results", Properties.Resources.results);
            icons.Add("commissioning", Properties.Resources.commissioning);

            this.ApplicationArea.BackColor = Color.FromArgb(255, 255, 255);
            this.ApplicationArea.BorderStyle = BorderStyle.None;

            this.NavigationArea.Font = new System.Drawing.Font("Arial", 12F);
            // Row height follows the screen DPI. ScaleFactor is 96 / DpiY, so at 144 DPI it is
            // about 0.667 and 32 / 0.667 gives 48 pixels.
            this.NavigationArea.ItemHeight = (int)Math.Ceiling((32 / Constants.ScaleFactor()));
            this.NavigationArea.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            this.NavigationArea.BackColor = Constants.DTMNavigationAreaBackColor;
            this.NavigationArea.BorderStyle = BorderStyle.None;

            this.Splitter.BackColor = Color.FromArgb(255, 255, 255);

            this.NavigationArea.DrawNode += new DrawTreeNodeEventHandler(MyDrawNode);
            this.NavigationArea.BeforeExpand += new TreeViewCancelEventHandler(MyCancelEvent);            
            this.NavigationArea.BeforeSelect += new TreeViewCancelEventHandler(SelectCancelEvent);            
            this.NavigationArea.ShowNodeToolTips = true;
        }

        private void SelectCancelEvent(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                // Cancels selecting a greyed-out node or the node that is already marked selected.
                if ((string)e.Node.Tag == NodeDisabled ||
                    (string)e.Node.Tag == NodeSelected)
                {
                    e.Cancel = true;
                }
            }
        }

        private void MyCancelEvent(object sender, TreeViewCancelEventArgs e)
        {
            // Every expand is cancelled, so child nodes never open.
            e.Cancel = true;
        }

        private void MyDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Force update the navigationarea when new elements are added.
            if (KnownNodes != NavigationArea.Nodes.Count)
            {
                KnownNodes = NavigationArea.Nodes.Count;
                NavigationArea.BeginUpdate();
                NavigationArea.EndUpdate();
                // EndUpdate alone does not repaint on every platform; the skipped node is drawn
                // on the next paint.
                NavigationArea.Invalidate();
                return;
            }

            SuspendLayout();

            // Get and set the bounds for the rectangle we're about to draw
            Rectangle rect = e.Node.Bounds;
            // Starts 40 pixels left of the text bounds so the fill also covers the icon, and spans
            // the full tree width.
            Rectangle outerRect = new Rectangle(rect.Left - 40, rect.Top, e.Node.TreeView.Width, (int)Math.Ceiling(32 / Constants.ScaleFactor()));

            // Define pens and brushes
            SolidBrush brush = null;
            Image image = null;
            Pen rectPen = new Pen(System.Drawing.Color.FromArgb(162, 162, 162));
            Font nodeFont = new Font("Arial", 12f);
            SolidBrush fontbrush = null;          
            
            // The regex splits the text into name and icon nodes
            string text = e.Node.Text;
            string name;
            string icon;
            // For example "Settings [cog]" gives name "Settings" and icon "cog". Text without a
            // bracketed suffix uses the whole text as the name.
            Match m = Regex.Match(text, @"(.+?) \[(.+?)\]");
            if (m.Success)
            {
                name = m.Groups[1].Value;
                icon = m.Groups[2].Value;
            }
            else
            {
                name = text;
                icon = "list";
            }
            icon = icons.ContainsKey(icon) ? icon : "list";
            
            // Select what brush and image to use depending on if the node is selected or not
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                brush = new SolidBrush(Color.FromArgb(255, 255, 255));
            }
            else
            {
                brush = new SolidBrush(Constants.DTMNavigationAreaBackColor);
            }

            // Update drawings
            e.Graphics.FillRectangle(brush, outerRect);
            e.Graphics.DrawLine(rectPen, outerRect.Left, outerRect.Bottom, outerRect.Right, outerRect.Bottom);


            float factor = Constants.ScaleFactor();
            // Draw the actual text and image with modifications depending of the state
            if (e.Node.Tag != null && (string)e.Node.Tag == NodeDisabled)
            {
                fontbrush = new SolidBrush(System.Drawing.Color.Gray);
                // Disabled nodes get an altered copy of the icon from ExtendedImage next to gray
                // text.
                image = new ExtendedImage(new Bitmap(icons[icon])).GetHighlightImage(1.6f, 0, true);
            }
            else
            {
                fontbrush = new SolidBrush(System.Drawing.Color.Black);
                image = new Bitmap(icons[icon]);
            }

            // The icon is a square 36 pixels left of the text. At 144 DPI, 24 / 0.667 gives a side
            // of 36 pixels.
            Rectangle newRec = new Rectangle(rect.Location.X - 36, rect.Location.Y + (int)Math.Floor(3 / factor), (int)Math.Floor(24 / factor), (int)Math.Floor(24 / factor));
            e.Graphics.DrawImage(image, newRec);
            // A new bitmap is made on every draw, so it is disposed here straight after use.
            image.Dispose();            

            Point newPoint = new Point(rect.Location.X, rect.Location.Y + (int)Math.Floor(7 / factor));
            e.Graphics.DrawString(name, nodeFont, fontbrush, newPoint);

            // The tooltip shows the name without the bracketed icon suffix.
            e.Node.ToolTipText = name;

            nodeFont.Dispose();
            brush.Dispose();
            fontbrush.Dispose();
            rectPen.Dispose();

            ResumeLayout(false);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AdvancedApplicationArea2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AdvancedApplicationArea2";

            this.DoubleBuffered = true;

            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && NavigationArea.Font != null)
            {
                NavigationArea.Font.Dispose();
                NavigationArea.Font = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Nodes are matched by Text, so every top-level node with that text is treated the same.
        /// The match is tagged selected, which blocks reselecting it, or left untagged. All other
        /// nodes are disabled.
        /// </summary>
        public void EnableOneNavigationNode(TreeNode node, bool selected = true)
        {
            foreach (TreeNode nav in this.NavigationArea.Nodes)
            {
                if (nav.Text != node.Text)
                {
                    nav.Tag = NodeDisabled;
                }
                else
                {
                    nav.Tag = selected ? NodeSelected : null;
                }
            }

            // Repaints so the new tags show at once.
            this.NavigationArea.Refresh();
        }

        /// <summary>
        /// An empty tag is neither "disabled" nor "selected", so every node can be selected and is
        /// drawn normally.
        /// </summary>
        public void EnableAllNavigationNodes()
        {
            foreach (var nav in this.NavigationArea.Nodes)
            {
                ((TreeNode)nav).Tag = "";
            }

            this.NavigationArea.Refresh();
        }
    }
}
