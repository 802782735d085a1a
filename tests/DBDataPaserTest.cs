using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DataService.MsSqlDbServiceInterface;
using Xunit;

namespace ScreenRecord.Tests
{
    [Serializable]
    public class NotADataSet : ISerializable
    {
        public static bool g_Created;

        public NotADataSet() { }

        protected NotADataSet(SerializationInfo info, StreamingContext context) { g_Created = true; }

        public void GetObjectData(SerializationInfo info, StreamingContext context) { }
    }

    public class DBDataPaserTest
    {
        [Theory]
        [InlineData("N", "N")]
        [InlineData("N", "Y")]
        [InlineData("Y", "N")]
        [InlineData("Y", "Y")]
        public void ProcessReturnsTheDataSet(string encryption, string compress)
        {
            DataSet ds = new DataSet("RESULT");
            DataTable table = ds.Tables.Add("AGENT");
            table.Columns.Add("AGENTID", typeof(string));
            table.Columns.Add("CNT", typeof(int));
            table.Rows.Add("a001", 3);
            ds.RemotingFormat = SerializationFormat.Binary;

            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, ds);
            byte[] payload = ms.ToArray();
            if (compress == "Y")
            {
                MemoryStream zipped = new MemoryStream();
                using (DeflateStream zip = new DeflateStream(zipped, CompressionMode.Compress))
                {
                    zip.Write(payload, 0, payload.Length);
                }
                payload = zipped.ToArray();
            }
            object data = payload;
            if (encryption == "Y")
            {
                data = Convert.ToBase64String(payload);
            }

            DataSet back = DBDataPaser.Process(encryption, compress, data);
            Assert.Equal("a001", back.Tables["AGENT"].Rows[0]["AGENTID"]);
            Assert.Equal(3, back.Tables["AGENT"].Rows[0]["CNT"]);
        }

        [Fact]
        public void ProcessThrowsOnABadPayload()
        {
            Assert.Throws<FormatException>(() => DBDataPaser.Process("Y", "N", "not base64!"));

            // a payload of another type is refused before any object of it is made
            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, new NotADataSet());
            Assert.Throws<SerializationException>(() => DBDataPaser.Process("N", "N", ms.ToArray()));
            Assert.False(NotADataSet.g_Created);
        }
    }
}
