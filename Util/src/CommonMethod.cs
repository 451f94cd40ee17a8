using System;
using System.Globalization;

namespace Util
{
    /// <summary>
    /// Conversions shared by the client: parsing with a fallback value, and the time formats the
    /// native callbacks and the pages use.
    /// </summary>
    public class CommonMethod
    {
        public static int toInt(string str, int def)
        {
            int val;
            return int.TryParse(str, out val) ? val : def;
        }

        public static double toDouble(string str, double def)
        {
            double val;
            return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out val) ? val : def;
        }

        public static float toFloat(string str, float def)
        {
            float val;
            return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out val) ? val : def;
        }

        public static string toString(string str)
        {
            return str ?? string.Empty;
        }

        /// <summary>
        /// 时间HHmmss转为HH:mm:ss
        /// </summary>
        public static string HmsToStr(long hms)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hms / 10000, hms / 100 % 100, hms % 100);
        }

        public static DateTime TickToTime(long tick)
        {
            return new DateTime(tick);
        }

        /// <summary>
        /// DateTime ticks of the string in the given format, or -1 when it does not parse.
        /// </summary>
        public static long StrToTick(string str, string format)
        {
            DateTime dt;
            if (!DateTime.TryParseExact(str, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return -1;
            }
            return dt.Ticks;
        }
    }
}
