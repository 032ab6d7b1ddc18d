/*
 * Parses user-typed text into lists of numbers: one method splits on any punctuation or whitespace
 * into ints, and another splits on periods into bytes; unparsable pieces are skipped instead of
 * throwing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Common.Helper
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 将以标点或空白(半角或全角)分隔的数字字符串转为List,如"1,2;3"或"1，2；3";为空时返回空List
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<int> NumberStringToListIntByPunctuation(this string source)
        {
            List<int> list = new List<int>();
            // This also guards Regex.Split, which throws on a null input.
            if (source.IsNullOrEmptyOrWhiteSpace())
            {
                return list;
            }
            // \p{P} matches any Unicode punctuation, so full-width separators split too, and runs
            // of separators count as one; for example "1，2;;3 x" gives pieces "1","2","3","x" and
            // the list [1,2,3]; a minus sign is punctuation, so "-5" gives 5.
            foreach (var item in Regex.Split(source, @"[\p{P}\s]+"))
            {
                if (int.TryParse(item, out int number))
                {
                    list.Add(number);
                }
            }
            return list;
        }

        /// <summary>
        /// 是否为null、空或空白
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool IsNullOrEmptyOrWhiteSpace(this string source)
        {
            return string.IsNullOrWhiteSpace(source);
        }

        /// <summary>
        /// 将以"."分隔的字符串(如IP地址)转为字节List,不是字节的部分略去
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<byte> StrToListIntByPeriod(this string source)
        {
            List<byte> list = new List<byte>();
            foreach (var item in (source ?? string.Empty).Split('.'))
            {
                if (byte.TryParse(item, out byte number))
                {
                    list.Add(number);
                }
            }
            return list;
        }
    }
}
