using System.IO;
using SeldeRio.Classes;
using SeldeRio.Classes.UIObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeldeRio.Tests
{
    /// <summary>
    /// A new scale as wndNewScale makes one: the Terazi template written to a file, listed as the
    /// one active scale, then loaded the way the Main page does.
    /// </summary>
    static class Scale
    {
        internal static ScaleUIObject Start()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Genel.TellaRel.DosyaAl("Terazi"));
            ScaleUIObject scale = new ScaleUIObject { Id = 1, Use = true, DataFilePath = path };
            GlobalObjects.Scales = new ObservableCollectionEx<ScaleUIObject> { scale };
            Program.SetDefaults();
            Program.InitGlobals();
            return scale;
        }
    }
}
