// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// Common base of all view models: change notification and the link to the parent element.
    /// The parent is set when an element is put into a parent's collection or area, so walking
    /// Parent leads to the root (a DtmUiViewModel when the tree is complete).
    /// </summary>
    public abstract class ViewModelElement : INotifyPropertyChanged
    {
        private ViewModelElement _parent;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before a property holding a child element is replaced, so listeners can let go
        /// of the old one.
        /// </summary>
        public event EventHandler<ViewModelElementPropertyChangingEventArgs> PropertyChanging;

        public ViewModelElement Parent
        {
            get { return _parent; }
            internal set { SetProperty(ref _parent, value); }
        }

        /// <summary>
        /// The top of the Parent chain (this element when it has no parent).
        /// </summary>
        internal ViewModelElement Root
        {
            get
            {
                ViewModelElement root = this;
                while (root.Parent != null)
                {
                    root = root.Parent;
                }
                return root;
            }
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged, but only when the value differs from the
        /// stored one. Returns true when it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            InvokePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged unconditionally; a null or empty name stands for all properties.
        /// </summary>
        protected void InvokePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private protected void InvokePropertyChanging(string propertyName)
        {
            EventHandler<ViewModelElementPropertyChangingEventArgs> handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new ViewModelElementPropertyChangingEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Replaces a child element: PropertyChanging first, then the parent links, then
        /// PropertyChanged. Nothing is raised when the same element is set again.
        /// </summary>
        private protected bool SetChildProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
            where T : ViewModelElement
        {
            if (ReferenceEquals(field, value))
            {
                return false;
            }
            InvokePropertyChanging(propertyName);
            if (field != null && field.Parent == this)
            {
                field.Parent = null;
            }
            field = value;
            if (value != null)
            {
                value.Parent = this;
            }
            InvokePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Copies the items into a new read-only list and makes this element their parent.
        /// </summary>
        internal System.Collections.ObjectModel.ReadOnlyCollection<T> Adopt<T>(IEnumerable<T> items)
            where T : ViewModelElement
        {
            List<T> list = new List<T>();
            if (items != null)
            {
                foreach (T item in items)
                {
                    if (item != null)
                    {
                        item.Parent = this;
                        list.Add(item);
                    }
                }
            }
            return list.AsReadOnly();
        }
    }

    public class ViewModelElementPropertyChangingEventArgs : EventArgs
    {
        public ViewModelElementPropertyChangingEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }
    }
}
