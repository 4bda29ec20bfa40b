/*
 * Loads the phone's contacts into a list of check boxes and hands the checked numbers to the SMS
 * composer as one group message. The constructor starts an asynchronous contact search with the
 * progress bar shown. The completion handler adds a check box for each contact whose first number
 * is all digits, keeps that number in Tag, and then hides the bar. The send button joins the
 * checked Tags with semicolons and opens SmsComposeTask with the text box as the body. Two
 * handlers set or invert every box, and leaving the page hides the bar.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Text;

namespace 短信群发
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();

            // Contacts are loaded once for each page instance, at construction, not on each visit.
            GetPeoples();
        }

        /// <summary>
        /// 读取手机联系人
        /// </summary>
        private void GetPeoples()
        {
            pbLoad.Visibility = Visibility.Visible;
            try
            {
                Microsoft.Phone.UserData.Contacts contact = new Microsoft.Phone.UserData.Contacts();
                contact.SearchCompleted += new EventHandler<Microsoft.Phone.UserData.ContactsSearchEventArgs>(contact_SearchCompleted);
                // An empty filter with FilterKind.None asks for every contact; the last argument
                // is user state that the handler never reads. The catch only covers errors raised
                // while starting the search, because results arrive later in
                // contact_SearchCompleted.
                contact.SearchAsync("", Microsoft.Phone.UserData.FilterKind.None, "contact");
            }
            catch (Exception)
            {
                MessageBox.Show("获取联系人列表失败");
            }

        }

        private void contact_SearchCompleted(object sender, Microsoft.Phone.UserData.ContactsSearchEventArgs e)
        {
            // n counts only the boxes actually added, because a skipped contact undoes its
            // increment; contacts A (digits), B (no number), C (digits) give the names cb1 and
            // cb2.
            int n = 0;
            foreach (var item in e.Results)
            {
                try
                {
                    n++;
                    CheckBox cb = new CheckBox();

                    // Only the first number is tested, so a contact whose first number has a plus
                    // sign, spaces or dashes fails ^\d+$ and is left out, even if a later number
                    // is all digits.
                    if (item.PhoneNumbers != null && item.PhoneNumbers.Count() > 0
                        && Regex.IsMatch(item.PhoneNumbers.ToList()[0].PhoneNumber, @"^\d+$"))
                    {
                        cb.Content = item.DisplayName;
                        cb.Tag = item.PhoneNumbers.ToList()[0].PhoneNumber;
                    }
                    else
                    {
                        n--;
                        continue;
                    }
                    cb.Name = "cb" + n;
                    cb.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
                    ListBoxItem lbi = new ListBoxItem();
                    lbi.Content = cb;
                    lbPeople.Items.Add(lbi);
                }
                catch (Exception)
                {
                    // A contact that fails is left out; the ones after it are still listed.
                    n--;
                    continue;
                }
            }
           
            // BeginInvoke queues the hide on the page's dispatcher, so it runs on the UI thread
            // after this handler returns.
            this.Dispatcher.BeginInvoke(() =>
            {
                pbLoad.Visibility = Visibility.Collapsed;
            });
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            pbLoad.Visibility = Visibility.Visible;
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            StringBuilder sb = new StringBuilder();
            if (lbPeople.Items.Count >= 0)
            {
                foreach (ListBoxItem item in lbPeople.Items)
                {
                    if (item.Content is CheckBox)
                    {
                        CheckBox cb = item.Content as CheckBox;
                        if (cb.IsChecked.HasValue && cb.IsChecked.Value)
                        {
                            // Each number gets a leading separator, so 111 and 222 build
                            // ";111;222"; Substring(1) below drops the first one and gives
                            // "111;222".
                            sb.Append(";" + cb.Tag);
                        }
                    }
                }

                if (sb.Length > 0)
                {
                    smsComposeTask.To = sb.ToString().Substring(1);
                    smsComposeTask.Body = txtMsg.Text;

                    try
                    {
                        // After a successful Show the bar stays visible; OnNavigatedFrom hides it
                        // once the composer takes over the screen.
                        smsComposeTask.Show();
                    }
                    catch (Exception)
                    {
                        pbLoad.Visibility = Visibility.Collapsed;
                        MessageBox.Show("发送失败");
                    }

                }
                else
                {
                    MessageBox.Show("未选择联系人");
                    pbLoad.Visibility = Visibility.Collapsed;
                }

            }
            else
            {
                MessageBox.Show("请选择联系人");
                pbLoad.Visibility = Visibility.Collapsed;
            }
            
           
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Choosing Cancel sets e.Cancel, so the key press does not leave the page; OK lets the
            // default back navigation go on.
            if (MessageBox.Show("确定要离开吗", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (pbLoad.Visibility == Visibility.Visible)
            {
                pbLoad.Visibility = Visibility.Collapsed;
            }
        }

        private void chkAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (ListBoxItem item in lbPeople.Items)
            {
                if (item.Content is CheckBox)
                {
                    CheckBox cb = item.Content as CheckBox;
                    // IsChecked is a nullable bool, so the master box's value, null included, is
                    // copied unchanged to every contact box.
                    cb.IsChecked = chkAll.IsChecked;
                }
            }
        }

        private void chkInAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (ListBoxItem item in lbPeople.Items)
            {
                if (item.Content is CheckBox)
                {
                    CheckBox cb = item.Content as CheckBox;
                    // Negating a nullable bool swaps checked and unchecked boxes and leaves a null
                    // state null.
                    cb.IsChecked = !cb.IsChecked;
                }
            }
        }

        private void About_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

    }
}
