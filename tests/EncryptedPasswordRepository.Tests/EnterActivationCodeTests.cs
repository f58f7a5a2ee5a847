/*
 * Drives the activation-code dialog on real Windows Forms against a temporary copy of the
 * configuration file. Each test opens an edit-login form as the driver, shows the dialog owned by
 * it, and works the dialog's controls by name. Meanwhile a timer closes every message box and
 * records its text, so clicks that raise a box do not hang. Tests then check the recorded
 * messages, whether the driver was disposed, and what the configuration file holds afterward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace EncryptedPasswordRepository.Tests
{
	public class EnterActivationCodeTests : IDisposable
	{
		private const string Saved = "Activation code has been successfully saved. Please restart application.";
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own temp file, which
		/// Dispose deletes.
		/// </summary>
		private readonly string configPath = Path.GetTempFileName();

		public EnterActivationCodeTests()
		{
			//Work on a copy of the shipped configuration file
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EncryptedPasswordRepository.xml"), configPath, true);
		}

		public void Dispose()
		{
			File.Delete(configPath);
		}

		[Fact]
		public void ShowsIdentifierAndCopiesItThroughTheClipboard()
		{
			string identifier = LicenseValidator.GetMacPhysicalAddress();
			// The identifier must be one or more pairs of uppercase hex digits, so the clipboard
			// round trip below compares a non-empty value.
			Assert.Matches("^([0-9A-F]{2})+$", identifier);
			OnShownDialog(configPath, (dialog, driver) =>
			{
				Assert.Equal(identifier, Find(dialog, "lblMacAddress").Text);
				((Button)Find(dialog, "btnCopyToClipboard")).PerformClick();
				((Button)Find(dialog, "btnCopyFromClipboard")).PerformClick();
				Assert.Equal(identifier, Find(dialog, "txtActivationCode").Text);
			});
		}

		[Fact]
		public void ActivateSavesEachCodeAndClosesTheDriverForm()
		{
			foreach (string code in new[] { "FIRST", "SECOND", "THIRD" })
			{
				// Surrounding spaces check that the dialog trims the code. Afterwards the file
				// must keep the first code as ActivationCode and list later ones in order under a
				// single OtherActivationCodes element.
				AssertActivate(" " + code + " ", configPath, Saved, true);
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(configPath);
			Assert.Equal("FIRST", doc.SelectSingleNode("/EncryptedPasswordRepository/ActivationCode").InnerText);
			Assert.Equal(1, doc.SelectNodes("//OtherActivationCodes").Count);
			Assert.Equal(new[] { "SECOND", "THIRD" },
				doc.SelectNodes("/EncryptedPasswordRepository/OtherActivationCodes/OtherActivationCode").Cast<XmlNode>().Select(n => n.InnerText));
		}

		[Theory]
		[InlineData("  ", false, "Please enter activation code.")]
		[InlineData("CODE", true, "Error. Activation code could not be saved.")]
		public void ActivateRefusesAndChangesNothing(string code, bool missingFile, string message)
		{
			string before = File.ReadAllText(configPath);
			// Pointing the driver at a file that does not exist makes saving fail, and the test
			// then checks that no such file was created.
			string path = missingFile ? configPath + ".missing" : configPath;
			AssertActivate(code, path, message, false);
			Assert.Equal(before, File.ReadAllText(configPath));
			Assert.False(File.Exists(configPath + ".missing"));
		}

		/// <summary>
		/// Clicks Activate with the given code and checks the one message shown and whether the driver form closed.
		/// </summary>
		private static void AssertActivate(string code, string path, string message, bool driverClosed)
		{
			List<string> messages = OnShownDialog(path, (dialog, driver) =>
			{
				Find(dialog, "txtActivationCode").Text = code;
				((Button)Find(dialog, "btnActivate")).PerformClick();
				Assert.Equal(driverClosed, driver.IsDisposed);
			});
			Assert.Equal(new[] { message }, messages);
		}

		/// <summary>
		/// Shows the dialog for a driver form using the given configuration file, runs the action
		/// and returns the texts of the message boxes, which it dismisses.
		/// </summary>
		private static List<string> OnShownDialog(string path, Action<frmEnterActivationCode, frmEditLogin> action)
		{
			List<string> messages = new List<string>();
			frmEditLogin driver = new frmEditLogin();
			driver.xmlConfigurationFilePath = path;
			driver.Show();
			frmEnterActivationCode dialog = new frmEnterActivationCode(driver);
			dialog.Show(driver);
			// PerformClick does not return while a modal message box is open, so the boxes are
			// closed from timer ticks that the box's own message loop still dispatches.
			using (Timer dismisser = new Timer())
			{
				dismisser.Interval = 50;
				dismisser.Tick += delegate
				{
					// ToList copies the matches first because closing a box changes
					// Application.OpenForms while the loop runs.
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					{
						//Mono's message box keeps its text in a private field
						messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
						box.Close();
					}
				};
				dismisser.Start();
				action(dialog, driver);
			}
			driver.Dispose();
			return messages;
		}

		private static Control Find(Form form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}
	}
}
