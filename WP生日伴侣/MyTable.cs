using System;

namespace WP生日伴侣
{
    /// <summary>
    /// 一条纪念日记录；NextDate、Days、Week 只供列表显示，不保存
    /// </summary>
    public class MyTable
    {
        public int Index { get; set; }
        //姓名或纪念日说明
        public string Title { get; set; }
        //日期
        public string DT { get; set; }
        //号码
        public string Note { get; set; }
        //阳历/农历
        public string DType { get; set; }
        //男/女/纪念日
        public string Sex { get; set; }
        //扩展描述
        public string myDes { get; set; }

        //下一次的日期
        public DateTime NextDate
        {
            get
            {
                if (DType == "农历")
                    return Birthday.GetNextLunarDate(Convert.ToDateTime(DT));
                return Birthday.GetNextSolarDate(Convert.ToDateTime(DT));
            }
        }

        //剩余天数
        public int Days
        {
            get { return Birthday.GetDays(NextDate, DateTime.Now); }
        }

        //星期
        public string Week
        {
            get { return Birthday.GetWeek(NextDate); }
        }
    }
}
