/*
 * Holds one record as settable properties: two long identifiers, an int number, a time, two
 * doubles, a text and a flag.
 */
using System;

namespace SeldeRio.Data
{
    public class AlibiDataObject
    {
        public long Id { get; set; }
        public long PluNo { get; set; }
        public int FisNo { get; set; }
        public DateTime Zaman { get; set; }
        public double Tutar { get; set; }
        public double Agirlik { get; set; }
        public string Metadata { get; set; }
        public bool Hatali { get; set; }
    }
}
