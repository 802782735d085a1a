/*
 * Reads and writes fixed-width fields at given offsets in a byte buffer and splits a buffer on a
 * one-byte separator. Text is converted as UTF-8, and numbers are stored as decimal text, so
 * GetValueInt reads back what SetValueInt writes. Writers change the caller's array in place.
 * Callers must keep offset plus fieldSize inside the array, or the underlying library call throws.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Com.Bc.Lib
{
    public class ByteBuffer
    {
        /// <summary>
        /// 文字コード
        /// </summary>
        public enum EnumEncodingKind
            { ASCII, BigEndianUnicode, Default, Unicode, UTF32, UTF7, UTF8 }

        /// <summary>
        /// バッファから、文字列を取得する。
        /// </summary>
        /// <param name="buffer">バッファの参照</param>
        /// <param name="offset">チェック始点</param>
        /// <param name="fieldSize">文字列部分の範囲</param>
        /// <param name="encodingKind">文字コード種別</param>
        /// <returns>バッファから抽出した文字列</returns>
        public static string GetValueString(ref byte[] buffer, int offset, int fieldSize, EnumEncodingKind encodingKind = EnumEncodingKind.UTF8)
        {
            string ss = null;

            switch (encodingKind)
            {
                case EnumEncodingKind.ASCII:
                    // Decodes exactly fieldSize bytes from offset and trims surrounding
                    // whitespace, so a space-padded field reads back without its padding.
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
                case EnumEncodingKind.BigEndianUnicode:
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
                case EnumEncodingKind.Unicode:
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
                case EnumEncodingKind.UTF32:
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
                case EnumEncodingKind.UTF7:
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
                case EnumEncodingKind.UTF8:
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
                default:
                    ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
                    break;
            }

            return ss;
        }

        public static int GetValueInt(ref byte[] buffer, int offset, int fieldSize)
        {
            string ss = Encoding.UTF8.GetString(buffer, offset, fieldSize).Trim();
            // A blank field reads as 0, so five spaces give 0 rather than an error, while " 42 "
            // gives 42.
            if (ss.Length > 0)
            {
                // Non-numeric text throws FormatException; values outside the int range throw
                // OverflowException.
                return Convert.ToInt32(ss, 10);
            }
            else
            {
                return 0;
            }
        }

        public static void SetValueString(ref byte[] buffer, int offset, int fieldSize, string value, EnumEncodingKind encodingKind = EnumEncodingKind.UTF8)
        {
            // A null value leaves the buffer untouched.
            if (value != null)
            {
                byte[] tmpBuf;
                switch (encodingKind)
                {
                    case EnumEncodingKind.ASCII:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                    case EnumEncodingKind.BigEndianUnicode:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                    case EnumEncodingKind.Unicode:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                    case EnumEncodingKind.UTF32:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                    case EnumEncodingKind.UTF7:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                    case EnumEncodingKind.UTF8:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                    default:
                        tmpBuf = Encoding.UTF8.GetBytes(value);
                        break;
                }
                tmpBuf = Encoding.UTF8.GetBytes(value);
                // At most fieldSize bytes are written. A shorter value overwrites only its own
                // bytes, so "ab" written into a 5-byte field holding "hello" leaves "abllo".
                // Truncation counts bytes, so it can split a multi-byte UTF-8 character.
                int l = ((tmpBuf.Length > fieldSize) ? fieldSize : tmpBuf.Length);
                System.Buffer.BlockCopy(tmpBuf, 0, buffer, offset, l);
            }
        }

        public static void SetValueInt(ref byte[] buffer, int offset, int fieldSize, int value, bool preZero)
        {
            string ss;
            string fs;

            if (preZero)
            {
                // D pads only the digits, and the minus sign takes one character, so negatives get
                // one digit less: -42 in 5 bytes becomes -0042, while 42 becomes 00042.
                if (value < 0)
                {
                    fs = string.Format("D{0}", fieldSize - 1);
                }
                else
                {
                    fs = string.Format("D{0}", fieldSize);
                }
                ss = value.ToString(fs);
            }
            else
            {
                // Builds the composite format {0,n:D}, which right-aligns with spaces: 42 with
                // fieldSize 5 gives three spaces followed by 42.
                fs = string.Format("{{{0}}}", string.Format("0,{0}:D", fieldSize));
                ss = string.Format(fs, value);
            }
            // Both branches yield at least fieldSize characters, so copying exactly fieldSize
            // bytes never reads past the encoded text. Longer text keeps only its leading bytes,
            // so 123456 in 5 bytes is written as 12345.
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(ss), 0, buffer, offset, fieldSize);
        }

        /// <summary>
        /// バッファを分割(分割処理では分割文字を返り値には含めません。)
        /// 例えばsource = {0x61, 0x00, 0x62, 0x00}、splitChar = 0x00 の場合
        /// returnの値は{0x61},{0x62}となります。尚分割できるのは1バイトサイズのみです。
        /// </summary>
        /// <param name="source">元になるバイナリ</param>
        /// <param name="offset">元になるバイナリの分割開始点</param>
        /// <param name="count">元になるバイナリから参照する文字数</param>
        /// <param name="splitChar">分割ポイントの基準文字</param>
        /// <returns>分割して要素毎にリストにしたタイプ</returns>
        public static List<byte[]> ByteSplit(byte[] source, uint offset, uint count, byte splitChar)
        {
            List<byte[]> ret = new List<byte[]>();
            // A null source gives an empty list rather than an exception.
            if (source == null)
            {
                return ret;
            }
            // Clamps the range to the array end: with length 10, offset 8 and count 5, only 2
            // bytes are read.
            if (source.Length < (offset + count))
            {
                count = (uint)source.Length - offset;
            }
            uint readSt = offset;
            uint ofs = offset;
            for (; ofs < (offset + count); ofs++)
            {
                if (source[ofs] == splitChar)
                {
                    byte[] newByte;
                    // A separator at the start, or one right after another, adds a null entry
                    // rather than an empty array, so callers must check entries for null.
                    if (readSt == ofs)
                    {
                        newByte = null;
                    }
                    else
                    {
                        newByte = new byte[ofs - readSt];
                        System.Buffer.BlockCopy(source, (int)readSt, newByte, 0, (int)(ofs - readSt));
                    }
                    ret.Add(newByte);
                    readSt = ofs + 1;
                }
            }
            // After the loop, ofs equals offset plus count, and the bytes after the last separator
            // are added only when there are some. {0x00,0x61,0x00,0x00,0x62} split on 0x00 gives
            // null, {0x61}, null, {0x62}. A trailing separator adds nothing, so {0x61,0x00} gives
            // just {0x61}.
            if (ofs > readSt)
            {
                byte[] newByte = new byte[ofs - readSt];
                System.Buffer.BlockCopy(source, (int)readSt, newByte, 0, (int)(ofs - readSt));
                ret.Add(newByte);
            }

            return ret;
        }
    }
}
