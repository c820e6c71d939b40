/*
 * Shows text handed over by navigation: once the page has loaded, the query-string value named
 * Info becomes the text of TB_Info.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace WP生日伴侣
{
    public partial class ShowInfo : PhoneApplicationPage
    {
        public ShowInfo()
        {
            InitializeComponent();
        }


        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (NavigationContext.QueryString["Info"] != null)
            {
                TB_Info.Text = NavigationContext.QueryString["Info"].ToString();
            }
        }
    }
}
