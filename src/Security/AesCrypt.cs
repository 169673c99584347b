/*
 * Encrypts strings to Base64 and back with a Rijndael cipher whose key is folded from a password.
 * The constructor fixes the settings and builds one encryptor and one decryptor, which every
 * Encode and Decode call on that instance reuses; the static overloads build a fresh instance per
 * call. Encode and Decode are inverses only for instances made from the same password.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Security
{
	/// <summary>
	/// 暗号化クラスです。
	/// </summary>
	public class AesCrypt
	{
		private readonly ICryptoTransform _encoder;
		private readonly ICryptoTransform _decoder;
		
		/// <summary>
		/// パスワードを指定して、クラスを初期化します。
		/// </summary>
		public AesCrypt(string password)
		{
			var rijndael = new RijndaelManaged();
			// Uses a 256-bit key, a 256-bit block, zero padding and ECB. Key and IV both come from
			// the password folded to 32 bytes, so they are identical, and ECB does not use the IV.
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.Mode = CipherMode.ECB;
			rijndael.KeySize = 256;  
			rijndael.BlockSize = 256;
			var passwordBytes = Encoding.UTF8.GetBytes(password);
			var key = ResizeBytesArray(passwordBytes, rijndael.Key.Length);
			var iv = ResizeBytesArray(passwordBytes, rijndael.IV.Length);
			_encoder = rijndael.CreateEncryptor(key, iv);
			_decoder = rijndael.CreateDecryptor(key, iv);			
		}
		
		/// <summary>
		/// 文字列を暗号化します。
		/// </summary>
		/// <param name="clearText">暗号化対象の文字列。</param>
		/// <returns>暗号化された文字列。</returns>
		public string Encode(string clearText)
		{
			// Empty input returns empty without encrypting, which matches Decode's shortcut; a
			// null argument reaches GetBytes, which throws ArgumentNullException.
			if(clearText == string.Empty) return string.Empty;
			string encryptedText = string.Empty;
			// Encodes the text as UTF-16 (Encoding.Unicode), so Decode must read it with the same
			// encoding; zero padding fills out the last 32-byte block.
			var clearData = Encoding.Unicode.GetBytes(clearText);
			using(var ms = new MemoryStream()){
				using(var stream = new CryptoStream(ms, _encoder, CryptoStreamMode.Write)){
					stream.Write(clearData, 0, clearData.Length);
					stream.FlushFinalBlock();
					encryptedText = Convert.ToBase64String(ms.ToArray());
				}
			}
			return encryptedText;
		}
		
		/// <summary>
		/// 文字列を暗号化します。(static)
		/// </summary>
		/// <param name="clearText">暗号化対象の文字列。</param>
		/// <returns>暗号化された文字列。</returns>
		public static string Encode(string clearText, string password)
		{
			var aes = new AesCrypt(password);
			return aes.Encode(clearText);
		}

		/// <summary>
		/// 文字列を復号化します。
		/// </summary>
		/// <param name="codingText">復号化対象の文字列。</param>
		/// <returns>復号化された文字列。</returns>
		public string Decode(string codingText)
		{
			if(codingText == string.Empty) return string.Empty;
			string clearText = string.Empty;
			var clearData = Convert.FromBase64String(codingText);
			using(var ms = new MemoryStream(clearData)){
				using(var stream = new CryptoStream(ms, _decoder, CryptoStreamMode.Read)){
					// TrimEnd strips the zero padding, and it also removes any NUL characters that
					// really ended the original text.
					using(var sr = new StreamReader(stream, Encoding.Unicode)){
						// 暗号化時のゼロ埋めを取り除く
						clearText = sr.ReadToEnd().TrimEnd('\0');
						ms.Flush();
					}
				}
			}
			return clearText;
		}
		
		/// <summary>
		/// 文字列を復号化します。(static)
		/// </summary>
		/// <param name="codingText">復号化対象の文字列。</param>
		/// <returns>復号化された文字列。</returns>
		public static string Decode(string codingText, string password)
		{
			var aes = new AesCrypt(password);
			return aes.Decode(codingText);
		}

		/// <summary>
		/// パスワードを指定の長さに整形して返します。
		/// </summary>
		/// <param name="value">変換元の値。</param>
		/// <param name="newSize">新しいサイズ。</param>
		/// <returns>変換されたパスワード。</returns>
		private static byte[] ResizeBytesArray(byte[] value, int newSize)
		{
			// Folds the bytes into newSize by XOR, wrapping the index. With newSize 32, a 40-byte
			// password XORs bytes 32–39 into positions 0–7, while a 10-byte password leaves
			// positions 10–31 zero.
			byte[] newArray = new byte[newSize];
			foreach(int i in Enumerable.Range(0, value.Length)){
				newArray[i % newSize] ^= value[i];	
			}
			return newArray;
		}		
	}
}
