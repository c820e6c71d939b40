// Stand-in for Silverlight's controls (System.Windows.Controls): panels, text, buttons, radio groups
// and a ListBox that makes one element per item from its ItemTemplate. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> Kids
        {
            get { return base.Kids.Concat(Children.Cast<FrameworkElement>()); }
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    [ContentProperty("Content")]
    public class ContentControl : FrameworkElement
    {
        object content;

        public object Content
        {
            get { return content; }
            set { content = value; if (value is FrameworkElement) Adopt((FrameworkElement)value); }
        }

        internal override IEnumerable<FrameworkElement> Kids
        {
            get { return base.Kids.Concat(Content is FrameworkElement ? new[] { (FrameworkElement)Content } : new FrameworkElement[0]); }
        }
    }

    public class UserControl : ContentControl { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        string text = "";
        public string Text { get { return text; } set { text = value ?? ""; } }
    }

    public class PasswordBox : FrameworkElement
    {
        public string Password { get; set; } = "";
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Button : ButtonBase { }

    public class CheckBox : ButtonBase
    {
        bool? isChecked = false;
        public event RoutedEventHandler Checked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                bool changed = value == true && isChecked != true;
                isChecked = value;
                if (changed)
                {
                    OnChecked();
                    Checked?.Invoke(this, new RoutedEventArgs());
                }
            }
        }

        internal virtual void OnChecked() { }

        internal override void OnClick()
        {
            IsChecked = this is RadioButton || IsChecked != true;
            base.OnClick();
        }
    }

    public class RadioButton : CheckBox
    {
        public string GroupName { get; set; }

        /// <summary>Unchecks the rest of its group, or of its panel when it has no group.</summary>
        internal override void OnChecked()
        {
            FrameworkElement root = this;
            while (root.Parent != null)
                root = root.Parent;
            foreach (var other in root.Tree.OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName && (GroupName != null || other.Parent == Parent))
                    other.IsChecked = false;
        }
    }

    public class DataTemplate
    {
        internal XElement Xml;
        internal object Component;

        internal FrameworkElement LoadContent() { return (FrameworkElement)XamlLoader.Build(Xml.Elements().First(), Component); }
    }

    public class ListBox : FrameworkElement
    {
        IEnumerable source;
        internal readonly List<FrameworkElement> ItemElements = new List<FrameworkElement>();

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>One element per item, made again whenever an observable source changes.</summary>
        public IEnumerable ItemsSource
        {
            get { return source; }
            set
            {
                if (source is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)source).CollectionChanged -= Remake;
                source = value;
                if (source is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)source).CollectionChanged += Remake;
                Remake(null, null);
            }
        }

        void Remake(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemElements.Clear();
            if (source == null || ItemTemplate == null)
                return;
            foreach (var item in source)
            {
                var element = ItemTemplate.LoadContent();
                element.DataContext = item;
                ItemElements.Add(element);
                Adopt(element);
            }
        }

        internal override IEnumerable<FrameworkElement> Kids
        {
            get { return base.Kids.Concat(ItemElements); }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        public UIElement Child { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public bool IsOpen { get; set; }
    }
}
