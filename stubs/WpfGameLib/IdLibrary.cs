// Stand-in for the maker's WpfGameLib.IdLibrary, which can't be had: the logging helpers the
// game calls. Only the members the game uses.
using System.IO;
using System.Text;
using NLog;

namespace WpfGameLib
{
    public static class IdLibrary
    {
        /// <summary>
        /// How much of an object a Logit writes: every name the game passes, each its own value.
        /// </summary>
        public enum LogDocDepth
        {
            ALLCHILDREN,
            Basic,
            COMPACT,
            CurObj,
            DETAIL,
            Detail,
            FULL,
            FullRecursion,
            HEADER_CHILDREN_SUMMARY,
            HIGH,
            LIGHT,
            LIST,
            LOGDOC,
            LOGDOC_NESTED,
            LOGDOC_ONENESTED,
            LONG,
            LOW,
            MAXIMUM,
            MED,
            MEDIUM,
            MID,
            MINIMAL,
            MINIMUM,
            Max,
            Mid,
            Min,
            NOCHILDREN,
            NONE,
            NORMAL,
            NoRecursion,
            Normal,
            OBJECT,
            ONELINE,
            ONELINER,
            SHALLOW,
            SINGLE,
            SUMMARY_ONLY,
            Summary,
            TERSE,
            TOP,
            Terse,
            TopChildL,
            TopObj,
            Verbose,
            WITHCHILDREN,
            oDecim,
            oOneLine
        }

        /// <summary>
        /// True when the logger would write a message at aLevel, so callers can skip building it.
        /// </summary>
        public static bool WithinLoggerLevel(Logger aLogger, LogLevel aLevel)
        {
            return aLogger.IsEnabled(aLevel);
        }

        /// <summary>
        /// A StringWriter whose XML declaration says utf-8 instead of utf-16.
        /// </summary>
        public class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
