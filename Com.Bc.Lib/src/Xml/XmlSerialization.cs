using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Com.Bc.Lib.Xml
{
    /// <summary>
    /// XmlSerializer 로 자신(실행 시의 형)을 XML 바이트로 만들고, 바이트에서 다시 읽어 온다.
    /// </summary>
    public class XmlSerialization
    {
        public byte[] ToXml(Encoding encoding)
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    serializer.Serialize(writer, this);
                }
                return ms.ToArray();
            }
        }

        public static object LoadXml(byte[] buffer, int offset, int count, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);

            using (MemoryStream ms = new MemoryStream(buffer, offset, count))
            {
                return serializer.Deserialize(ms);
            }
        }
    }
}
