// Stand-in for MahApps.Metro's dialogs (not served by NuGet here): the message is shown in a message box over the window.
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        /// <summary>
        /// Shows a plain MessageBox, not the MahApps in-window dialog.
        /// </summary>
        public static Task ShowMessageAsync(this MetroWindow window, string title, string message)
        {
            return window.Dispatcher.InvokeAsync(() => MessageBox.Show(window, message, title)).Task;
        }
    }
}
