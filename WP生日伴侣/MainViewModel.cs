using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;

namespace WP生日伴侣
{
    public class MainViewModel
    {
        //数据文件
        const string FileName = "MyTable.xml";
        static MainViewModel _Instance;

        public ObservableCollection<MyTable> Items { get; private set; }

        private MainViewModel()
        {
            Items = new ObservableCollection<MyTable>();
        }

        public static MainViewModel GetInstance()
        {
            if (_Instance == null)
                _Instance = new MainViewModel();
            return _Instance;
        }

        //从存储中重新读取
        public void SelectData()
        {
            Items.Clear();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return;
                using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                {
                    foreach (MyTable item in (List<MyTable>)new XmlSerializer(typeof(List<MyTable>)).Deserialize(stream))
                        Items.Add(item);
                }
            }
        }

        //添加
        public bool SaveData(MyTable md)
        {
            try
            {
                md.Index = Items.Count == 0 ? 1 : Items.Max(item => item.Index) + 1;
                Items.Add(md);
                Write();
                return true;
            }
            catch
            {
                return false;
            }
        }

        //把 md 的值写入正在修改的条目
        public bool UpdateData(MyTable old, MyTable md)
        {
            try
            {
                old.Title = md.Title;
                old.DT = md.DT;
                old.Note = md.Note;
                old.DType = md.DType;
                old.Sex = md.Sex;
                old.myDes = md.myDes;
                Write();
                return true;
            }
            catch
            {
                return false;
            }
        }

        //删除
        public void DeleteData(MyTable item)
        {
            Items.Remove(item);
            Write();
        }

        void Write()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
            {
                new XmlSerializer(typeof(List<MyTable>)).Serialize(stream, Items.ToList());
            }
        }
    }
}
