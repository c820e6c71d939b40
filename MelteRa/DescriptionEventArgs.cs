/*
 * Event data carrying an ad type and a text description; both are set once through the internal
 * constructor and exposed read-only.
 */
using System;

namespace MelteRa
{
	[System.ComponentModel.Description("事件状态和描述")]
	public class DescriptionEventArgs : EventArgs
	{
		internal DescriptionEventArgs(AdType type, String description)
		{
			_AdType = type;
			_Description = description;
		}


		AdType _AdType;
		[System.ComponentModel.Description("广告类型")]
		public AdType AdType
		{
			get { return _AdType; }
		}
		String _Description;
		[System.ComponentModel.Description("描述")]
		public String Description
		{
			get { return _Description; }
		}
	}
}
