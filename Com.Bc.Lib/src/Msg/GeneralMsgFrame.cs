/*
 * Defines a wire frame for an XML-serialized message: an 8-byte start mark, an 8-byte body-length
 * field, the UTF-8 XML body, and an 8-byte end mark. GetMsgByte serializes the instance with ToXml
 * and builds that frame. GetObject checks a complete frame's length field against its real size
 * and deserializes the body into the requested type. Both return null instead of throwing.
 * GeneralMsgFrameBuffer uses these same constants to find frames in a byte stream.
 */
using System;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;


using Com.Bc.Lib.Ing;
using Com.Bc.Lib.Xml;
using Com.Bc.Lib.ExtendedMethod;


namespace Com.Bc.Lib
{
    namespace Msg
    {
        public class GeneralMsgFrame : XmlSerialization
        {
            /// <summary>
            /// These arrays are built from const strings, which are compile-time values, so
            /// declaring the arrays before the constants is safe.
            /// </summary>
            public static byte[] StartMsgMark = Encoding.UTF8.GetBytes(StartMsgMarkString);
            public static byte[] EndMsgMark = Encoding.UTF8.GetBytes(EndMsgMarkString);


            public const string StartMsgMarkString = "FFFFFFFF";
            public const string EndMsgMarkString = "FEFEFEFE";

            public const int MsgSizeFieldLength = 8;

            /// <summary>
            /// The frame overhead: an 8-byte start mark, an 8-byte size field and an 8-byte end
            /// mark, giving 24.
            /// </summary>
            public const int MsgExtraSize = 24;

            /// <summary>
            /// Each value is a distinct bit and carries a short tag through EnumStringValue.
            /// </summary>
            public enum EnumGeneralMsgType: int
            {
                [EnumStringValue("REQ")]
                REQUEST = 0x0001,

                [EnumStringValue("RES")]
                RESPONSE = 0x0002,

                [EnumStringValue("EVT")]
                EVENT = 0x0004,

                [EnumStringValue("NTF")]
                NOTIFY = 0x0008,
            }

            public byte[] GetMsgByte()
            {
                try
                {
                    int ix = StartMsgMark.Length;
                    int ix2 = ix + MsgSizeFieldLength;
                    int ix3 = ix2;

                    byte[] msgBytes = this.ToXml(Encoding.UTF8);
                    // For a 100-byte body, the array is 124 bytes: the start mark at 0..7, the
                    // length at 8..15, the body at 16..115 and the end mark at 116..123.
                    byte[] rawBytes = new byte[msgBytes.Length + MsgExtraSize];

                    ix3 = ix2 + msgBytes.Length;

                    System.Buffer.BlockCopy(StartMsgMark, 0, rawBytes, 0, StartMsgMark.Length);
                    ByteBuffer.SetValueInt(ref rawBytes, ix, MsgSizeFieldLength, msgBytes.Length, true);
                    System.Buffer.BlockCopy(msgBytes, 0, rawBytes, ix2, msgBytes.Length);
                    System.Buffer.BlockCopy(EndMsgMark, 0, rawBytes, ix3, EndMsgMark.Length);

                    return rawBytes;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            public static object GetObject(byte[] msg, Type objectType)
            {
                try
                {
                    int minMsgLength = StartMsgMark.Length + EndMsgMark.Length + GeneralMsgFrame.MsgSizeFieldLength;
                    int ix = StartMsgMark.Length;
                    int ix1 = ix + GeneralMsgFrame.MsgSizeFieldLength;

                    // A frame of 24 bytes or fewer has no body and is rejected.
                    if (msg.Length <= minMsgLength) return null;

                    int bodyLen = ByteBuffer.GetValueInt(ref msg, ix, MsgSizeFieldLength);

                    // The length field must match exactly; extra or missing bytes give null.
                    if (bodyLen != msg.Length - minMsgLength)
                        return null;

                    return XmlSerialization.LoadXml(msg, ix1, msg.Length - minMsgLength, objectType);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
