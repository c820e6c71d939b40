/*
 * Each list entry's context menu item carries that entry's Index in its Tag. The handlers look
 * that index up in the view model's Items and act on the first match: they delete it, open the
 * edit page, call or text the number kept in Note, or show a reading picked by the birth day. On
 * load the page first seeds default settings and may send the user to the login page before the
 * title and entries are filled in. The add button opens the same edit page with no index, so it
 * adds a new entry.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WP生日伴侣
{
    public partial class MainPage : PhoneApplicationPage
    {
        //视图模型
        private MainViewModel _ViewModel;

        // 构造函数
        public MainPage()
        {
            InitializeComponent();

            // The page binds to this instance and uses it to delete, while the call, text and
            // reading handlers call GetInstance again for their lookups.
            _ViewModel = MainViewModel.GetInstance();

            // 将视图模型设置为页面内的数据上下文，然后可根据需要在支持
            // 数据绑定的控件中使用。
            this.DataContext = _ViewModel;

            //窗体加载方法
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }
        
        //设置对象
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Days (3), PWD ("") and LoodLogin (false) get their first values on first run, since the
        /// settings page reads them without checking that they exist.
        /// </summary>
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            //添加自定义设置
            if (!settings.Contains("Days"))
                settings.Add("Days", 3);
            if (!settings.Contains("PWD"))
                settings.Add("PWD", "");
            // Contains is checked before Add, because Add on a key that already exists would
            // throw, and the saved values must survive each start.
            if (!settings.Contains("LoodLogin"))
                settings.Add("LoodLogin", false);
            //启动时登录：本次运行输对密码前先去登录页
            if ((bool)settings["LoodLogin"] && !Login.IsLogin)
            {
                // The return skips the title update and the SelectData query for this load, so no
                // entries are read before the login step.
                NavigationService.Navigate(new Uri("/Login.xaml", UriKind.Relative));
                return;
            }
            //重新改动标题内容
            ApplicationTitle.Text = "纪念日提醒(" + DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "月" + DateTime.Now.Day.ToString().PadLeft(2, '0') + "日)";

            //从数据库里查询
            App.ViewModel.SelectData();
        }
        
        // 加载新元素时要执行的代码
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // With no index in the query string, AddPage treats the visit as adding a new entry.
            NavigationService.Navigate(new Uri("/AddPage.xaml", UriKind.Relative));
        }

        //单击删除要执行的代码
        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            // A confirmation is asked before deleting anything.
            if (MessageBox.Show("确定要删除选定的纪念日吗?", ApplicationTitle.Text, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                MenuItem mi = sender as MenuItem;
                // Each list item's menu Tag holds that entry's Index.
                int index = (int)mi.Tag;
                // The query is deferred, so Items is read only as the foreach below advances.
                var models = from item in _ViewModel.Items
                             where item.Index == index
                             select item;
                foreach (MyTable item in models)
                {
                    _ViewModel.DeleteData(item);
                    // Only the first entry with this index is deleted.
                    break;
                }
            }
        }
        //单击修改要执行的代码
        private void miUpdate_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            // The Tag is read the same way as in the delete handler, so the edit page gets the
            // same Index the list item was bound with.
            int index = (int)mi.Tag;
            // The index parameter switches AddPage into edit mode, where it fills its fields from
            // the entry with this Index.
            NavigationService.Navigate(new Uri(string.Format("/AddPage.xaml?index={0}",index), UriKind.Relative));
        }
        //单击设置要执行的代码
        private void Btn_Set_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Set.xaml", UriKind.Relative));  
        }
        //单击详情要执行的代码
        private void About_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative)); 
        }
        //单击拨号菜单要执行的代码
        private void miTel_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            int index = (int)mi.Tag;

            //查询姓名和号码
            var models = from item in MainViewModel.GetInstance().Items
                         where item.Index == index
                         select item;
            // If no entry matches, the call is shown with an empty number and name.
            string Name = "", Number = "";
            // Only the first matching entry is read; when none matches, Name and Number keep their
            // empty starting values.
            foreach (MyTable item in models)
            {
                Name = item.Title;
                // Note holds the phone number because AddPage's contact picker writes the chosen
                // number there.
                Number = item.Note;
                break;
            }


            PhoneCallTask phoneCallTask = new PhoneCallTask();
            phoneCallTask.PhoneNumber = Number;
            phoneCallTask.DisplayName = Name;
            // Show hands the number and name to the system call task, and the call is made from
            // there.
            phoneCallTask.Show();
        }
        //单击短信菜单要执行的代码
        private void miMsg_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            int index = (int)mi.Tag;

            //查询Number
            var models = from item in MainViewModel.GetInstance().Items
                         where item.Index == index
                         select item;
            // Anniversaries get a fixed prompt text; birthdays go to the page with random
            // greetings, passing the number from Note.
            string _Number = "";
            foreach (MyTable item in models)
            {
                // The number is taken before the kind check, so both the anniversary branch and
                // the birthday navigation use it.
                _Number = item.Note;
                //说明是纪念日
                if (item.Sex == "纪念日")
                {
                    SmsComposeTask sct = new SmsComposeTask();
                    sct.To = _Number;
                    sct.Body = "[" + item.Title + "]纪念日，写点什么吧!";
                    sct.Show();
                    // Returning here keeps the anniversary from also opening the greeting page
                    // below.
                    return;
                }
                // A birthday entry leaves the loop with its number set, then goes on to SendMsg;
                // with no match the number stays empty.
                break;
            }

            // The number is added to the query string without escaping.
            NavigationService.Navigate(new Uri("/SendMsg.xaml?Tel=" + _Number, UriKind.Relative));

        }
        //单击日期验算要执行的代码
        private void miInfo_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            int index = (int)mi.Tag;

            //查询dt
            var models = from item in MainViewModel.GetInstance().Items
                         where item.Index == index
                         select item;
            // The reading depends only on the day of the month; DT is the DatePicker value's text in
            // the phone's culture, so it is parsed back with Convert.ToDateTime as AddPage does.
            int _DT = 0;
            foreach (MyTable item in models)
            {
                // The reading is given only for birthdays, so an anniversary stops here with a
                // message.
                if (item.Sex == "纪念日")
                {
                    MessageBox.Show("抱歉，生日才能解码哦!", ApplicationTitle.Text, MessageBoxButton.OK);
                    return;
                }
                // For a stored date whose day is 17, _DT becomes 17, and the chain below selects
                // Rebirthday.十七.
                _DT = Convert.ToDateTime(item.DT).Day;
                break;
            }


            // If no entry matched the index, _DT is still 0 here and falls through to the final
            // else, giving the day-21 reading.
            string BirthdayInfo = "";

            // Days 1 to 30 each map to a reading; any other value, including 31, uses the day-21
            // reading.
            if (_DT == 1)
                BirthdayInfo = Rebirthday.初一;
            else if (_DT == 2)
                BirthdayInfo = Rebirthday.初二;
            else if (_DT == 3)
                BirthdayInfo = Rebirthday.初三;
            else if (_DT == 4)
                BirthdayInfo = Rebirthday.初四;
            else if (_DT == 5)
                BirthdayInfo = Rebirthday.初五;
            else if (_DT == 6)
                BirthdayInfo = Rebirthday.初六;
            else if (_DT == 7)
                BirthdayInfo = Rebirthday.初七;
            else if (_DT == 8)
                BirthdayInfo = Rebirthday.初八;
            else if (_DT == 9)
                BirthdayInfo = Rebirthday.初九;
            else if (_DT == 10)
                BirthdayInfo = Rebirthday.初十;
            else if (_DT == 11)
                BirthdayInfo = Rebirthday.十一;
            else if (_DT == 12)
                BirthdayInfo = Rebirthday.十二;
            else if (_DT == 13)
                BirthdayInfo = Rebirthday.十三;
            else if (_DT == 14)
                BirthdayInfo = Rebirthday.十四;
            else if (_DT == 15)
                BirthdayInfo = Rebirthday.十五;
            else if (_DT == 16)
                BirthdayInfo = Rebirthday.十六;
            else if (_DT == 17)
                BirthdayInfo = Rebirthday.十七;
            else if (_DT == 18)
                BirthdayInfo = Rebirthday.十八;
            else if (_DT == 19)
                BirthdayInfo = Rebirthday.十九;
            else if (_DT == 20)
                BirthdayInfo = Rebirthday.二十;
            else if (_DT == 21)
                BirthdayInfo = Rebirthday.二一;
            else if (_DT == 22)
                BirthdayInfo = Rebirthday.二二;
            else if (_DT == 23)
                BirthdayInfo = Rebirthday.二三;
            else if (_DT == 24)
                BirthdayInfo = Rebirthday.二四;
            else if (_DT == 25)
                BirthdayInfo = Rebirthday.二五;
            else if (_DT == 26)
                BirthdayInfo = Rebirthday.二六;
            else if (_DT == 27)
                BirthdayInfo = Rebirthday.二七;
            else if (_DT == 28)
                BirthdayInfo = Rebirthday.二八;
            else if (_DT == 29)
                BirthdayInfo = Rebirthday.二九;
            else if (_DT == 30)
                BirthdayInfo = Rebirthday.三十;
            else
                BirthdayInfo = Rebirthday.二一;

            // The reading text goes into the Info parameter as it stands, without escaping, so
            // characters that have a meaning in a URI change how the query string is read.
            NavigationService.Navigate(new Uri("/ShowInfo.xaml?Info=" + BirthdayInfo, UriKind.Relative));

        }
    }
}
