using System.Net.NetworkInformation;

namespace EncryptedPasswordRepository
{
	/// <summary>
	/// Provides the installation's unique identifier.
	/// </summary>
	public class LicenseValidator
	{
		#region Unique Identifier Method
		/// <summary>
		/// Gets the physical address of the first operational network interface that is not loopback.
		/// </summary>
		/// <returns>The physical address as hex digits, or an empty string if there is no such interface.</returns>
		public static string GetMacPhysicalAddress()
		{
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				//Skip loopback and interfaces that are down
				if (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				{
					return nic.GetPhysicalAddress().ToString();
				}
			}
			return string.Empty;
		}
		#endregion
	}
}
