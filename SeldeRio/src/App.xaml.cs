/*
 * Shows every exception left unhandled on the UI dispatcher in a message box, then marks it
 * handled so the application keeps running.
 */
using System;
using System.Windows;

namespace SeldeRio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString(), "Application_DispatcherUnhandledException");
            e.Handled = true;
        }
    }
}
