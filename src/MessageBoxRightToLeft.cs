using System.Globalization;
using System.Windows;

namespace CoverListView
{
    /// <summary>
    /// Shows a message box that reads right to left when the user interface's culture does.
    /// </summary>
    static class MessageBoxRightToLeft
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            MessageBoxOptions options = MessageBoxOptions.None;
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                options = MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, options);
        }
    }
}
