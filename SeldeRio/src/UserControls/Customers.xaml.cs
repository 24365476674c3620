/*
 * Lists customers in a grid and moves the first selected customer to or from the scale over the
 * serial interface. The grid is bound to the shared GlobalObjects.Customers collection when the
 * control loads. The load menu item builds an update message from the customer's number and name
 * and sends it. The read menu item sends queries, parses the reply and writes the number and name
 * it gets back into the selected object. Each transfer opens the serial interface and closes it in
 * a finally block, so the port is released even when a send fails. Errors are shown in a message
 * box by the click handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Genel;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Communication.Protocol;
using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Data.DataProvider;
using SeldeRio.Interfaces;
using SeldeRio.Properties;

namespace SeldeRio.UserControls
{
    public partial class Customers : IMultiLanguage
    {
        public Customers()
        {
            InitializeComponent();
            Loaded += Customers_Loaded;

            ChangeUIText();
        }

        void Customers_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Binds to the shared collection itself, so changes made to it elsewhere show up
                // in this grid.
                grdCustomers.ItemsSource = GlobalObjects.Customers;
            }
            catch (Exception exception)
            {
                
                Genel.Messagebox.ShowErrorMessage(exception.Message, Properties.Resources.label_Hata);
            }
        }

        public void ChangeUIText()
        {
            // Called from the constructor after InitializeComponent, because the header columns
            // exist only after the markup loads.
            hMustahsil.Header = Properties.Resources.label_Uretici;
            hNo.Header = Properties.Resources.label_No;
        }

        private void mnuTeraziyeYukle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected the click does nothing; with several selected, only the
                // first one is used.
                if (grdCustomers.SelectedItems.Count == 0)
                {
                    return;
                }
                MustahsilYukle((CustomerUIObject)grdCustomers.SelectedItems[0]);
            }
            catch (Exception exception)
            {
                Genel.Messagebox.ShowErrorMessage(exception.Message, Properties.Resources.label_Hata);
            }
        }

        private void mnuTerazidenAl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (grdCustomers.SelectedItems.Count == 0)
                {
                    return;
                }
                // A failure here is shown with the handler's name as the box caption, not the
                // localized error title.
                MustahsilOku((CustomerUIObject)grdCustomers.SelectedItems[0]);
            }
            catch (Exception exception)
            {
                Genel.Messagebox.ShowErrorMessage(exception.Message, "mnuTerazidenAl_Click");
            }
        }

        private void MustahsilYukle(CustomerUIObject ui)
        {
            // The number sent is one less than Numara, so customer number 5 goes out as 4.
            byte[] data = Protocol.GetCustomerUpdateData(ui.Numara - 1, ui.Isim);
            try
            {
                Program.SerialInterface.Open();
                // The expected reply here is OK\r\n, while the read queries wait only for \r\n.
                Program.SerialInterface.SendDataByRetry(data, 20, 20,"OK\r\n");
            }
            catch (Exception exception)
            {
                // Wraps the error with the same message so the click handler can show it; the
                // finally block still closes the port.
                throw new Exception(exception.Message, exception);
            }
            finally
            {
                Program.SerialInterface.Close();
            }
        }


        private void MustahsilOku(CustomerUIObject ui)
        {
            int tryCount=0;
            bool tryAgain = false;
            string buffer = "";
            try
            {
                Program.SerialInterface.Open();
                tryAgain = true;
                tryCount = 0;
                // At most two attempts; an attempt counts as done only when its reply parses.
                while (tryAgain && tryCount < 2)
                {
                    tryCount++;
                    byte[] data;
                    try
                    {

                        // A query for 0 goes out before the query for the customer on every
                        // attempt, and a failure here ends the whole read.
                        data = Protocol.GetCustomerBasicQueryData(0);
                        Program.SerialInterface.SendDataByRetry(data, 20, 20,"\r\n");
                    }
                    catch (Exception exception)
                    {
                        throw new Exception(exception.Message, exception);
                    }

                    data = Protocol.GetCustomerBasicQueryData(ui.Numara - 1);

                    // If this send fails, the same query is built and sent once more; a second
                    // failure ends the read.
                    try
                    {
                        Program.SerialInterface.SendDataByRetry(data, 20, 20,"\r\n");
                    }
                    catch
                    {
                        data = Protocol.GetCustomerBasicQueryData(ui.Numara - 1);

                        try
                        {
                            Program.SerialInterface.SendDataByRetry(data, 20, 20, "\r\n");
                        }
                        catch (Exception exception)
                        {
                            throw new Exception(exception.Message, exception);
                        }
                    }

                    // The buffer is read after both queries have been sent and is then cleared, so
                    // a new attempt does not parse the old reply again.
                    buffer = Program.SerialInterface.GetActualObjectBuffer();
                    Program.SerialInterface.ClearReceivedData();
                    int number;
                    string name;
                    if (Protocol.RipCustomerData(buffer, out number, out name))
                    {

                        // Ends the loop after this pass, so the fields are written back only once.
                        tryAgain = false;
                    }
                    else
                    {
                        // A reply that does not parse is asked for again.
                        continue;
                    }
                    // A parsed reply for a different number is an error and is not retried; the
                    // raw buffer goes into the message.
                    if (ui.Numara != number)
                    {

                        throw new Exception("Data:" + buffer + "\r\nMüstahsil verisi hatalı");
                    }
                    // The edit is wrapped in BeginEdit and EndEdit so that number and name change
                    // as one edit of the bound object.
                    ui.BeginEdit();
                    ui.Numara = number;
                    ui.Isim = name;
                    ui.EndEdit();
                }

                // Reached when neither reply parsed.
                if (tryAgain && tryCount == 2)
                {
                    throw new Exception("Ürün müstahsil almada hata");
                }
            }
            catch (Exception exception)
            {
                // Every failure, including the ones thrown above, is wrapped again with the last
                // buffer in front of it, so the message shows what the scale sent.
                throw new Exception(string.Format("Data:{0}\r\n{1}", buffer, exception.Message), exception);
            }
            finally
            {
                // Closes the port on success and on failure alike.
                Program.SerialInterface.Close();
            }
        }
    }
}
