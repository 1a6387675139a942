/*
 * XmlSerializer calls WriteXml and ReadXml in place of its own handling of this class. WriteXml
 * writes only the item elements inside the element the caller has already opened. ReadXml reads
 * that whole element, end tag included, and adds each item to the dictionary without clearing it
 * first.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// A Dictionary that the XmlSerializer can write and read. Each pair is written as
/// item/key/value elements, key and value with the XmlSerializer of their declared types.
/// </summary>
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        var keySerializer = new XmlSerializer(typeof(TKey));
        var valueSerializer = new XmlSerializer(typeof(TValue));

        // Checked before Read, because once the start tag is consumed the reader no longer tells
        // whether the element was empty.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();
        if (wasEmpty)
        {
            return;
        }

        reader.MoveToContent();
        // Loops until the dictionary's own end tag; MoveToContent skips whitespace so the check
        // sees elements.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            // The key serializer reads the key's own root element nested inside key.
            var key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            var value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // A key that appears twice keeps the later value.
            this[key] = value;

            reader.ReadEndElement();
            reader.MoveToContent();
        }
        // Consumes the dictionary's end tag so the caller continues after it.
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        var keySerializer = new XmlSerializer(typeof(TKey));
        var valueSerializer = new XmlSerializer(typeof(TValue));

        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, pair.Key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            valueSerializer.Serialize(writer, pair.Value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
