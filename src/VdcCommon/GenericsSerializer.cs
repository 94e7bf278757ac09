/*
 * Moves objects to and from XML with XmlSerializer. SaveXml serializes by the object's runtime
 * type into an in-memory document and saves it to disk only when a file name is given.
 * LoadXmlFromXml reads a document back as the given type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace VdcCommon
{
    public static class GenericsSerializer
    {
        /// <summary>
        /// Serializes the object into an XML document, also written to fileName when one is given.
        /// </summary>
        public static XmlDocument SaveXml(string fileName, object o)
        {
            XmlDocument doc = new XmlDocument();
            using (XmlWriter writer = doc.CreateNavigator().AppendChild())
            {
                new XmlSerializer(o.GetType()).Serialize(writer, o);
            }
            if (fileName != null)
                doc.Save(fileName);
            return doc;
        }

        public static object LoadXmlFromXml(XmlDocument doc, Type type, Type[] extraTypes)
        {
            // A null extraTypes counts as no extra types.
            XmlSerializer serializer = new XmlSerializer(type, extraTypes ?? new Type[0]);
            using (XmlNodeReader reader = new XmlNodeReader(doc))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
