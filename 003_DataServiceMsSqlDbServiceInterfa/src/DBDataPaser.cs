using System;
using System.Linq;
using System.Data;
using System.IO;
using System.IO.Compression;

using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
namespace DataService.MsSqlDbServiceInterface
{
    public class DBDataPaser
    {

        public DBDataPaser() { }
         


        #region Data Convert Section
        public static System.Data.DataSet Process(string encryption, string compress, object data = null)
        {
            DataSet ds = null;
            try
            {
                DBDataPaser dataDB = new DBDataPaser();
                if (!encryption.Equals("Y") && !compress.Equals("Y"))
                {
                    ds = dataDB.DataSetDeSerialize((byte[])data);
                }
                else
                {
                    if (encryption.Equals("Y"))
                        data = dataDB.DeEncryption((string)data);

                    if (compress.Equals("Y"))
                    {
                        if (!encryption.Equals("Y"))
                            data = (byte[])data;

                        data = dataDB.DeCompressDataSet((byte[])data);

                    }
                    ds = dataDB.DataSetDeSerialize((byte[])data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        private byte[] DeEncryption(string data)
        {
            byte[] bt = null;
            try
            {
                bt = Convert.FromBase64String(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bt;
        }
        private byte[] DeCompressDataSet(byte[] bt)
        {
            byte[] retBt = null;
            try
            {
                MemoryStream ms = new MemoryStream(bt);
                ms.Seek(0, SeekOrigin.Begin);
                DeflateStream decompressZip = new DeflateStream(ms, CompressionMode.Decompress, true);
                retBt = ReadFullStream(decompressZip);
                decompressZip.Flush();
                decompressZip.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retBt;
        }
        private DataSet DataSetDeSerialize(byte[] bt)
        {
            DataSet retDs = new DataSet();
            try
            {
                MemoryStream ms = new MemoryStream(bt);
                ms.Seek(0, SeekOrigin.Begin);
                retDs.RemotingFormat = SerializationFormat.Binary;
                BinaryFormatter deBinary = new BinaryFormatter();
                retDs = (DataSet)deBinary.Deserialize(ms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retDs;
        }

        public byte[] ReadFullStream(Stream stream)
        {
            byte[] buff = new byte[32768];
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    while (true)
                    {
                        int read = stream.Read(buff, 0, buff.Length);
                        if (read <= 0)
                            return ms.ToArray();
                        ms.Write(buff, 0, read);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Data Convert Section

    }
}
