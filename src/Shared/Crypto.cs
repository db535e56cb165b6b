/*
 * Static string helpers in which SetKey, Encrypt and Decrypt each forward to a private method. The
 * key method stores nothing, and the other two return their argument unchanged, so any string
 * passes through Encrypt and Decrypt as given.
 */
using UnityEngine;

namespace Shared
{
	public class Crypto 
	{
		public Crypto()
		{
		}


        /// <summary>
        /// Set the encryption key.
        /// </summary>
		public static void SetKey(string key)
		{
            Shared_Crypto_SetKey(key);
		}


		public static string Encrypt(string plaintext)
		{
            return Shared_Crypto_Encrypt(plaintext);
		}

		
		public static string Decrypt(string ciphertext)
		{
            return Shared_Crypto_Decrypt(ciphertext);
		}

		private static void Shared_Crypto_SetKey(string key) {
		}

		private static string Shared_Crypto_Encrypt(string plaintext) {
            return plaintext;
        }

		private static string Shared_Crypto_Decrypt(string ciphertext) {
            return ciphertext;
        }
		
	}
}
