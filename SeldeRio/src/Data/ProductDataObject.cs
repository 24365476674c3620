/*
 * Carries one product's ID, number, name, price, tare and load flag between URUNLER rows and
 * ProductUIObject.
 */
namespace SeldeRio.Data
{
    public class ProductDataObject
    {
        public int ID { get; set; }

        public int Numara { get; set; }

        public string Isim { get; set; }

        public double Fiyat { get; set; }

        public double Dara { get; set; }

        public bool Yukle { get; set; }
    }
}
