using System.Collections.Generic;
using System.Data.OleDb;

namespace SeldeRio.Interfaces
{
    /// <summary>
    /// Contract for loading, saving and deleting records. UpdateData writes the current state of an
    /// item, inserting or updating as needed.
    /// </summary>
    interface DataAccessLayer<TData, TUIData>
    {
        //Tüm veriyi getir
        List<TUIData> GetData();

        //Şu anki durumu db ye yaz
        bool UpdateData(TUIData p);

        //Kayıt sil
        bool DeleteData(TUIData p);
    }
}
