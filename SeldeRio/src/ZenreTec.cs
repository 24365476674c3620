using System;
using System.Windows.Threading;
using SeldeRio.Properties;

namespace Genel
{
    /// <summary>
    /// Error display and event raising for the serial line class ComObject.
    /// </summary>
    internal static class ZenreTec
    {
        /// <summary>
        /// Shows the error as the rest of the program does, with any parameters on lines below it.
        /// </summary>
        internal static void ExceptionHandler(Exception ex, string[] Parametreler)
        {
            string mesaj = ex.Message;
            foreach (string p in Parametreler)
            {
                mesaj += Environment.NewLine + p;
            }
            Messagebox.ShowErrorMessage(mesaj, Resources.label_Hata);
        }

        /// <summary>
        /// Raises the event on each subscriber's own dispatcher thread, as ObservableCollectionEx does.
        /// </summary>
        internal static void OlayCalistir(Delegate Olay, object sender, EventArgs e)
        {
            foreach (Delegate d in Olay.GetInvocationList())
            {
                var dispObj = d.Target as DispatcherObject;
                if (dispObj != null && dispObj.CheckAccess() == false)
                {
                    dispObj.Dispatcher.Invoke(DispatcherPriority.DataBind, d, sender, e);
                }
                else
                {
                    d.DynamicInvoke(sender, e);
                }
            }
        }
    }
}
