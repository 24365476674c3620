/*
 * Tests that the program's data layer reads and writes the scale's database file. Each test calls
 * Scale.Start, which writes the Terazi template to a new temporary file, lists it as the one
 * active scale and runs Program.SetDefaults and then Program.InitGlobals, so every test begins on
 * a fresh copy. The tests change data through the GlobalObjects collections, the UI objects or a
 * data access layer. They then read it back through a new provider or layer, so what they check is
 * what reached the file, not only what is held in memory. Program and GlobalObjects are shared
 * statics, which is why Scale.cs turns off parallel test runs.
 */
using System;
using System.Linq;
using SeldeRio.Classes;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Data;
using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Data.DataProvider;
using Xunit;

namespace SeldeRio.Tests
{
    public class DataTests
    {
        [Fact]
        public void StartLoadsTheActiveScalesDatabase()
        {
            ScaleUIObject scale = Scale.Start();

            Assert.Same(scale, Program.ActiveScale);
            // The connection string must name the temporary file followed by the ';' separator, so
            // a longer path that only starts with the same text would not match.
            Assert.Contains("Data Source=" + scale.DataFilePath + ";", Program.MySettings.TeraziConnectionString);
            // A fresh template holds products numbered 1 to 250 in order, fixed lines with Id 1 to
            // 10, and no producers or settings; later tests index into these lists by position.
            Assert.Equal(Enumerable.Range(1, 250), GlobalObjects.Products.Select(p => p.Numara));
            Assert.Equal(Enumerable.Range(1, 10), GlobalObjects.ConstTexts.Select(c => c.Id));
            Assert.Empty(GlobalObjects.Customers);
            Assert.Empty(GlobalObjects.Settings);
        }

        [Fact]
        public void StartWithoutAUsableScale()
        {
            // A scale in use with an empty file path gives an empty connection string rather than
            // an error.
            GlobalObjects.Scales = new ObservableCollectionEx<ScaleUIObject> { new ScaleUIObject { Use = true, DataFilePath = "" } };
            Program.SetDefaults();
            Assert.Equal("", Program.MySettings.TeraziConnectionString);

            // With no scale in use, SetDefaults throws a plain Exception whose message is the
            // Hata_VarsayilanTeraziYok resource text.
            GlobalObjects.Scales = new ObservableCollectionEx<ScaleUIObject> { new ScaleUIObject { Use = false, DataFilePath = "x.mdb" } };
            Exception e = Assert.Throws<Exception>(() => Program.SetDefaults());
            Assert.Equal(Properties.Resources.Hata_VarsayilanTeraziYok, e.Message);
        }

        [Fact]
        public void ProductEditIsStored()
        {
            Scale.Start();
            // Given the 1-to-250 order checked above, index 6 is the product numbered 7, which the
            // read-back below finds by Numara.
            ProductUIObject product = GlobalObjects.Products[6];
            // The selector starts with IsEdited false and reports true once the wrapped product's
            // properties have changed.
            ListviewDataTemplateSelector row = new ListviewDataTemplateSelector(product);
            Assert.False(row.IsEdited);

            product.Isim = "Elma";
            product.Fiyat = 12.5;
            product.Dara = 0.25;
            product.Yukle = true;
            Assert.True(row.IsEdited);
            ((ProductUIObject)row.ActualObject).EndEdit();

            // A new provider reads from the file, so this row shows only what EndEdit stored.
            ProductUIObject stored = new ProductDataProvider().GetData().Single(p => p.Numara == 7);
            Assert.Equal(new object[] { "Elma", 12.5, 0.25, true }, new object[] { stored.Isim, stored.Fiyat, stored.Dara, stored.Yukle });
        }

        [Fact]
        public void ProducerAddEditRemoveAreStored()
        {
            Scale.Start();
            CustomerUIObject ali = new CustomerUIObject { Numara = 3, Isim = "Ali" };
            CustomerUIObject can = new CustomerUIObject { Numara = 4, Isim = "Can" };
            // Adding to GlobalObjects.Customers is what inserts each row; each added object comes
            // back with a positive Id, distinct from the other's.
            GlobalObjects.Customers.Add(ali);
            GlobalObjects.Customers.Add(can);
            Assert.True(ali.Id > 0 && can.Id > 0 && ali.Id != can.Id);

            // Removing from the collection deletes the row, so after this and the edit the file
            // holds only ali, under the new name.
            GlobalObjects.Customers.Remove(can);
            ali.Isim = "Veli";
            ali.EndEdit();

            CustomerUIObject stored = new CustomerDataProvider().GetData().Single();
            Assert.Equal(new object[] { ali.Id, 3, "Veli" }, new object[] { stored.Id, stored.Numara, stored.Isim });

            GlobalObjects.Customers.Remove(ali);
            Assert.Empty(new CustomerDataProvider().GetData());
        }

        [Fact]
        public void FixedLineEditIsStored()
        {
            Scale.Start();
            // Index 2 is the fixed line with Id 3; the list read back below is indexed the same
            // way.
            ConstTextUIObject line = GlobalObjects.ConstTexts[2];
            line.BeginEdit();
            line.Metin = "HOŞ GELDİNİZ";
            line.Kullan = true;
            line.Kalin = true;
            line.EndEdit();

            ConstTextUIObject stored = new ConstTextDataProvider().GetData()[2];
            Assert.Equal(new object[] { 3, "HOŞ GELDİNİZ", true, true }, new object[] { stored.Id, stored.Metin, stored.Kullan, stored.Kalin });
        }

        [Fact]
        public void SettingsDownloadLeavesOnlyTheNewRows()
        {
            Scale.Start();
            // This row is saved by another layer instance before dal is made, so dal's GetData
            // returns just that one row.
            SettingDataAccessLayer earlier = new SettingDataAccessLayer();
            earlier.UpdateData(new SettingUIObject(new SettingDataObject { Menu = "1.1", Deger = "111111" }));

            SettingDataAccessLayer dal = new SettingDataAccessLayer();
            SettingUIObject stored = dal.GetData().Single();
            // DeleteTable empties the table; the two rows saved after it get distinct Ids and are
            // all that a fresh layer finds, in the order saved.
            dal.DeleteTable();
            SettingUIObject first = new SettingUIObject(new SettingDataObject { Menu = "1.1", Deger = "000001" });
            SettingUIObject second = new SettingUIObject(new SettingDataObject { Menu = "12.8", Deger = "000002" });
            dal.UpdateData(first);
            dal.UpdateData(second);
            Assert.NotEqual(first.Id, second.Id);

            Assert.Equal(new[] { "1.1=000001", "12.8=000002" }, new SettingDataAccessLayer().GetData().Select(s => s.Menu + "=" + s.Deger));

            // The deleted row is gone from the layer's own table too, so saving it again stores it anew.
            dal.UpdateData(stored);
            Assert.Contains("1.1=111111", new SettingDataAccessLayer().GetData().Select(s => s.Menu + "=" + s.Deger));
        }

        [Fact]
        public void AlibiRecordsComeBackOnTheAlibiScreen()
        {
            Scale.Start();
            AlibiDataAccessLayer dal = new AlibiDataAccessLayer();
            // This first record is wiped by DeleteTable, so only the two records added after it
            // should come back.
            dal.AddDataDirectly(new AlibiDataObject { PluNo = 9, FisNo = 1 });
            dal.DeleteTable();
            dal.AddDataDirectly(new AlibiDataObject { PluNo = 17, FisNo = 1201, Zaman = new DateTime(2023, 6, 15, 9, 30, 0), Tutar = 1250, Agirlik = 1500 });
            dal.AddDataDirectly(new AlibiDataObject { PluNo = 250, FisNo = 1202, Zaman = new DateTime(2023, 6, 15, 9, 31, 0), Tutar = 99, Agirlik = 5, Hatali = true });

            // The provider's rows are DataRowView objects; the PLU, FISNO, ZAMAN, TUTAR and
            // AGIRLIK columns of each are joined with '|' and compared in order.
            var rows = new AlibiDataProvider().GetData().Cast<System.Data.DataRowView>()
                .Select(r => string.Join("|", r["PLU"], r["FISNO"], ((DateTime)r["ZAMAN"]).ToString("yyyy-MM-dd HH:mm"), r["TUTAR"], r["AGIRLIK"]));
            Assert.Equal(new[] { "17|1201|2023-06-15 09:30|1250|1500", "250|1202|2023-06-15 09:31|99|5" }, rows);
        }
    }
}
