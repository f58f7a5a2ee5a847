using System;
using System.Windows.Forms;

namespace EncryptedPasswordRepository
{
	/// <summary>
	/// Starts the program.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			//Show the Enter Activation Code dialog, owned by its driver form
			frmEditLogin driverForm = new frmEditLogin();
			driverForm.Shown += delegate { new frmEnterActivationCode(driverForm).Show(driverForm); };
			Application.Run(driverForm);
		}
	}
}
