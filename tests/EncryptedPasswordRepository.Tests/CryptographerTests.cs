/*
 * Checks that both cryptographer classes turn a password back into the same text after encrypting
 * it. Each class is tried with its default constructor and with a partial salt. One shared
 * round-trip helper receives each object's encrypt and decrypt methods as delegates.
 */
using System;
using Xunit;

namespace EncryptedPasswordRepository.Tests
{
	public class CryptographerTests
	{
		private const string Text = "Password 123!";

		[Fact]
		public void CryptographerDataEncryptsAndDecryptsWithEachSalt()
		{
			CryptographerData byDefault = new CryptographerData();
			CryptographerData byPartial = new CryptographerData("partial");
			AssertRoundTrips(byDefault.GetEncryptedText, byDefault.GetDecryptedText, byPartial.GetEncryptedText, byPartial.GetDecryptedText);
			//A password with accented letters keeps them
			Assert.Equal("P\u00e4ssw\u00f6rd", byDefault.GetDecryptedText(byDefault.GetEncryptedText("P\u00e4ssw\u00f6rd")));
		}

		[Fact]
		public void CryptographerSystemEncryptsAndDecryptsWithEachSalt()
		{
			CryptographerSystem byDefault = new CryptographerSystem();
			CryptographerSystem byPartial = new CryptographerSystem("partial");
			AssertRoundTrips(byDefault.GetEncryptedText, byDefault.GetDecryptedText, byPartial.GetEncryptedText, byPartial.GetDecryptedText);
		}

		/// <summary>
		/// Taking method groups lets one helper serve both classes without them sharing a type. The
		/// last check encrypts Text afresh under each salt and expects the two results to differ.
		/// </summary>
		private static void AssertRoundTrips(Func<string, string> encryptDefault, Func<string, string> decryptDefault,
			Func<string, string> encryptPartial, Func<string, string> decryptPartial)
		{
			Assert.Equal(Text, decryptDefault(encryptDefault(Text)));
			Assert.Equal(Text, decryptPartial(encryptPartial(Text)));
			//A partial salt gives another key
			Assert.NotEqual(encryptDefault(Text), encryptPartial(Text));
		}
	}
}
