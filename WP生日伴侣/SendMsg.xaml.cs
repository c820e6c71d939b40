/*
 * Shows a randomly chosen greeting and lets the user send it by SMS to the number passed in the
 * "Tel" query parameter. On load, the text of Rebirthday.生日短信 is split on '▲' into Message and one
 * entry is picked. The change menu picks again, and the send menu opens the SMS composer with Tel
 * and the shown text.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WP生日伴侣
{
    public partial class SendMsg : PhoneApplicationPage
    {
        //短信签名
        string[] Message;
        public string Tel = "";

        public SendMsg()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (NavigationContext.QueryString["Tel"] != null)
            {
                Tel = NavigationContext.QueryString["Tel"].ToString();
            }

            //初始化短信APP
           Message = Rebirthday.生日短信.Split('▲');

            // Message must already be split here, because the handler indexes into it to fill
            // TB_Info.
            Menu_ChangeMsg_Click(Menu_ChangeMsg, new EventArgs());

        }

        //换一换
        private void Menu_ChangeMsg_Click(object sender, EventArgs e)
        {
            Random random = new Random();
            //产生随机数
            int Index = random.Next(0, Message.Length);
            TB_Info.Text = (Message[Index]);
        }

        //发送
        private void Menu_SendMsg_Click(object sender, EventArgs e)
        {
            SmsComposeTask SmsTask = new SmsComposeTask();
            SmsTask.To = Tel;
            SmsTask.Body = TB_Info.Text;
            // Show only opens the composer with these values filled in.
            SmsTask.Show();
        }
        //取消
        private void Menu_Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }
    }
}
