/*
 * Holds one customer's ID, number, name and load flag; a new instance starts with ID and number at
 * -1, an empty name and the flag true.
 */
namespace SeldeRio.Data
{
    public class CustomerDataObject
    {
        public CustomerDataObject()
        {
            Id = -1;
            Numara = -1;
            Isim = "";
            Yukle = true;
        }

        internal int Id { get; set; }

        internal int Numara { get; set; }

        internal string Isim { get; set; }

        internal bool Yukle { get; set; }
    }
}
