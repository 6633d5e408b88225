// Stand-in for the maker's WpfGameLib.WglUtility, which can't be had: runs a handler's work,
// and logs and shows what it throws, so one failing click does not end the program.
using System;
using System.Windows;
using NLog;

namespace WpfGameLib
{
    public static class WglUtility
    {
        static Logger logger = LogManager.GetCurrentClassLogger();

        public delegate void ButtonAction();

        public static void ButtonActionExceptionLogging(ButtonAction aAction, string aWhere, string aWhat)
        {
            try
            {
                aAction();
            }
            catch (Exception e)
            {
                Report(e, aWhere, aWhat);
            }
        }

        public static void Arg1ExceptionLogging(Action<object> aAction, object aArg, string aWhere, string aWhat)
        {
            try
            {
                aAction(aArg);
            }
            catch (Exception e)
            {
                Report(e, aWhere, aWhat);
            }
        }

        private static void Report(Exception aEx, string aWhere, string aWhat)
        {
            logger.Error(aEx, aWhere + ": " + aWhat + " failed");
            MessageBox.Show(aWhat + " failed:\r\n\r\n" + aEx.Message, aWhere, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
