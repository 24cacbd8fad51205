/*
 * Reads named values from the application's appSettings on each access, and adds an extension that
 * flattens an exception chain into text.
 */
using System;
using System.Configuration;
using System.Text;

namespace Fenlalio.CommonLibrary.Common {
    public static class CommonSettings {
        public static String ApplicationName => ConfigurationManager.AppSettings["ApplicationName"];
        public static String SystemUserCode => ConfigurationManager.AppSettings["SystemUserCode"];
        public static String SystemCompanyCode => ConfigurationManager.AppSettings["SystemCompanyCode"];

        /// <summary>
        /// Walks through each InnerException until null, appending a Message line and then a
        /// StackTrace line; a null exception gives an empty string.
        /// </summary>
        public static String GetAllMessagesAndStackTrace(this Exception exception) {
            var result = new StringBuilder();
            for (Exception current = exception; current != null; current = current.InnerException) {
                result.AppendLine(current.Message).AppendLine(current.StackTrace);
            }
            return result.ToString();
        }
    }
}
