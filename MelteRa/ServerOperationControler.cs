/*
 * Fires tracking GET requests and ignores what they return. SendTrackInfoToServer appends a random
 * query parameter and starts an asynchronous request. HandleTrackInfoResponse completes it on the
 * callback, reads the body, discards it, and swallows any error.
 */
using System;
using System.Net;
using System.IO;

namespace MelteRa
{
    class ServerOperationControler
    {
		internal void SendTrackUserInfoToServer()
		{
		}

		internal void SendTrackAppInfoToServer()
		{
		}

		/// <summary>
		/// 发送跟踪信息
		/// </summary>
		internal static void SendTrackInfoToServer(string url)
		{
			if (!String.IsNullOrEmpty(url))
			{
				// Appended with '&', so url needs an existing query string; the random value from
				// 100 to 9999 keeps repeated calls from sharing a URL.
				url += "&wprandom="+CommonUtil.RandomNum.Next(100,10000);
				UriBuilder uri = new UriBuilder(url);
				var req = (HttpWebRequest)WebRequest.Create(uri.Uri);
				req.BeginGetResponse(new AsyncCallback(HandleTrackInfoResponse), req);
			}
		}

		/// <summary>
		/// 处理发送跟踪信息后的响应
		/// </summary>
		/// <param name="asyncResult"></param>
		private static void HandleTrackInfoResponse(IAsyncResult asyncResult)
		{
			var req = (HttpWebRequest)asyncResult.AsyncState;
			try
			{
				var response = (HttpWebResponse)req.EndGetResponse(asyncResult);
				String result;
				using (Stream streamResult = response.GetResponseStream())
				{
					using (StreamReader sr = new StreamReader(streamResult))
					{
						result = sr.ReadToEnd();
					}
				}
			}
			catch (Exception e)
			{
			}
		}
	}
}
