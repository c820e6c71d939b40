namespace MelteRa
{
    /// <summary>
    /// Plain data holder for device and app details, with no validation. Memory sizes are long, so
    /// totals above int's 2,147,483,647-byte limit fit. Firmware version stays a string, since
    /// dotted forms like 2.10.7720 don't parse as one number.
    /// </summary>
    class DeviceInfo
    {
        /// <summary>
        /// 匿名用户id
        /// </summary>
        public string AnonymousUserId { get; set; }
        /// <summary>
        /// 手机制造商-String类型：返回手机制造商名称。
        /// </summary>
        public string Manufacturer { get; set; }
        /// <summary>
        /// 科诺基亚Nokia:WND69FCCFB
		//天时Titanic:WP757F71DD
		//索尼Sony:WM510A7FC5 WMB094E741
		/// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 设备唯一标识，Sha1 算法[手机设备码]
        /// </summary>
        public string DeviceUniqueId { get; set; }
        /// <summary>
        /// Mango是“2.10.7720”，Tango是“1.7.25086..”格式
        /// </summary>
        public string DeviceFirmwareVersion { get; set; }
        /// <summary>
        /// 第一代手机都看到“QualcommSnapdragon”
        /// </summary>
        public string DeviceHardwareVersion { get; set; }
        /// <summary>
        /// 手机内存总字节数
        /// </summary>
        public long DeviceTotalMemory { get; set; }
        /// <summary>
        /// 应用程序当前使用的内存量。
        /// </summary>
        public long ApplicationCurrentMemoryUsage { get; set; }
        /// <summary>
        /// 应用程序在其生存期内所使用的内存量上限。
        /// </summary>
        public long ApplicationPeakMemoryUsage { get; set; }
        /// <summary>
        /// 系统版本
        /// </summary>
        public string OSVersion { get; set; }
        /// <summary>
        /// 运行环境版本
        /// </summary>
        public string AppVersion { get; set; }
        
    }
}
