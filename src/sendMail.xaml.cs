/*
 * Lets the user write an email to an address passed in the navigation query and hands it to the
 * phone's mail composer. On load, a non-empty "mail" query value is copied into tbName. The app
 * bar button then fills an EmailComposeTask from the recipient, subject and body boxes, and shows
 * a failure message if Show throws.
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
    public partial class sendMail : PhoneApplicationPage
    {
        public sendMail()
        {
            InitializeComponent();
        }

        private void Back_Click(object sender, EventArgs e)
        {
            // Use the navigation service to go back
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            string mail = NavigationContext.QueryString["mail"];
            // An empty value leaves tbName as the page markup set it.
            if (!string.IsNullOrEmpty(mail))
            {
                tbName.Text = mail;
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();

            try
            {
                emailComposeTask.Body = tbContent.Text; //Body为email的正文，可省略
                emailComposeTask.Subject = tbSubject.Text;//Subject为email的主题（标题），可省略
                // The recipient is read from tbName at send time, so any edit made after it was
                // prefilled is what gets used.
                emailComposeTask.To = tbName.Text;//To为email的收件人，可省略
                emailComposeTask.Show();
            }
            catch (Exception)
            {
                MessageBox.Show("发送失败！");

            }

        }

    }
}
