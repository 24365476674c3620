/*
 * Loads, edits and deletes scale settings through a WPF XmlDataProvider, where each scale is a
 * child element of the root of Data\Scales.xml in the executing assembly's folder. The constructor
 * points the provider at that file and loads it synchronously. GetData turns each element into a
 * ScaleUIObject, and UpdateData either rewrites the element whose Id matches or appends a new one
 * with a fresh Id. DeleteData removes a matching element. Each change that UpdateData or
 * DeleteData makes is saved by writing the whole document back to the same file, and elements are
 * matched by their Id child through FindNodeById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Classes;
using System.Windows.Data;
using System.IO;
using System.Reflection;
using Genel;
using SeldeRio.Properties;

namespace SeldeRio.Data.DataAccessLayer
{
    public class ScalesDataAccessLayer
    {
        /// <summary>
        /// Static, so every instance shares it.
        /// </summary>
        private static  List<ScaleUIObject> scalesList = new List<ScaleUIObject>();
        XmlDataProvider Xdata = null;
        public ScalesDataAccessLayer(XmlDataProvider xdata)
        {
            Xdata = xdata;

            // Load parameter values from file.
            string execfiledir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
            // Every later save writes to this URI's LocalPath, so reads and writes use the same
            // file.
            Xdata.Source = new Uri(execfiledir + "\\Data\\Scales.xml");

            Xdata.IsInitialLoadEnabled = true;
            // With synchronous loading, Xdata.Document is already filled when Refresh returns, and
            // the other methods read it straight after construction.
            Xdata.IsAsynchronous = false;
            Xdata.Refresh();
        }

        public ObservableCollectionEx<ScaleUIObject> GetData()
        {
            // Replaces the cached list. If loading fails, GetAllScales returns null after showing
            // the error, and the list stays empty.
            scalesList = new List<ScaleUIObject>(GetAllScales() ?? new List<ScaleUIObject>());
            return new ObservableCollectionEx<ScaleUIObject>(scalesList);
        }

        /// <summary>
        /// Every child of the root must carry Use, Model, Printer, DataFilePath and Id children.
        /// Use goes through Boolean.Parse (True or False, in any case), Model and Printer go
        /// through Enum.Parse, and Id must be an integer. Any missing or unparsable value throws
        /// into the catch, so one bad element drops the whole list, not just that scale.
        /// </summary>
        private List<ScaleUIObject> GetAllScales()
        {
            XmlNode tp = Xdata.Document.DocumentElement;
            List<ScaleUIObject> scaleList = new List<ScaleUIObject>();
            try
            {
                foreach (XmlNode item in tp.ChildNodes)
                {
                    ScaleUIObject s = new ScaleUIObject();

                    var kodnode = XMLDataProviderHelper.GetChild(item, "Use");
                    s.Use = Boolean.Parse(kodnode.First().InnerText);

                    kodnode = XMLDataProviderHelper.GetChild(item, "Model");
                    s.Model = (TeraziTipleri)Enum.Parse(typeof(TeraziTipleri), kodnode.First().InnerText);

                    kodnode = XMLDataProviderHelper.GetChild(item, "Printer");
                    s.Yazici = (YaziciTipleri)Enum.Parse(typeof(YaziciTipleri), kodnode.First().InnerText);

                    kodnode = XMLDataProviderHelper.GetChild(item, "DataFilePath");
                    s.DataFilePath = kodnode.First().InnerText;

                    kodnode = XMLDataProviderHelper.GetChild(item, "Id");
                    s.Id = int.Parse(kodnode.First().InnerText);

                    scaleList.Add(s);
                }
                return scaleList;
            }
            catch (Exception ex)
            {
                Messagebox.ShowErrorMessage("Kaynaktan yüklerken hata oluştu.\r\n" + ex.Message, Resources.label_Hata);
                return null;
            }



        }

        /// <summary>
        /// Rewrites the element with p.Id in place, keeping its Id, or appends a new element if
        /// none matches. It returns false after showing the error if any step throws, for example
        /// when p.DataFilePath is null on the rewrite path.
        /// </summary>
        public bool UpdateData(ScaleUIObject p)
        {
            XmlNode Root = Xdata.Document.DocumentElement;
            try
            {
                XmlNode item = FindNodeById(Root, p.Id);

                if (item != null)
                {
                    var kodnode = XMLDataProviderHelper.GetChild(item, "Model");
                    // Enums are stored by name so that GetAllScales can read them back with
                    // Enum.Parse.
                    kodnode.First().InnerText = p.Model.ToString();

                    kodnode = XMLDataProviderHelper.GetChild(item, "DataFilePath");
                    kodnode.First().InnerText = p.DataFilePath.ToString();

                    kodnode = XMLDataProviderHelper.GetChild(item, "Use");
                    kodnode.First().InnerText = p.Use.ToString();

                    kodnode = XMLDataProviderHelper.GetChild(item, "Printer");
                    kodnode.First().InnerText = p.Yazici.ToString();
                    Xdata.Document.Save(Xdata.Source.LocalPath);
                }
                else
                {
                    // With no scale elements, nu stays 0 and the first Id is 1.
                    int nu = 0;
                    // The next Id is the highest Id in the document plus one, so Ids 1, 2 and 5
                    // give 6.
                    foreach (XmlNode scale in Root.ChildNodes)
                        nu = Math.Max(nu, int.Parse(XMLDataProviderHelper.GetChild(scale, "Id").First().InnerText));
                    XmlNode newScale = Xdata.Document.CreateNode(XmlNodeType.Element, "Scale", "");
                    XmlNode id = Xdata.Document.CreateNode(XmlNodeType.Element, "Id", "");
                    XmlNode use = Xdata.Document.CreateNode(XmlNodeType.Element, "Use", "");
                    XmlNode model = Xdata.Document.CreateNode(XmlNodeType.Element, "Model", "");
                    XmlNode printer = Xdata.Document.CreateNode(XmlNodeType.Element, "Printer", "");
                    XmlNode filepath = Xdata.Document.CreateNode(XmlNodeType.Element, "DataFilePath", "");
                    use.InnerText = p.Use.ToString();
                    model.InnerText = p.Model.ToString();
                    filepath.InnerText = p.DataFilePath;
                    id.InnerText = (nu + 1).ToString();
                    printer.InnerText = p.Yazici.ToString();
                    newScale.AppendChild(use);
                    newScale.AppendChild(model);
                    newScale.AppendChild(filepath);
                    newScale.AppendChild(id);
                    newScale.AppendChild(printer);

                    Xdata.Document.DocumentElement.AppendChild(newScale);
                    Xdata.Document.Save(Xdata.Source.LocalPath);

                    // Writing the assigned Id back to p lets a later UpdateData or DeleteData with
                    // the same object find this element instead of appending another.
                    p.Id = int.Parse(id.InnerText);
                }

                return true;
            }
            catch (Exception ex)
            {
                Messagebox.ShowErrorMessage("Güncelleme sırasında hata oluştu.\r\n" + ex.Message,
                    Resources.label_Hata);
                return false;
            }

        }

        /// <summary>
        /// Returns the first child whose Id text equals id.ToString() exactly, or null. Because the
        /// comparison is on text, a stored "07" does not match 7. A child without an Id element
        /// makes this throw.
        /// </summary>
        private XmlNode FindNodeById(XmlNode scales, int id)
        {
            foreach (XmlNode item in scales.ChildNodes)
            {
                var kodnode = XMLDataProviderHelper.GetChild(item, "Id");
                if (kodnode.First().InnerText == id.ToString())
                    return item;
            }
            return null;
        }

        /// <summary>
        /// With no try/catch here, errors from FindNodeById or Save reach the caller. If nothing
        /// matches, it returns false and does not save.
        /// </summary>
        public bool DeleteData(ScaleUIObject p)
        {
            XmlNode Root = Xdata.Document.DocumentElement;
            XmlNode item = FindNodeById(Root, p.Id);

            if (item != null)
            {
                Root.RemoveChild(item);
                Xdata.Document.Save(Xdata.Source.LocalPath);
                return true;
            }
            return false;
        }
    }

}
