// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. Legends with their custom items and cells, titles, and named images.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Lists the series that name it (IsVisibleInLegend), then its CustomItems, docked at a side of the chart.</summary>
    public class Legend : ChartNamedElement
    {
        private Docking _docking = Docking.Right;

        // Last layout: the legend box and each drawn entry with its rectangle.
        internal RectangleF Bounds;
        internal System.Collections.Generic.List<LegendEntry> Entries = new System.Collections.Generic.List<LegendEntry>();

        public Legend()
        {
            CustomItems = new LegendItemsCollection(this);
        }

        public Legend(string name) : this()
        {
            Name = name;
        }

        public LegendStyle LegendStyle { get; set; }

        public LegendTableStyle TableStyle { get; set; }

        /// <summary>The stand-in always centres the legend along its side.</summary>
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;

        public Docking Docking
        {
            get { return _docking; }
            set { _docking = value; Changed(); }
        }

        public LegendItemsCollection CustomItems { get; private set; }
    }

    /// <summary>A legend entry made by the code: a symbol (ImageStyle, Color) and Name as its text,
    /// or, when it has Cells, those cells side by side.</summary>
    public class LegendItem : ChartElement
    {
        private LegendImageStyle _imageStyle = LegendImageStyle.Rectangle;
        private Color _color = Color.Empty;
        private string _name = "";

        public LegendItem()
        {
            Cells = new LegendCellCollection(this);
        }

        public LegendImageStyle ImageStyle
        {
            get { return _imageStyle; }
            set { _imageStyle = value; Changed(); }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; Changed(); }
        }

        /// <summary>The text of the entry.</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value ?? ""; Changed(); }
        }

        public LegendCellCollection Cells { get; private set; }

        public object Tag { get; set; }
    }

    /// <summary>A cell of a legend item: text (default), the item's symbol, or a chart image by name.</summary>
    public class LegendCell : ChartElement
    {
        private LegendCellType _cellType = LegendCellType.Text;
        private string _image = "";
        private string _text = "";
        private Font _font;

        public LegendCellType CellType
        {
            get { return _cellType; }
            set { _cellType = value; Changed(); }
        }

        /// <summary>Name of a NamedImage in the chart's Images.</summary>
        public string Image
        {
            get { return _image; }
            set { _image = value ?? ""; Changed(); }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; Changed(); }
        }

        /// <summary>May be set to null; a default font is drawn then.</summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; Changed(); }
        }

        /// <summary>Key for Cells[name].</summary>
        public string Name { get; set; } = "";

        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;

        public Color ImageTransparentColor { get; set; }

        public Size ImageSize { get; set; }
    }

    public class Title : ChartNamedElement
    {
        private string _text = "";
        private ContentAlignment _alignment = ContentAlignment.MiddleCenter;
        private Font _font;
        private Color _foreColor = Color.Black;

        // Last layout: where the title is drawn.
        internal RectangleF Bounds;

        public Title()
        {
        }

        /// <summary>The stand-in docks every title at the top.</summary>
        public Title(string text, Docking docking, Font font, Color color)
        {
            _text = text ?? "";
            _font = font;
            _foreColor = color;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; Changed(); }
        }

        /// <summary>Left, centre or right of the chart width, by the horizontal part.</summary>
        public ContentAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; Changed(); }
        }

        /// <summary>May be set to null; a default font is drawn then.</summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; Changed(); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; Changed(); }
        }
    }

    /// <summary>An image the legend cells name.</summary>
    public class NamedImage : ChartNamedElement
    {
        public NamedImage(string name, Image image)
        {
            Name = name;
            Image = image;
        }

        public Image Image { get; set; }
    }
}
