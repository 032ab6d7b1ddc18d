/*
 * Parses text such as "32,25;64,26" into TrafficPointModel entries, here {32,25} and {64,26}. The
 * first number of each pair becomes TrafficPoint and the second becomes TrafficArea.
 */
using AGVSimulationTool.Model;
using Common.Helper;
using System.Collections.Generic;

namespace AGVSimulationTool
{
    public static class CustomizeExtensions
    {
        /// <summary>
        /// 将有特定格式的字符串转为List类型的TrafficPointModel，格式例如：32,25;64,26为将64,26添加到TrafficPointModel实体中，并将TrafficPointModel实体添加到List中，"；","，"
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<TrafficPointModel> StrToListTrafficPointByComma(this string source)
        {
            if (!source.IsNullOrEmptyOrWhiteSpace())
            {
                List<TrafficPointModel> list = new List<TrafficPointModel>();
                // Entries are split on ASCII or full-width semicolons, and the two numbers are
                // split on either kind of comma.
                var strs = source.Split(new char[] { ';', '；' });
                foreach (var item in strs)
                {
                    if (item.IsNullOrEmptyOrWhiteSpace())
                    {
                        continue;
                    }
                    var str = item.Split(new char[] { ',', '，' });
                    // An entry with fewer than two fields or a non-integer field is dropped
                    // silently. Fields after the second are ignored, so "1,2,3" gives {1,2}.
                    if (str.Length < 2)
                    {
                        continue;
                    }
                    if (int.TryParse(str[0], out int point) && int.TryParse(str[1], out int area))
                    {
                        list.Add(new TrafficPointModel()
                        {
                            TrafficPoint = point,
                            TrafficArea = area
                        });
                    }
                }
                return list;
            }
            // Input that fails the IsNullOrEmptyOrWhiteSpace check returns null, not an empty
            // list, so callers must check for null.
            return null;
        }
    }
}
