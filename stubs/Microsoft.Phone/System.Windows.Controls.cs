// Stand-in for the phone's controls and navigation types: state only, nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
        internal override IEnumerable<FrameworkElement> Parts => Content is FrameworkElement e ? new[] { e } : base.Parts;
        internal override string Shown => Content as string;
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        internal virtual void Tap() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class HyperlinkButton : ButtonBase { }

    public class CheckBox : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;

        internal override void Tap()
        {
            IsChecked = IsChecked != true;
            base.Tap();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        internal override string Shown => Text;
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
        internal override string Shown => Text;
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class StackPanel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new();
        internal override IEnumerable<FrameworkElement> Parts => Children;
    }

    public class ItemsControl : Control
    {
        public List<object> Items { get; } = new();
        /// <summary>
        /// Items that are not elements get no generated container in this stub, so they are never
        /// walked or shown, unlike Silverlight, which wraps each item in a container.
        /// </summary>
        internal override IEnumerable<FrameworkElement> Parts => Items.OfType<FrameworkElement>();
    }

    public class ListBox : ItemsControl { }

    public class ListBoxItem : ContentControl { }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }

    public class NavigationContext
    {
        public Dictionary<string, string> QueryString { get; } = new();
    }

    // The page's way to its frame.
    public class NavigationService
    {
        readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack => frame.CanGoBack;
        public bool Navigate(Uri source) => frame.Navigate(source);
        public void GoBack() => frame.GoBack();
    }
}
