/*
 * Turns a payload from the remote data service back into a DataSet. Process picks the decode steps
 * from two "Y" flags: Base64 text decoding first, then Deflate inflation, then binary
 * deserialization. Deserialization goes through DataSetBinder, which admits only the types listed
 * in its allow list. The binder swaps DataSet for CheckedDataSet, which runs each serialized
 * table's bytes through the same binder before the DataSet is built.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;

using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
namespace DataService.MsSqlDbServiceInterface
{
    public class DBDataPaser
    {

        public DBDataPaser() { }
         


        #region Data Convert Section
        /// <summary>
        /// Both flags must be non-null, because Equals is called on them, and the match is
        /// case-sensitive, so "y" counts as off. With both flags off, data must already be a
        /// byte[].
        /// </summary>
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
                    // After this step data holds a byte[]. If only compress is "Y", the caller
                    // must pass a byte[], or the cast below throws InvalidCastException.
                    if (encryption.Equals("Y"))
                        data = dataDB.DeEncryption((string)data);

                    if (compress.Equals("Y"))
                    {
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
        /// <summary>
        /// Despite its name, this only decodes Base64. Bad input throws FormatException.
        /// </summary>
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
                // The third argument, true, leaves ms open after decompressZip is closed.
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
                deBinary.Binder = new DataSetBinder();
                retDs = (DataSet)deBinary.Deserialize(ms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retDs;
        }

        /// <summary>
        /// Copies the stream in 32768-byte chunks until Read returns 0. For example, 70000 bytes
        /// arrive as reads of 32768, 32768 and 4464, and the next read returns 0.
        /// </summary>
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

        // The payload comes from the remote data service: only the types that make up a DataSet are read.
        private class DataSetBinder : SerializationBinder
        {
            /// <summary>
            /// UnitySerializationHolder is not public, so it is looked up by name in the assembly
            /// that defines object.
            /// </summary>
            private static readonly Type[] m_AllowTypes = { typeof(DataSet), typeof(DataTable), typeof(SerializationFormat), typeof(MappingType),
                typeof(DataSetDateTime), typeof(PropertyCollection), typeof(Version), typeof(ArrayList), typeof(BitArray), typeof(Hashtable),
                typeof(Guid), typeof(DateTimeOffset), typeof(object).Assembly.GetType("System.UnitySerializationHolder") };

            /// <summary>
            /// A type is accepted only when its full name matches and the simple assembly name
            /// matches. Version, culture and public key in assemblyName are ignored. A plain
            /// DataSet is redirected to CheckedDataSet so that its table data is checked too. Any
            /// other type throws SerializationException, which ends the whole deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in m_AllowTypes)
                {
                    if (type.FullName == typeName && type.Assembly.GetName().Name == new AssemblyName(assemblyName).Name)
                        return (type == typeof(DataSet)) ? typeof(CheckedDataSet) : type;
                }
                throw new SerializationException(string.Format("Type not allowed in a DataSet payload : {0}, {1}", typeName, assemblyName));
            }
        }

        // DataSet reads each of its tables with a BinaryFormatter of its own; those bytes pass the same binder first.
        [Serializable]
        private class CheckedDataSet : DataSet
        {
            private CheckedDataSet() { }

            /// <summary>
            /// CheckTables runs inside the base-constructor argument, so every table is checked
            /// before DataSet's own constructor reads the tables.
            /// </summary>
            protected CheckedDataSet(SerializationInfo info, StreamingContext context) : base(CheckTables(info, context), context) { }

            /// <summary>
            /// Each "DataSet.Tables_" entry holding a byte[] is deserialized once with a fresh
            /// DataSetBinder, and the result is thrown away. A type not on the allow list throws
            /// here. The info object is returned unchanged for the base constructor.
            /// </summary>
            private static SerializationInfo CheckTables(SerializationInfo info, StreamingContext context)
            {
                foreach (SerializationEntry entry in info)
                {
                    if (entry.Name.StartsWith("DataSet.Tables_") && entry.Value is byte[])
                    {
                        BinaryFormatter deBinary = new BinaryFormatter(null, new StreamingContext(context.State, false));
                        deBinary.Binder = new DataSetBinder();
                        deBinary.Deserialize(new MemoryStream((byte[])entry.Value));
                    }
                }
                return info;
            }
        }

    }
}
