/*
 * Shows one contact detail at a time: each of the four entry handlers clears the panel spValue,
 * moves the pivot to index 1 and adds one accent-colored control holding a fixed value. The first
 * two entries add plain text blocks. The mail and blog entries add hyperlink buttons: the mail
 * button opens sendMail.xaml with the address in the query string, and the blog button opens the
 * phone browser. Back_Click returns to the previous page when the back stack has one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace 短信群发
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        private void hlbName_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps only the latest detail in the panel, so tapping several entries
            // never stacks them.
            spValue.Children.Clear();
            pivot.SelectedIndex = 1;
            TextBlock tb = new TextBlock();
            tb.Margin = new Thickness(10, 10, 0, 0);
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
            tb.Text = "王小明";
            tb.FontSize = 50;
            spValue.Children.Add(tb);
        }

        private void hlbQq_Click(object sender, RoutedEventArgs e)
        {
            spValue.Children.Clear();
            pivot.SelectedIndex = 1;
            TextBlock tb = new TextBlock();
            tb.Margin = new Thickness(10, 10, 0, 0);
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
            tb.Text = "123456789";
            tb.FontSize = 50;
            spValue.Children.Add(tb);
        }

        private void hlbEmail_Click(object sender, RoutedEventArgs e)
        {
            spValue.Children.Clear();
            pivot.SelectedIndex = 1;
            HyperlinkButton tb = new HyperlinkButton();
            tb.Margin = new Thickness(0, 10, 0, 0);
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
            tb.Content = "author@mail.example";
            tb.FontSize = 40;
            // A new button is made on every tap, so the handler is attached once per button;
            // hlb_Click later reads this Content back to build the query string.
            tb.Click += new RoutedEventHandler(hlb_Click);
            spValue.Children.Add(tb);
        }

        private void hlb_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the button built in hlbEmail_Click, so its Content is the address; it
            // is appended to the query string unescaped and read back by sendMail under the key
            // "mail".
            HyperlinkButton hlb = sender as HyperlinkButton;
             this.NavigationService.Navigate(new Uri("/sendMail.xaml?mail=" + hlb.Content
                ,UriKind.Relative)); 
        }

        private void hlbBlog_Click(object sender, RoutedEventArgs e)
        {
            spValue.Children.Clear();
            pivot.SelectedIndex = 1;
            HyperlinkButton tb = new HyperlinkButton();
            tb.Margin = new Thickness(0, 10, 0, 0);
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
            tb.Content = "http://blog.example/sample-author/";
            tb.FontSize = 28;
            tb.Click += new RoutedEventHandler(hlb2_Click);
            spValue.Children.Add(tb);                          
        }
      
        private void hlb2_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            // The address is repeated here rather than read from the clicked button's Content, so
            // both places must change together.
            webBrowserTask.Uri = new Uri("http://blog.example/sample-author/", UriKind.Absolute);
            webBrowserTask.Show();
        }

        private void Back_Click(object sender, EventArgs e)
        {
            // Use the navigation service to go back
            if (NavigationService.CanGoBack)
            {
                // The CanGoBack check matters because GoBack throws when there is no earlier page
                // in the back stack.
                NavigationService.GoBack();
            }
        }
    }
}
