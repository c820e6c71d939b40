using System.Windows;
using Microsoft.Phone.Controls;

namespace WP生日伴侣
{
    public class App : Application
    {
        //视图模型
        public static MainViewModel ViewModel
        {
            get { return MainViewModel.GetInstance(); }
        }

        //应用程序的根框架
        public PhoneApplicationFrame RootFrame { get; private set; }

        // 构造函数
        public App()
        {
            RootFrame = new PhoneApplicationFrame();
            // The frame becomes the visual root; ViewModel delegates every read to
            // MainViewModel.GetInstance.
            RootVisual = RootFrame;
        }
    }
}
