/*
 * Extension methods that log or show an exception and then hand the same exception back, so calls
 * can be chained or used in a throw expression.
 */
using System;
using System.Windows;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public static class ExceptionHelperLog
    {
        public static Exception Log(this Exception ex, string msg)
        {
            // Writes only when Logger has file or console output switched on; otherwise the call
            // has no effect.
            Logger.WriteLog(msg, ex);
            return ex;
        }

        public static Exception DisplaySorry(this Exception ex, bool top = true)
        {
            if (top)
            {
                // With top set, the box adds DefaultDesktopOnly and passes the default result
                // explicitly. The text is the same in both branches.
                MessageBox.Show($"Sorry, something went wrong. :({Environment.NewLine}" + $"Please contact support@helpdesk.example and we will solve this problem.{Environment.NewLine}{Environment.NewLine}" + $"More details: {ex.Message}", "", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                MessageBox.Show($"Sorry, something went wrong. :({Environment.NewLine}" + $"Please contact support@helpdesk.example and we will solve this problem.{Environment.NewLine}{Environment.NewLine}" + $"More details: {ex.Message}", "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return ex;
        }

    }
}
