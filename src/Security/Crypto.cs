// IntroManager, LoadingManager and RegisterManager call Crypto without a using of its namespace.
global using Security;
using System;
using System.Text;

namespace Security
{
	/// <summary>
	/// AES (CBC, PKCS7) over UTF-8 text with Base64 cipher text. The key text is taken as UTF-8
	/// bytes, cut or zero-padded to 32 bytes (AES-256); its first 16 bytes are the IV. Decrypting
	/// with another key throws.
	/// </summary>
	public class Crypto
	{
		public static string AES_encrypt( string input, string key )
		{
			using( System.Security.Cryptography.Aes aes = Create( key ) )
			{
				byte[] plain = Encoding.UTF8.GetBytes( input );
				return Convert.ToBase64String( aes.EncryptCbc( plain, aes.IV ) );
			}
		}

		public static string AES_decrypt( string input, string key )
		{
			using( System.Security.Cryptography.Aes aes = Create( key ) )
			{
				byte[] cipher = Convert.FromBase64String( input );
				return Encoding.UTF8.GetString( aes.DecryptCbc( cipher, aes.IV ) );
			}
		}

		static System.Security.Cryptography.Aes Create( string key )
		{
			byte[] keyBytes = new byte[32];
			byte[] text = Encoding.UTF8.GetBytes( key ?? string.Empty );
			Array.Copy( text, keyBytes, Math.Min( text.Length, keyBytes.Length ) );
			byte[] iv = new byte[16];
			Array.Copy( keyBytes, iv, iv.Length );

			System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
			aes.Key = keyBytes;
			aes.IV = iv;
			return aes;
		}
	}
}
