// Stand-in for MahApps.Metro (not served by NuGet here): only the members that excelapp calls.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain Window here, without the MahApps chrome.
    /// </summary>
    public class MetroWindow : Window
    {
    }

    public static class DispatcherObjectExtensions
    {
        public static void BeginInvoke(this DispatcherObject dispatcherObject, Action invokeAction, DispatcherPriority priority)
        {
            dispatcherObject.Dispatcher.BeginInvoke(priority, invokeAction);
        }
    }
}
