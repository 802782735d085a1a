/*
 * Hashes a string with MD5 into 32 lowercase hex characters, two per digest byte. It checks a
 * string against such a digest by recomputing it through GetMd5Hash.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Com.Bc.Lib.Io.Security 
{
    public class SecurityMd5
    {
        public static string GetMd5Hash(string input)
        {
            // Input is encoded with Encoding.Default, the system ANSI code page on .NET Framework,
            // so non-ASCII text can hash differently under another code page.
            MD5 md5Hash = MD5.Create();
            // バイト型配列に変換します
            byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));

            // バイト型配列を16進数の文字列に変換します
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // 16進数字の文字列を返します
            return sBuilder.ToString();
        }

        public static bool VerifyMd5Hash(string input, string hash)
        {
            string hashOfInput = GetMd5Hash(input);
            // The comparison is ordinal and case-insensitive, so an uppercase digest matches. A
            // null hash never compares equal.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            if (0 == comparer.Compare(hashOfInput, hash))
                return true;
            else
                return false;
        }
    }
}
