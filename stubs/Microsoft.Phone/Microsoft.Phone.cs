// Stand-in for the phone's Microsoft.Phone: frame, pages, lifetime, tasks and contacts. The frame
// also takes the input that a person gives the phone: tap, type and the Back key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        internal static PhoneApplicationFrame Root;
        readonly Stack<PhoneApplicationPage> backStack = new();

        public PhoneApplicationFrame()
        {
            Root = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public bool CanGoBack => backStack.Count > 0;
        public bool Closed { get; private set; }
        PhoneApplicationPage Page => (PhoneApplicationPage)Content;
        IEnumerable<ApplicationBarMenuItem> BarItems =>
            Page.ApplicationBar is ApplicationBar bar ? bar.Buttons.Concat(bar.MenuItems) : Enumerable.Empty<ApplicationBarMenuItem>();

        // Opens "/Page.xaml?k=v", one of the app's embedded pages, and keeps the page left on the back stack.
        public bool Navigate(Uri source)
        {
            var parts = source.OriginalString.TrimStart('/').Split('?');
            var app = Application.Current.GetType().Assembly;
            using var xaml = app.GetManifestResourceStream(parts[0]);
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(XElement.Load(xaml).Attribute(Application.X + "Class").Value));
            foreach (var pair in parts.Skip(1).SelectMany(q => q.Split('&')).Select(p => p.Split('=')))
                page.NavigationContext.QueryString[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair[1]);
            if (Content != null)
            {
                Page.OnNavigatedFrom(new NavigationEventArgs());
                backStack.Push(Page);
            }
            // Navigation is synchronous in this stub: the page opens and Navigated is raised
            // before Navigate returns, whereas on the phone Navigate returns first and the page
            // arrives later.
            Open(page);
            return true;
        }

        public void GoBack()
        {
            Page.OnNavigatedFrom(new NavigationEventArgs());
            Open(backStack.Pop());
        }

        void Open(PhoneApplicationPage page)
        {
            Content = page;
            page.NavigationService = new NavigationService(this);
            page.OnNavigatedTo(new NavigationEventArgs());
            page.RaiseLoaded();
            Navigated?.Invoke(this, new NavigationEventArgs());
        }

        // Taps an app bar item or a shown element of the page, by its Name or shown text; elsewhere nothing happens.
        public void Tap(string nameOrText) => Application.Guard(() =>
        {
            var item = BarItems.FirstOrDefault(i => i.Text == nameOrText);
            if (item != null) item.Tap();
            else (Page.Tree(true).FirstOrDefault(e => e.Name == nameOrText || e.Shown == nameOrText) as ButtonBase)?.Tap();
        });

        public void Type(string name, string text)
        {
            if (Page.FindName(name) is TextBox box) box.Text = text;
        }

        // The Back key: the page may cancel it; else back one page, or the app closes on the first.
        public void Back() => Application.Guard(() =>
        {
            var e = new CancelEventArgs();
            Page.OnBackKeyPress(e);
            if (e.Cancel) return;
            if (CanGoBack) GoBack();
            else
            {
                Closed = true;
                PhoneApplicationService.Current.Close();
            }
        });

        // The page as text lines: its type, then each shown element with a Name or text, then the app bar.
        public IEnumerable<string> Lines() =>
            Page.Tree(true).Where(e => e.Name != null || e.Shown != null)
                .Select(e => $"{e.Name} {e.GetType().Name} {e.Shown}{(e is CheckBox c ? c.IsChecked == true ? " [x]" : " [ ]" : "")}".Trim())
                .Prepend(Page.GetType().Name)
                .Concat(BarItems.Select(i => $"{i.Text} {i.GetType().Name}"));
    }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new();
        public ApplicationBar ApplicationBar { get; set; }
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    public class Pivot : ItemsControl
    {
        /// <summary>
        /// A plain number in this stub: setting it does not switch the shown item as the phone's
        /// Pivot does, and Tree still walks every item.
        /// </summary>
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
        internal override string Shown => Header as string;
    }
}

namespace Microsoft.Phone.Shell
{
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        // The phone's start: Launching, then the page that the app's manifest names as its DefaultTask.
        public static PhoneApplicationFrame Launch()
        {
            Application.Guard(() =>
            {
                Current.Launching?.Invoke(Current, new LaunchingEventArgs());
                var manifest = XElement.Load(Application.Current.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"));
                var page = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
                PhoneApplicationFrame.Root.Navigate(new Uri("/" + page, UriKind.Relative));
            });
            return PhoneApplicationFrame.Root;
        }

        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());

        // A task's screen opens: the app is left, then comes back to the same page.
        internal static void Leave(string shown)
        {
            Console.WriteLine(shown);
            var page = (PhoneApplicationPage)PhoneApplicationFrame.Root.Content;
            // Deactivated and Activated fire back to back on the same page object here; on the
            // phone the app stays out until the person returns and may be tombstoned, so the page
            // can be a new one.
            Current.Deactivated?.Invoke(Current, new DeactivatedEventArgs());
            page.OnNavigatedFrom(new NavigationEventArgs());
            Current.Activated?.Invoke(Current, new ActivatedEventArgs());
            page.OnNavigatedTo(new NavigationEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public enum IdleDetectionMode { Disabled }

    public class ApplicationBar
    {
        public List<ApplicationBarMenuItem> Buttons { get; } = new();
        public List<ApplicationBarMenuItem> MenuItems { get; } = new();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;
        internal void Tap() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem { }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() => PhoneApplicationService.Leave($"SMS to {To}: {Body}");
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() => PhoneApplicationService.Leave($"E-mail to {To}, subject {Subject}: {Body}");
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() => PhoneApplicationService.Leave($"Browser at {Uri}");
    }
}

namespace Microsoft.Phone.UserData
{
    public enum FilterKind { None }

    // The phone's contacts, read from the file that CONTACTS names: one a line, the name, then its numbers, comma-separated; an empty number is a missing one.
    public class Contacts
    {
        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            // The filter, filter kind and state are ignored and every contact is returned, with
            // SearchCompleted raised before SearchAsync returns; the phone's Contacts applies the
            // filter and reports results later.
            var results = File.ReadAllLines(Environment.GetEnvironmentVariable("CONTACTS")).Where(l => l.Trim() != "")
                .Select(l => l.Split(','))
                .Select(f => new Contact { DisplayName = f[0].Trim(), PhoneNumbers = f.Skip(1).Select(n => new ContactPhoneNumber { PhoneNumber = n.Trim() == "" ? null : n.Trim() }).ToList() })
                .ToList();
            SearchCompleted?.Invoke(this, new ContactsSearchEventArgs { Results = results });
        }
    }

    public class ContactsSearchEventArgs : EventArgs
    {
        public IEnumerable<Contact> Results { get; internal set; }
    }

    public class Contact
    {
        public string DisplayName { get; internal set; }
        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get; internal set; }
    }

    public class ContactPhoneNumber
    {
        public string PhoneNumber { get; internal set; }
    }
}

namespace Microsoft.Phone.Marketplace
{
    // App.xaml.cs names this namespace and uses nothing in it.
    public static class Marketplace { }
}
