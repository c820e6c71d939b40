using System;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;

namespace WP生日伴侣
{
    public partial class Login : PhoneApplicationPage
    {
        //本次运行是否已登录
        public static bool IsLogin = false;

        public Login()
        {
            InitializeComponent();
        }

        //登录：密码正确才回到列表
        private void Btn_Login_Click(object sender, RoutedEventArgs e)
        {
            if (PB_PWD.Password != IsolatedStorageSettings.ApplicationSettings["PWD"].ToString())
            {
                MessageBox.Show("密码错误！", PageTitle.Text, MessageBoxButton.OK);
                return;
            }
            IsLogin = true;
            NavigationService.GoBack();
        }
    }
}
