/*
 * Requires one method, ChangeUIText, which refreshes an implementer's displayed text.
 */
using System.Windows;
using System.Windows.Forms;
using SeldeRio.Properties;

namespace SeldeRio.Interfaces
{
    interface IMultiLanguage
    {
        void ChangeUIText();
    }
}
