/*
 * Holds the ID, text and two flags of one SABITSATIRLAR row.
 */
namespace SeldeRio.Data
{
    public class ConsTextDataObject
    {
        public int Id { get; set; }
        public string Metin { get; set; }
        public bool Kullan { get; set; }
        public bool Kalin { get; set; }
    }
}
