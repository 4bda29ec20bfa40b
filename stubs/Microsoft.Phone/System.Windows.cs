// Stand-in for the phone's System.Windows: the application, its XAML loader and MessageBox.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Interop;

namespace System.Windows
{
    public class Application
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        /// <summary>
        /// The only resource here is PhoneAccentBrush, and this dictionary throws for any other
        /// key; on the phone the theme supplies many more.
        /// </summary>
        public Dictionary<object, object> Resources { get; } = new() { ["PhoneAccentBrush"] = new Media.Brush() };
        public List<object> ApplicationLifetimeObjects { get; } = new();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // Runs the app's code as the phone does: an exception that escapes goes to UnhandledException,
        // and ends the app unless a handler sets Handled.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                var e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = ex };
                Current.UnhandledException?.Invoke(Current, e);
                if (!e.Handled) throw;
            }
        }

        // Reads "/Assembly;component/File.xaml", embedded under its file name, onto the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using var xaml = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
            Fill(component, XElement.Load(xaml), component);
        }

        static void Fill(object target, XElement element, object component)
        {
            var type = target.GetType();
            foreach (var a in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (a.Name == X + "Name")
                    ((FrameworkElement)target).Name = a.Value;
                else if (a.Name.Namespace == X)
                    continue;
                else if (type.GetEvent(a.Name.LocalName) is EventInfo ev)
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
                else
                {
                    var p = type.GetProperty(a.Name.LocalName);
                    var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    // Values are converted as plain text, so markup extensions such as
                    // {StaticResource} or {Binding}, and types that need a XAML converter such as
                    // Thickness, fail here, unlike the phone's XAML parser.
                    p.SetValue(target, t.IsEnum ? Enum.Parse(t, a.Value) : t == typeof(object) ? a.Value : Convert.ChangeType(a.Value, t, CultureInfo.InvariantCulture));
                }
            }
            foreach (var child in element.Elements())
            {
                // "Type.Property" sets that property; any other element goes to the content.
                var name = child.Name.LocalName;
                var p = name.Contains('.') ? type.GetProperty(name.Split('.')[1])
                    : new[] { "Children", "Items", "Buttons", "Content" }.Select(n => type.GetProperty(n)).First(n => n != null);
                foreach (var e in name.Contains('.') ? child.Elements() : new[] { child })
                {
                    var ns = e.Name.NamespaceName.Split(new[] { "clr-namespace:", ";assembly=" }, StringSplitOptions.RemoveEmptyEntries);
                    var value = ns.Length == 2 ? Activator.CreateInstance(ns[1], ns[0] + "." + e.Name.LocalName).Unwrap()
                        : Activator.CreateInstance(typeof(Application).Assembly.GetType("System.Windows.Controls." + e.Name.LocalName));
                    Fill(value, e, component);
                    if (p.GetValue(target) is IList list) list.Add(value);
                    else p.SetValue(target, value);
                }
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { OK, Cancel }

    // Prints the message; with OKCancel the next input line answers: "cancel" is Cancel, else OK.
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine($"MessageBox {caption}: {messageBoxText}");
            return button == MessageBoxButton.OKCancel && Console.ReadLine()?.Trim() == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public enum Visibility { Visible, Collapsed }

    public enum HorizontalAlignment { Left }

    public record struct Thickness(double Left, double Top, double Right, double Bottom);

    public class DependencyObject
    {
        public Threading.Dispatcher Dispatcher { get; } = new();
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public event RoutedEventHandler Loaded;

        // The elements inside this one, and the text it shows.
        internal virtual IEnumerable<FrameworkElement> Parts => Enumerable.Empty<FrameworkElement>();
        internal virtual string Shown => null;

        // This element and all inside it; with shown, collapsed ones and their insides left out.
        internal IEnumerable<FrameworkElement> Tree(bool shown = false) =>
            shown && Visibility == Visibility.Collapsed ? Enumerable.Empty<FrameworkElement>() : Parts.SelectMany(p => p.Tree(shown)).Prepend(this);

        public object FindName(string name) => Tree().FirstOrDefault(e => e.Name == name);

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Media
{
    public class Brush { }
}

namespace System.Windows.Threading
{
    // Runs the action at once: the stand-in has one thread.
    public class Dispatcher
    {
        /// <summary>
        /// Silverlight's BeginInvoke queues the action and returns before it runs.
        /// </summary>
        public void BeginInvoke(Action a) => a();
    }
}
