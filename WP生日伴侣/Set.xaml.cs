/*
 * Edits three application settings: a day count (Days), a password (PWD) and the LoodLogin flag.
 * Loading copies the stored values into the controls. OK checks the day count and then writes all
 * three back to IsolatedStorageSettings.ApplicationSettings before going back. Cancel goes back
 * without writing anything.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace WP生日伴侣
{
    public partial class Set : PhoneApplicationPage
    {
        public Set()
        {
            InitializeComponent();
        }

        //设置对象
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Days, PWD and LoodLogin get their first values on the main page, so they are read here
        /// without a check.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            Txt_NextDay.Text = settings["Days"].ToString();
            PB_PWD.Password = settings["PWD"].ToString();
            // The unboxing cast needs a stored bool. A non-null bool? saved by Menu_OK_Click boxes
            // as a plain bool.
            checkBox1.IsChecked = (bool)settings["LoodLogin"];
        }

        //保存
        private void Menu_OK_Click(object sender, EventArgs e)
        {
            int FutureDays = 0;

            try
            {
                // Empty or non-numeric text, or a value outside Int16's range such as "40000",
                // makes ToInt16 throw, and the catch reports it. A parsed value then has to fall
                // within 0 to 10 inclusive.
                FutureDays = Convert.ToInt16(Txt_NextDay.Text.Trim());
                if (FutureDays < 0 || FutureDays > 10)
                {
                    MessageBox.Show("天数应在0－10之间！", PageTitle.Text, MessageBoxButton.OK);
                    return;
                }
            }
            catch
            {
                MessageBox.Show("天数填写有误！", PageTitle.Text, MessageBoxButton.OK);
                return;
            }

            // No setting is written until the day count passes both checks, so a rejected value
            // leaves all three stored values as they were.
            settings["Days"] = FutureDays;
            settings["LoodLogin"] = checkBox1.IsChecked;
            settings["PWD"] = PB_PWD.Password;
            NavigationService.GoBack();
        }

        //取消
        private void Menu_Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
 
        }
        
        
    }
}
