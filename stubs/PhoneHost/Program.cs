// Stand-in for the phone itself: starts the app as the phone does (new App(), RootFrame to
// /MainPage.xaml), then takes one command a line from stdin and runs queued UI work before each.
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace PhoneHost
{
    public static class Program
    {
        const string Help = "show | tap NAME|TEXT | tap N HEADER | type NAME TEXT | date NAME yyyy-MM-dd | contact NAME NUMBER | link URL | back | wait SECONDS | exit";
        static bool ended;

        static PhoneApplicationFrame Frame { get { return (PhoneApplicationFrame)Application.Current.RootVisual; } }
        static PhoneApplicationPage Page { get { return (PhoneApplicationPage)Frame.Content; } }

        public static void Main()
        {
            var app = new WP生日伴侣.App();
            app.Exit += delegate { ended = true; };
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            Console.WriteLine(Help);
            string line;
            while (!ended && (line = Console.ReadLine()) != null)
            {
                Dispatcher.Run();
                try { Do(line.Trim().Split(new[] { ' ' }, 3)); }
                catch (Exception e) { Console.WriteLine("error: " + e.GetBaseException().Message); }
            }
            if (ended)
            {
                Thread.Sleep(1000);
                Console.WriteLine("app ended");
            }
        }

        static void Do(string[] words)
        {
            string rest = string.Join(" ", words.Skip(1));
            int n;
            switch (words[0])
            {
                case "show": Show(); break;
                case "tap":
                    if (words.Length == 3 && int.TryParse(words[1], out n))
                        Page.Tree.OfType<ListBox>().First().ItemElements[n - 1].Tree.OfType<MenuItem>().First(m => (string)m.Header == words[2]).OnClick();
                    else
                        Tap(rest);
                    break;
                case "type":
                    var box = Find(words[1]);
                    if (box is PasswordBox) ((PasswordBox)box).Password = words[2]; else ((TextBox)box).Text = words[2];
                    break;
                case "date": ((DatePicker)Find(words[1])).Value = DateTime.ParseExact(words[2], "yyyy-MM-dd", null); break;
                case "contact": PhoneNumberChooserTask.Picked = new PhoneNumberResult { TaskResult = TaskResult.OK, DisplayName = words[1], PhoneNumber = words[2] }; break;
                case "link": Page.Tree.OfType<WebBrowser>().First().Navigate(new Uri(rest)); break;
                case "back": Frame.BackKey(); break;
                case "wait":
                    var until = DateTime.Now.AddSeconds(double.Parse(rest));
                    while (DateTime.Now < until) { Dispatcher.Run(); Thread.Sleep(50); }
                    break;
                case "exit": Application.Current.RaiseExit(); break;
                default: Console.WriteLine(Help); break;
            }
        }

        static FrameworkElement Find(string name) { return Page.Tree.First(e => e.Name == name); }

        /// <summary>An app bar item by its text, else a visible element by name, text or type; other elements get a tap.</summary>
        static void Tap(string what)
        {
            var bar = Page.ApplicationBar;
            var item = bar == null ? null : bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(b => b.Text == what);
            if (item != null)
            {
                item.OnClick();
                return;
            }
            var element = Page.Tree.First(e => e.Visibility == Visibility.Visible && (e.Name == what || e.GetType().Name == what || (e is ContentControl && ((ContentControl)e).Content as string == what)));
            if (element is ButtonBase)
                ((ButtonBase)element).OnClick();
            else
                element.Tap();
        }

        static void Show()
        {
            Console.WriteLine("== " + Page.GetType().Name);
            Print(Page);
            var bar = Page.ApplicationBar;
            if (bar != null)
                Console.WriteLine("AppBar: " + string.Join(" ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => "[" + b.Text + "]"))
                    + " | " + string.Join(" ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(b => b.Text)));
        }

        static void Print(FrameworkElement e)
        {
            if (e.Visibility == Visibility.Collapsed || e is ContextMenu)
                return;
            string label = e.Name == null ? "" : e.Name + ": ";
            string size = double.IsNaN(e.Width) ? "" : " " + e.Width + "x" + e.Height;
            string text = null;
            if (e is TextBlock)
                text = label == "" && string.IsNullOrEmpty(((TextBlock)e).Text) ? null : label + ((TextBlock)e).Text;
            else if (e is TextBox)
                text = label + "[" + ((TextBox)e).Text + "]";
            else if (e is PasswordBox)
                text = label + "[" + new string('*', ((PasswordBox)e).Password.Length) + "]";
            else if (e is CheckBox)
                text = (((CheckBox)e).IsChecked == true ? (e is RadioButton ? "(x) " : "[x] ") : (e is RadioButton ? "( ) " : "[ ] ")) + ((CheckBox)e).Content;
            else if (e is Button)
                text = "<" + ((Button)e).Content + ">";
            else if (e is DatePicker)
                text = label + ((DatePicker)e).Value.Value.ToString("yyyy-MM-dd");
            else if (e is WebBrowser)
                text = "WebBrowser" + size + " " + ((WebBrowser)e).Source;
            else if (e is ListBox)
            {
                int n = 1;
                foreach (var item in ((ListBox)e).ItemElements)
                    Console.WriteLine("  " + n++ + ". " + string.Join(" | ", item.Tree.OfType<TextBlock>().Select(t => t.Text)));
                return;
            }
            else if (e.GetType() != typeof(Grid) && e.GetType() != typeof(StackPanel) && !(e is PhoneApplicationPage))
                text = e.GetType().Name + " " + e.Name + size;
            if (text != null)
                Console.WriteLine(text);
            foreach (var kid in e.Kids)
                Print(kid);
        }
    }
}
