/*
 * Holds one effect for transfer as XML text plus thumbnail bytes. GetID parses the XML without an
 * external resolver and reads General/Name and General/Author. If either element is missing, it
 * throws NullReferenceException.
 */
using System;
using System.Xml;

namespace ZalraLixOnline.Transfer
{
    public class Effect
    {
        public Effect() { }

        public Effect(string xml, byte[] thumb)
        {
            this.XmlCode = xml;
            this.Thumbnail = thumb;
        }

        public String XmlCode { get; set; }

        public byte[] Thumbnail { get; set; }

        public void GetID(out String name, out String author)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.LoadXml(this.XmlCode);

            name = doc.DocumentElement["General"]["Name"].InnerText;
            author = doc.DocumentElement["General"]["Author"].InnerText;
        }
    }
}
