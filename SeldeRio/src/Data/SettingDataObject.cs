/*
 * Plain holder for one setting: its Id, its Menu code and its Deger value.
 */
namespace SeldeRio.Data
{
    public class SettingDataObject
    {
        public int Id { get; set; }
        public string Menu { get; set; }
        public string Deger { get; set; }
    }
}
