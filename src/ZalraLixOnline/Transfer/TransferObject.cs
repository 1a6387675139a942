/*
 * Base for transfer types that converts an object to XML text and back with XmlSerializer. Because
 * the type parameter is the subclass itself, FromCode returns the concrete type.
 */
using System.IO;
using System.Xml.Serialization;

namespace ZalraLixOnline.Transfer
{
    public class TransferObject<T> where T : TransferObject<T>
    {
        public string ToCode()
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            using (StringWriter w = new StringWriter())
            {
                s.Serialize(w, this);
                return w.ToString();
            }
        }

        public static T FromCode(string code)
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            using (StringReader w = new StringReader(code))
            {
                // XmlSerializer throws InvalidOperationException when the text does not match T's
                // XML form.
                return (T)s.Deserialize(w);
            }
        }
    }
}
