using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Xunit;

namespace 短信群发.Tests
{
    // Each test starts the app as the phone does and drives it through the stand-in's input.
    // One class, so that the tests, which share the console and CONTACTS, run one at a time.
    public class JobTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so output starts empty per test; a second
        /// Start in the same test keeps appending after the first run's text.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        App app;

        PhoneApplicationFrame Start(string contacts, string input = "")
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, contacts);
            // With null contacts the variable is removed, so the stub's contacts read gets a null
            // path and throws; that is the failure the second half of
            // ListsOnlyContactsWhoseFirstNumberIsDigits expects the app to report.
            Environment.SetEnvironmentVariable("CONTACTS", contacts == null ? null : file);
            Console.SetOut(output);
            // Each input line answers one OKCancel MessageBox, in order.
            Console.SetIn(new StringReader(input));
            app = new App();
            return PhoneApplicationService.Launch();
        }

        /// <summary>
        /// FindName walks the whole tree, collapsed elements included.
        /// </summary>
        static T Find<T>(PhoneApplicationFrame frame, string name) => (T)((FrameworkElement)frame.Content).FindName(name);

        /// <summary>
        /// Only 甲 (111) and 己 (first number 555) have a first number made of digits alone: +86222,
        /// 333-4 and 44 4 carry other characters, 戊 has no number, and 庚's empty one reads as null.
        /// </summary>
        const string Contacts = "甲, 111\n乙, +86222\n丙, 333-4\n丁, 44 4\n戊\n庚, \n己, 555, 666\n";

        [Fact]
        public void StartOpensMainPageAsRootVisual()
        {
            var frame = Start(Contacts);
            Assert.Same(app.RootFrame, app.RootVisual);
            var page = Assert.IsType<MainPage>(frame.Content);
            Assert.NotNull(page.FindName("pbLoad"));
            Assert.NotNull(page.FindName("lbPeople"));
            Assert.NotNull(page.FindName("txtMsg"));
        }

        [Fact]
        public void ListsOnlyContactsWhoseFirstNumberIsDigits()
        {
            var frame = Start(Contacts);
            var people = Find<ListBox>(frame, "lbPeople").Items.Cast<ListBoxItem>().Select(i => (CheckBox)i.Content).ToList();
            // Names count listed contacts only, so 己 is cb2, and Tag holds the first number.
            Assert.Equal(new[] { "cb1 甲 111", "cb2 己 555" }, people.Select(cb => $"{cb.Name} {cb.Content} {cb.Tag}"));
            Assert.Equal(Visibility.Collapsed, Find<ProgressBar>(frame, "pbLoad").Visibility);

            Start(null);
            Assert.Contains("获取联系人列表失败", output.ToString());
        }

        [Fact]
        public void SelectAllAndInvert()
        {
            var frame = Start(Contacts);
            Func<string> checks = () => string.Concat(new[] { "cb1", "cb2" }.Select(n => Find<CheckBox>(frame, n).IsChecked == true ? "x" : "-"));
            frame.Tap("chkAll");
            Assert.Equal("xx", checks());
            frame.Tap("chkAll");
            Assert.Equal("--", checks());
            frame.Tap("cb1");
            frame.Tap("chkInAll");
            // The second chkAll tap left both unchecked; cb1 is then checked, and inverting leaves
            // cb1 off and cb2 on.
            Assert.Equal("-x", checks());
        }

        [Fact]
        public void SendsOneSmsToTheCheckedNumbers()
        {
            var frame = Start(Contacts);
            frame.Tap("发送");
            Assert.Contains("未选择联系人", output.ToString());
            Assert.DoesNotContain("SMS", output.ToString());
            Assert.Equal(Visibility.Collapsed, Find<ProgressBar>(frame, "pbLoad").Visibility);

            frame.Tap("cb1");
            frame.Tap("cb2");
            frame.Type("txtMsg", "新年好");
            frame.Tap("发送");
            // Both checked numbers go out in one task, joined with a semicolon.
            Assert.Contains("SMS to 111;555: 新年好", output.ToString());
            Assert.Equal(Visibility.Collapsed, Find<ProgressBar>(frame, "pbLoad").Visibility);
        }

        [Fact]
        public void BackAsksBeforeLeaving()
        {
            // The first Back reads "cancel" and stays on MainPage; the second reads "ok", which is
            // not "cancel", so the prompt gives OK and the app closes.
            var frame = Start(Contacts, "cancel\nok\n");
            var closing = 0;
            PhoneApplicationService.Current.Closing += (s, e) => closing++;
            frame.Back();
            Assert.Contains("确定要离开吗", output.ToString());
            Assert.IsType<MainPage>(frame.Content);
            Assert.Equal(0, closing);
            frame.Back();
            Assert.True(frame.Closed);
            Assert.Equal(1, closing);
        }

        [Fact]
        public void AboutShowsEachValueAlone()
        {
            var frame = Start(Contacts);
            frame.Tap("关于");
            Assert.IsType<About>(frame.Content);
            var values = new[] { ("hlbName", "王小明"), ("hlbQq", "123456789"), ("hlbEmail", "author@mail.example"), ("hlbBlog", "http://blog.example/sample-author/") };
            foreach (var (link, value) in values)
            {
                // Reset each time, so the check below shows that every link tap itself moves the
                // pivot to its second item.
                Find<Pivot>(frame, "pivot").SelectedIndex = 0;
                frame.Tap(link);
                // The panel holds only the latest value; each tap replaces the one before.
                var shown = Assert.Single(Find<StackPanel>(frame, "spValue").Children);
                Assert.Equal(value, (shown as TextBlock)?.Text ?? (string)((HyperlinkButton)shown).Content);
                Assert.Equal(1, Find<Pivot>(frame, "pivot").SelectedIndex);
            }
        }

        [Fact]
        public void OpensTheBlog()
        {
            var frame = Start(Contacts);
            frame.Tap("关于");
            frame.Tap("hlbBlog");
            frame.Tap("http://blog.example/sample-author/");
            Assert.Contains("Browser at http://blog.example/sample-author/", output.ToString());
        }

        [Fact]
        public void MailsTheAuthor()
        {
            var frame = Start(Contacts);
            frame.Tap("关于");
            frame.Tap("hlbEmail");
            frame.Tap("author@mail.example");
            Assert.IsType<sendMail>(frame.Content);
            Assert.Equal("author@mail.example", Find<TextBox>(frame, "tbName").Text);
            frame.Type("tbSubject", "你好");
            frame.Type("tbContent", "谢谢");
            frame.Tap("发送");
            Assert.Contains("E-mail to author@mail.example, subject 你好: 谢谢", output.ToString());
        }

        [Fact]
        public void BackButtonsGoBackOnePage()
        {
            var frame = Start(Contacts);
            frame.Tap("关于");
            frame.Tap("hlbEmail");
            frame.Tap("author@mail.example");
            frame.Tap("返回");
            Assert.IsType<About>(frame.Content);
            frame.Tap("返回");
            Assert.IsType<MainPage>(frame.Content);
        }
    }
}
