/*
 * Lets the user add a new reminder or view and change an existing one. On the first load, an
 * "index" query parameter switches the page to edit mode: the controls are filled from the
 * matching item in MainViewModel.GetInstance().Items and that item is kept in _mt. The save button
 * checks the title and year, then builds a new MyTable from the controls. It passes that record to
 * SaveData in add mode, or to UpdateData with _mt in edit mode, and goes back when the call
 * returns true. The contact chooser and the radio-button handler only change what the form shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WP生日伴侣
{
    public partial class AddPage : PhoneApplicationPage
    {
        //用以标识当前是否是添加操作，如果否，则为修改操作
        bool IsAdd = true;
        //标识是否首次加载页面
        bool FirstLoad = true;
        //标识是否修改操作，且正在修改的条目
        MyTable _mt;

        // 构造函数
        public AddPage()
        {
            InitializeComponent();
            //加载处理事件
            this.Loaded += new RoutedEventHandler(AddPage_Loaded);
        }

        /// <summary>
        /// Loaded can run again when the page is shown again, for example after the phone number
        /// chooser returns, so only the first run fills the controls and later runs leave the
        /// user's edits alone.
        /// </summary>
        private void AddPage_Loaded(object sender, RoutedEventArgs e)
        {
            /* 说明、编辑情况下处理 */
            if (FirstLoad)
                FirstLoad = false;
            else
                return;


            if (this.NavigationContext.QueryString.ContainsKey("index"))
            {
                IsAdd = false;
                // Convert.ToInt32 throws on a non-numeric index value.
                int index = Convert.ToInt32(this.NavigationContext.QueryString["index"]);
                var models = from item in MainViewModel.GetInstance().Items
                             where item.Index == index
                             select item;
                // Only the first item with a matching Index is used. If none matches, the controls
                // keep their defaults while IsAdd is already false and _mt stays unset.
                foreach (MyTable item in models)
                {
                    TB_Title.Text = item.Title;
                    DP_DT.Value = Convert.ToDateTime(item.DT);
                    TB_Note.Text = item.Note;
                    if (item.DType == "农历")
                        RB_阴历.IsChecked = true;
                    else
                        RB_阳历.IsChecked = true;
                    // Sex holds one of three values. "纪念日" marks an anniversary, "男" a boy, and
                    // any other value selects RB_Girl.
                    if (item.Sex == "纪念日")
                        RB_OurDay.IsChecked = true;
                    else if (item.Sex == "男")
                        RB_Boy.IsChecked = true;
                    else
                        RB_Girl.IsChecked = true;
                    //用以记录modify的model
                    _mt = item;
                    break;
                }
                PageTitle.Text = "查看/修改";
            }
            else
                PageTitle.Text = "添加提醒";
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
       }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Trim makes a whitespace-only title count as empty. Lbl_Title's text depends on which
            // radio button is checked, so the message follows it.
            if (TB_Title.Text.Trim() == "")
            {
                MessageBox.Show(Lbl_Title.Text + "不能为空！", PageTitle.Text, MessageBoxButton.OK);
                return;
            }

            // The bounds are inclusive: 1936 and 2028 pass, while 1935 or 2029 is rejected before
            // any record is built.
            if (DP_DT.Value.Value.Year>2028 || DP_DT.Value.Value.Year<1936)
            {
                MessageBox.Show(Lbl_Date.Text + "范围应在[1936-2028]之间！", PageTitle.Text, MessageBoxButton.OK);
                return;
            }

            MyTable md = new MyTable();
            md.Title = TB_Title.Text.Trim();
            // The nullable DateTime's ToString gives the display text; MainPage later parses it back
            // with Convert.ToDateTime to read the day.
            md.DT = DP_DT.Value.ToString();
            md.Note = TB_Note.Text.Trim();
            //初始化日历类型
            md.DType = "阳历";
            // GetValueOrDefault treats a null IsChecked as unchecked, so the record stays "阳历"
            // unless RB_阴历 is definitely checked.
            if (RB_阴历.IsChecked.GetValueOrDefault())
                md.DType = "农历";

            // The record is "纪念日" unless RB_Boy or RB_Girl is checked. These are the same three
            // values the load code maps back to radio buttons.
            md.Sex = "纪念日";
            if (RB_Boy.IsChecked.GetValueOrDefault())
                md.Sex = "男";
            else if (RB_Girl.IsChecked.GetValueOrDefault())
                md.Sex = "女";

            //初始化扩展描述字段
            md.myDes = "";

            MainViewModel mvm = MainViewModel.GetInstance();

            if (IsAdd)
            {
                if (mvm.SaveData(md))
                {
                    this.NavigationService.GoBack();
                }
                else
                    MessageBox.Show("添加" + Lbl_Title.Text + "失败！", PageTitle.Text, MessageBoxButton.OK);
            }
            else
            {
                // md is a fresh object built only from the controls, so it does not carry over any
                // field from _mt; myDes, for example, is sent as "".
                if (mvm.UpdateData(_mt, md))
                {
                    this.NavigationService.GoBack();
                }
                else
                    MessageBox.Show("修改" + Lbl_Title.Text + "失败！", PageTitle.Text, MessageBoxButton.OK);
             }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            this.NavigationService.GoBack();
        }

        private void Btn_Persons_Click(object sender, RoutedEventArgs e)
        {
            // The chooser shows outside this page, and its result comes back later through
            // pnct_Completed.
            PhoneNumberChooserTask pnct = new PhoneNumberChooserTask();
            pnct.Completed += new EventHandler<PhoneNumberResult>(pnct_Completed);
            pnct.Show();
        }

        void pnct_Completed(object sender, PhoneNumberResult e)
        {
            // A cancelled or failed choice leaves the title and note unchanged.
            if (e.TaskResult != TaskResult.OK)
                return;
            // A successful choice overwrites whatever the user typed in both fields.
            TB_Title.Text = e.DisplayName;
            TB_Note.Text = e.PhoneNumber;
        }

        private void RB_OurDay_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handler tells the radio buttons apart by their Name, so RB_OurDay gives
                // anniversary labels and any other checked button gives person labels with the
                // contact button shown.
                RadioButton radioButton = sender as RadioButton;
                if (radioButton.IsChecked.GetValueOrDefault())
                {
                    if (radioButton.Name == RB_OurDay.Name)
                    {
                        Lbl_Title.Text = "纪念日说明";
                        Btn_Persons.Visibility = Visibility.Collapsed;
                        Lbl_Date.Text = "纪念日";
                        Lbl_DayType.Text = "纪念日类型";
                    }
                    else
                    {
                        Lbl_Title.Text = "联系人";
                        Btn_Persons.Visibility = Visibility.Visible;
                        Lbl_Date.Text = "生日";
                        Lbl_DayType.Text = "生日类型";
                    }
                }
            }
            catch
            {
            }

        }
    }
}
