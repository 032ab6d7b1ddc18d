using System;
using System.Configuration;

namespace Common.Helper
{
    /// <summary>
    /// 配置文件帮助类
    /// </summary>
    public static class AppConfigHelper
    {
        /// <summary>
        /// 读取appSettings中的十六进制字节,如"0xAA"
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>字节值</returns>
        public static byte GetConfigByte(string key)
        {
            return Convert.ToByte(ConfigurationManager.AppSettings[key], 16);
        }
    }
}
