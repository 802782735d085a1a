/*
 * Converts strings to and from Base64 text. Characters become bytes through a chosen Encoding, and
 * Convert's Base64 routines turn those bytes into text; decoding reverses the steps through that
 * encoding's Decoder. Convenience overloads fix the encoding to UTF-8 or to Encoding.Default,
 * whose meaning depends on the runtime and system. Failures are rethrown as plain Exception with
 * the inner message appended after the prefix.
 */
using System;
using System.Text;

namespace Com.Bc.Lib.Encode {
	public class Base64Encoding {
		public static byte[] GetBytes(String source, Encoding sourceEncoder) {
			string result = Base64Encode(source, sourceEncoder);
			// Returns the Base64 text's own bytes: "hi" in UTF-8 becomes "aGk=", so four ASCII
			// bytes.
			return Encoding.UTF8.GetBytes(result);
		}

		public static String Base64EncodeFromUtf8(string data) {
			return Base64Encode(data, Encoding.UTF8);
		}

		public static String Base64DecodeToUtf8(string data) {
			return Base64Decode(data, Encoding.UTF8);
		}

		public static String Base64Encode(String data) {
			return Base64Encode(data, Encoding.Default);
		}

		public static String Base64Decode(String data) {
			return Base64Decode(data, Encoding.Default);
		}

		public static String Base64Encode(string data, Encoding fromEncoder) {
			try {
				byte[] tmpBytes = fromEncoder.GetBytes(data);
				string encodedData = Convert.ToBase64String(tmpBytes);
				return encodedData;
			} catch (Exception ex) {
				throw new Exception("Error in base64Encode" + ex.Message);
			}
		}

		/**
		 * Decode data from BASE64
		 */
		public static String Base64Decode(String data, Encoding toEncoder) {
			try {

				Decoder d = toEncoder.GetDecoder();
				byte[] tmpBytes = Convert.FromBase64String(data);
				// Counting first sizes the char array exactly for the decoded text.
				int charCount = d.GetCharCount(tmpBytes, 0, tmpBytes.Length);
				char[] tmpChars = new char[charCount];
				d.GetChars(tmpBytes, 0, tmpBytes.Length, tmpChars, 0);
				String decodedData = new String(tmpChars);
				return decodedData;
			} catch (Exception ex) {
				throw new Exception("Error in base64Decode" + ex.Message);
			}
		}
	}
}
