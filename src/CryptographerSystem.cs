/*
 * Turns text into Base64 TripleDES ciphertext and back, under a key made by MD5-hashing an ASCII
 * salt that can be prefixed by a caller's partial salt. It mirrors CryptographerData but has a
 * different built-in salt and uses ASCII text, so ciphertext from one class does not decrypt in
 * the other. The constructor sets the key and ECB mode that both methods read.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace EncryptedPasswordRepository
{
	/// <summary>
    /// Provides methods for Cryptography for the System.
	/// </summary>
    public class CryptographerSystem
	{
		#region Private Member Variables
		/// <summary>
		/// Each method makes a new transform from this provider per call. Plaintext is encoded as
		/// ASCII, so a character above 127 becomes '?' and decrypts as '?': "café" comes back as
		/// "caf?". Bad Base64 throws FormatException, and a wrong key throws
		/// CryptographicException.
		/// </summary>
		private TripleDESCryptoServiceProvider des3;
		#endregion

		#region Constructors
		/// <summary>
        /// Creates an object used to encrypt and decrypt system information. Uses default salt.
		/// </summary>
        /// <exception cref="CryptographicException">If the key is wrong.</exception>
		public CryptographerSystem()
		{
			try
			{
				MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

				//First Salt
                string firstSalt = "<SYSTEM_SALT_PLACEHOLDER>";

				// Hash of the salt is used as the TripleDES key
                byte[] hashedBytes = md5Hasher.ComputeHash(ASCIIEncoding.ASCII.GetBytes(firstSalt));

				md5Hasher = null;

				des3 = new TripleDESCryptoServiceProvider();
				des3.Key = hashedBytes;
				// In ECB, equal plaintexts under one key always produce equal ciphertexts.
				des3.Mode = CipherMode.ECB;
			}
            catch { throw; }//rethrow
		}


		/// <summary>
        /// Creates an object used to encrypt and decrypt system information. Uses the partial salt provided.
		/// </summary>
		/// <param name="partialSalt">Updates the salt used and takes you out of the default mode.</param>
        /// <exception cref="CryptographicException">If the key is wrong.</exception>
		public CryptographerSystem(string partialSalt)
		{
			try
			{
				// A null partialSalt acts as empty here, so the key matches the default
				// constructor's key.
				MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

				//Prepend partial salt
                string firstSalt = partialSalt +
                    "<SYSTEM_SALT_PLACEHOLDER>";

				// Hash of the salt is used as the TripleDES key
				byte[] hashedBytes = md5Hasher.ComputeHash(ASCIIEncoding.ASCII.GetBytes(firstSalt));

				md5Hasher = null;

				des3 = new TripleDESCryptoServiceProvider();
				// The 16-byte MD5 hash is taken as a two-part TripleDES key; if the provider
				// rejects it, the CryptographicException is rethrown to the caller.
				des3.Key = hashedBytes;
				des3.Mode = CipherMode.ECB;
			}
            catch { throw; }//rethrow
		}
		#endregion

		#region Encrypt Method
		/// <summary>
        /// Encrypts a string using TripleDES encryption.
		/// </summary>
		/// <param name="toBeEncrypted">The string that is to be encrypted.</param>
        /// <returns>An encrypted string.</returns>
		public string GetEncryptedText(string toBeEncrypted)
		{
            // Store Byte Array of string
			byte[] inputByteArray = 
				ASCIIEncoding.ASCII.GetBytes(toBeEncrypted);

			//Encrypts the data and stores it in a Byte Array
            byte[] encryptedBytes = des3.CreateEncryptor().TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

			//Now take the encrypted bytes and convert to 64 bit string.
			return Convert.ToBase64String(encryptedBytes);
		}
		#endregion

		#region Decrypt Method
		/// <summary>
        /// Decrypts a string using TripleDES decryption.
		/// </summary>
        /// <param name="toBeDecrypted">The string that is to be decrypted.</param>
        /// <returns>A decrypted string.</returns>
		public string GetDecryptedText(string toBeDecrypted)
		{
			// Store Byte Array of string
			byte[] inputByteArray = Convert.FromBase64String(toBeDecrypted);
			
			//Decrypts the data and stores it in a Byte Array
            byte[] decryptedBytes = des3.CreateDecryptor().TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

			//Decode to ascii from string type.
			return ASCIIEncoding.ASCII.GetString(decryptedBytes);

		}
		#endregion
	}
}
