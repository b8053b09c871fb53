// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. The element base and the collections of the chart's elements: every
// collection is a Collection<T> (so foreach and LINQ work), links what it holds to its chart so a
// change repaints it, and the named ones give an unnamed element a unique name on Add.
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Base of every chart element: knows its parent, and through it the chart to repaint.</summary>
    public abstract class ChartElement
    {
        internal ChartElement Parent;
        internal Chart OwnerChart;

        internal Chart Chart
        {
            get { return OwnerChart ?? (Parent == null ? null : Parent.Chart); }
        }

        /// <summary>Called by setters whose value is drawn: repaints the chart.</summary>
        internal void Changed()
        {
            var chart = Chart;
            if (chart != null)
            {
                chart.ElementChanged();
            }
        }
    }

    /// <summary>An element looked up by name in its collection.</summary>
    public abstract class ChartNamedElement : ChartElement
    {
        private string _name = "";

        public string Name
        {
            get { return _name; }
            set { _name = value ?? ""; Changed(); }
        }
    }

    /// <summary>Collection that sets the owner of each element it takes and repaints on change.</summary>
    public class ChartElementCollection<T> : Collection<T> where T : ChartElement
    {
        private readonly Chart _chart;
        private readonly ChartElement _parent;

        internal ChartElementCollection(Chart chart, ChartElement parent)
        {
            _chart = chart;
            _parent = parent;
        }

        internal Chart Chart
        {
            get { return _chart ?? (_parent == null ? null : _parent.Chart); }
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            Attach(item);
            base.InsertItem(index, item);
            Touch();
        }

        protected override void SetItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            Attach(item);
            base.SetItem(index, item);
            Touch();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Touch();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Touch();
        }

        internal virtual void Attach(T item)
        {
            item.OwnerChart = _chart;
            item.Parent = _parent;
        }

        internal void Touch()
        {
            var chart = Chart;
            if (chart != null)
            {
                chart.ElementChanged();
            }
        }
    }

    /// <summary>Collection of named elements: [name] lookup, FindByName and default names.</summary>
    public class ChartNamedElementCollection<T> : ChartElementCollection<T> where T : ChartNamedElement
    {
        private readonly string _namePrefix;

        internal ChartNamedElementCollection(Chart chart, string namePrefix) : base(chart, null)
        {
            _namePrefix = namePrefix;
        }

        /// <summary>The element with this name; an unknown name throws ArgumentException.</summary>
        public T this[string name]
        {
            get
            {
                T item = FindByName(name);
                if (item == null)
                {
                    throw new ArgumentException("A chart element with the name '" + name + "' could not be found in the " + typeof(T).Name + " collection.");
                }
                return item;
            }
        }

        /// <summary>The first element with this name, or null.</summary>
        public T FindByName(string name)
        {
            return this.FirstOrDefault(item => item.Name == name);
        }

        internal override void Attach(T item)
        {
            base.Attach(item);
            if (string.IsNullOrEmpty(item.Name))
            {
                int number = 1;
                while (FindByName(_namePrefix + number) != null)
                {
                    number++;
                }
                item.Name = _namePrefix + number;
            }
        }
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        internal ChartAreaCollection(Chart chart) : base(chart, "ChartArea") { }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        internal SeriesCollection(Chart chart) : base(chart, "Series") { }
    }

    public class LegendCollection : ChartNamedElementCollection<Legend>
    {
        internal LegendCollection(Chart chart) : base(chart, "Legend") { }
    }

    public class TitleCollection : ChartNamedElementCollection<Title>
    {
        internal TitleCollection(Chart chart) : base(chart, "Title") { }
    }

    public class AnnotationCollection : ChartNamedElementCollection<Annotation>
    {
        internal AnnotationCollection(Chart chart) : base(chart, "Annotation") { }
    }

    public class NamedImagesCollection : ChartNamedElementCollection<NamedImage>
    {
        internal NamedImagesCollection(Chart chart) : base(chart, "Image") { }
    }

    public class StripLinesCollection : ChartElementCollection<StripLine>
    {
        internal StripLinesCollection(Axis axis) : base(null, axis) { }
    }

    public class LegendItemsCollection : ChartElementCollection<LegendItem>
    {
        internal LegendItemsCollection(Legend legend) : base(null, legend) { }
    }

    public class LegendCellCollection : ChartElementCollection<LegendCell>
    {
        internal LegendCellCollection(LegendItem item) : base(null, item) { }

        /// <summary>The cell with this name; an unknown name throws ArgumentException.</summary>
        public LegendCell this[string name]
        {
            get
            {
                LegendCell cell = this.FirstOrDefault(c => c.Name == name);
                if (cell == null)
                {
                    throw new ArgumentException("A legend cell with the name '" + name + "' could not be found.");
                }
                return cell;
            }
        }
    }

    public class CustomLabelsCollection : ChartElementCollection<CustomLabel>
    {
        internal CustomLabelsCollection(Axis axis) : base(null, axis) { }

        /// <summary>Adds a label drawn centred over the axis range [fromPosition, toPosition].</summary>
        public CustomLabel Add(double fromPosition, double toPosition, string text)
        {
            return Add(fromPosition, toPosition, text, 0, LabelMarkStyle.None);
        }

        /// <summary>Adds a label in the given label row, with an optional mark over its range.</summary>
        public CustomLabel Add(double fromPosition, double toPosition, string text, int rowIndex, LabelMarkStyle markStyle)
        {
            var label = new CustomLabel(fromPosition, toPosition, text, rowIndex, markStyle);
            Add(label);
            return label;
        }
    }
}
