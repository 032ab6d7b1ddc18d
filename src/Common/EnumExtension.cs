using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Helper
{
    /// <summary>
    /// 枚举扩展
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// 取得该枚举的所有值(下拉列表用)
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="value">该枚举的任一值</param>
        /// <returns></returns>
        public static List<T> EnumToEnumList<T>(T value) where T : struct
        {
            return Enum.GetValues(value.GetType()).Cast<T>().ToList();
        }
    }
}
