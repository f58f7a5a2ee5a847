using System.IO;
using System.Windows.Forms;

namespace EncryptedPasswordRepository
{
	/// <summary>
	/// Driver form of the Enter Activation Code dialog.
	/// </summary>
	public class frmEditLogin : System.Windows.Forms.Form
	{
		#region Public Member Variables
		/// <summary>
		/// Path of the program's XML configuration file.
		/// </summary>
		public string xmlConfigurationFilePath;
		#endregion

		#region Constructors
		public frmEditLogin()
		{
			//Configuration file lies in the program's own folder
			xmlConfigurationFilePath = Path.Combine(Application.StartupPath, "EncryptedPasswordRepository.xml");
		}
		#endregion
	}
}
