/*
 * Returns the direct children of an XML node whose names match exactly. Deeper descendants are not
 * searched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SeldeRio.Data
{
    class XMLDataProviderHelper
    {
        internal static IEnumerable<XmlNode> GetChild(XmlNode parent, string ChildName)
        {
            // The query is lazy, so it reads ChildNodes only when the result is enumerated.
            return parent.ChildNodes.Cast<XmlNode>()
                         .Where(xn => xn.Name == ChildName);
        }
    }
}
