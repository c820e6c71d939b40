/*
 * Thin wrapper over the application's IsolatedStorageSettings that stores and reads objects by
 * key; on an exception, writes do nothing and reads return null.
 */
using System;
using System.IO.IsolatedStorage;

namespace MelteRa
{
    class StorageUtil
    {

		static IsolatedStorageSettings storageSettings = IsolatedStorageSettings.ApplicationSettings;
		
		/// <summary>
		/// 增加或更改本地文件
		/// </summary>
		/// <param name="value">值</param>
		/// <param name="key">键</param>
		internal static void AddOrUpdateStoragInfo(Object value, string key)
		{
			try
			{
				if (storageSettings.Contains(key))
				{
					storageSettings[key] = value;
				}
				else
				{
					storageSettings.Add(key, value);
				}
			}
			catch { }

		}

		/// <summary>
		/// 获取存储内容
		/// </summary>
		internal static Object GetStoragInfo(String key)
		{
			try
			{
				// A missing key and a failed read both return null and look the same to callers;
				// CommonUtil treats null as first use.
				if (storageSettings.Contains(key))
				{
					return storageSettings[key];
				}
				else
				{
					return null;
				}
			}
			catch
			{ return null; }
		}

		/// <summary>
		/// 判断属性在本地设置中是否存在
		/// </summary>
		internal static bool IsContainsProperty(String key)
		{
			return storageSettings.Contains(key);
		}

    }
}
