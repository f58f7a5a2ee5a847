/*
 * Shows this machine's MAC-based identifier for copying, takes a pasted activation code, and
 * writes that code into the XML configuration file whose path comes from the owning frmEditLogin.
 * The first code goes into the ActivationCode element. Once that element has text, later codes are
 * appended as OtherActivationCode children under OtherActivationCodes, which is created under the
 * EncryptedPasswordRepository element when missing. After a save the owning form is closed and the
 * user is asked to restart. Clipboard and identifier errors are discarded, so the form stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace EncryptedPasswordRepository
{
	/// <summary>
	/// Summary description for frmEnterActivationCode.
	/// </summary>
	public class frmEnterActivationCode : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnCopyToClipboard;
		private System.Windows.Forms.Label lblMacAddress;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btnCopyFromClipboard;
		private System.Windows.Forms.TextBox txtActivationCode;
		private System.Windows.Forms.Button btnActivate;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Supplies the configuration path and is closed after a save; if it is null, reading its
		/// path throws, and the catch shows the error message.
		/// </summary>
		private EncryptedPasswordRepository.frmEditLogin driverForm = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEnterActivationCode));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnCopyToClipboard = new System.Windows.Forms.Button();
			this.lblMacAddress = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnActivate = new System.Windows.Forms.Button();
			this.btnCopyFromClipboard = new System.Windows.Forms.Button();
			this.txtActivationCode = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnCopyToClipboard);
			this.groupBox1.Controls.Add(this.lblMacAddress);
			this.groupBox1.Location = new System.Drawing.Point(8, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(411, 73);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Unique Identifier";
			this.toolTip1.SetToolTip(this.groupBox1, "Use Copy To Clipboard button to copy Unique Identifier of the installation.\r\nThis" +
				" value will be required to obtain an activation code.");
			// 
			// btnCopyToClipboard
			// 
			this.btnCopyToClipboard.BackColor = System.Drawing.Color.Ivory;
			this.btnCopyToClipboard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCopyToClipboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCopyToClipboard.Location = new System.Drawing.Point(194, 37);
			this.btnCopyToClipboard.Name = "btnCopyToClipboard";
			this.btnCopyToClipboard.Size = new System.Drawing.Size(207, 23);
			this.btnCopyToClipboard.TabIndex = 1;
			this.btnCopyToClipboard.Text = "Copy To Clipboard";
			this.toolTip1.SetToolTip(this.btnCopyToClipboard, "Click to copy Unique Identifier of the installation. \r\nThis value will be requir" +
				"ed to obtain an activation code.");
			this.btnCopyToClipboard.UseVisualStyleBackColor = false;
			this.btnCopyToClipboard.Click += new System.EventHandler(this.btnCopyToClipboard_Click);
			// 
			// lblMacAddress
			// 
			this.lblMacAddress.AutoSize = true;
			this.lblMacAddress.BackColor = System.Drawing.Color.Ivory;
			this.lblMacAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMacAddress.Location = new System.Drawing.Point(8, 21);
			this.lblMacAddress.Name = "lblMacAddress";
			this.lblMacAddress.Size = new System.Drawing.Size(71, 13);
			this.lblMacAddress.TabIndex = 0;
			this.lblMacAddress.Text = "MAC Address";
			this.toolTip1.SetToolTip(this.lblMacAddress, "Use Copy To Clipboard button to copy Unique Identifier of the installation.\r\nThis" +
				" value will be required to obtain an activation code.");
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btnActivate);
			this.groupBox2.Controls.Add(this.btnCopyFromClipboard);
			this.groupBox2.Controls.Add(this.txtActivationCode);
			this.groupBox2.Location = new System.Drawing.Point(8, 86);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(411, 122);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Activation Code";
			this.toolTip1.SetToolTip(this.groupBox2, "Use Help -> Purchase Activation Code menu item to purchase a license and \r\nreques" +
				"t your activation code. Unique Identifier of the installation will be \r\nrequired" +
				" to obtain an activation code.");
			// 
			// btnActivate
			// 
			this.btnActivate.BackColor = System.Drawing.Color.Ivory;
			this.btnActivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnActivate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnActivate.Location = new System.Drawing.Point(192, 84);
			this.btnActivate.Name = "btnActivate";
			this.btnActivate.Size = new System.Drawing.Size(207, 23);
			this.btnActivate.TabIndex = 4;
			this.btnActivate.Text = "Activate";
			this.toolTip1.SetToolTip(this.btnActivate, "Click to activate licensed version of the application.");
			this.btnActivate.UseVisualStyleBackColor = false;
			this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
			// 
			// btnCopyFromClipboard
			// 
			this.btnCopyFromClipboard.BackColor = System.Drawing.Color.Ivory;
			this.btnCopyFromClipboard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCopyFromClipboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCopyFromClipboard.Location = new System.Drawing.Point(192, 49);
			this.btnCopyFromClipboard.Name = "btnCopyFromClipboard";
			this.btnCopyFromClipboard.Size = new System.Drawing.Size(207, 23);
			this.btnCopyFromClipboard.TabIndex = 3;
			this.btnCopyFromClipboard.Text = "Copy From Clipboard";
			this.toolTip1.SetToolTip(this.btnCopyFromClipboard, "Click to paste previously copied activation code.");
			this.btnCopyFromClipboard.UseVisualStyleBackColor = false;
			this.btnCopyFromClipboard.Click += new System.EventHandler(this.btnCopyFromClipboard_Click);
			// 
			// txtActivationCode
			// 
			this.txtActivationCode.BackColor = System.Drawing.Color.Ivory;
			this.txtActivationCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtActivationCode.Location = new System.Drawing.Point(9, 18);
			this.txtActivationCode.MaxLength = 200;
			this.txtActivationCode.Name = "txtActivationCode";
			this.txtActivationCode.Size = new System.Drawing.Size(390, 20);
			this.txtActivationCode.TabIndex = 2;
			this.toolTip1.SetToolTip(this.txtActivationCode, "Right-click and paste your activation code.");
			// 
			// frmEnterActivationCode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(426, 217);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEnterActivationCode";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Enter Activation Code";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		#region Constructors
		public frmEnterActivationCode(EncryptedPasswordRepository.frmEditLogin driverFormReference)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//Store Driver Form
			driverForm = driverFormReference;

			try
			{
				// If this throws, the label keeps its designer text "MAC Address", which Copy To
				// Clipboard would then copy.
				lblMacAddress.Text = LicenseValidator.GetMacPhysicalAddress();
			}
			catch(Exception ex)
			{
				ex.Message.ToString();
			}
		}
		#endregion

		#region Button Click Event Handlers
		private void btnCopyToClipboard_Click(object sender, System.EventArgs e)
		{
			try
			{
				//Get Unique Id
				string clipText = lblMacAddress.Text;

				// copy text to the clipboard
				Clipboard.SetDataObject(clipText);
			}
			catch(Exception ex)
			{
				ex.Message.ToString();
			}
		}

		private void btnCopyFromClipboard_Click(object sender, System.EventArgs e)
		{
			// When the clipboard holds no text, GetData returns null and the text box is left
			// empty.
			try
			{
				// get a reference to the clipboard data
				IDataObject iData = Clipboard.GetDataObject();
				// retrieve the data as a string
				txtActivationCode.Text = (string) iData.GetData(typeof(string));
			}
			catch(Exception ex)
			{
				ex.Message.ToString();
			}
		}

		private void btnActivate_Click(object sender, System.EventArgs e)
		{
			//Gets the activation code
			string strActivationCode = txtActivationCode.Text.Trim();

			//Check for empty string
			if (strActivationCode == string.Empty)
			{
				System.Windows.Forms.MessageBox.Show("Please enter activation code.");
				// Input that is only whitespace trims to empty and stops here, before the file is
				// touched.
				return;
			}

			//Try to save activation code in Configuration File
			try
			{
				//Make sure configuration file exists
                if (File.Exists(driverForm.xmlConfigurationFilePath))
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, Load does not fetch external DTDs or entities that the
					// file refers to.
					doc.XmlResolver = null;

					//Load configuration file
					doc.Load(driverForm.xmlConfigurationFilePath);

					//Retrieve ActivationCode node
					XmlNode nodeActivationCode = doc.SelectSingleNode("//ActivationCode");
					
					//Check whether node exists. If exists save activation code
					if(nodeActivationCode != null)
					{
						//Check whether ActivationCode node is empty
						if(nodeActivationCode.InnerText.Trim() == string.Empty)
						{
							//Save not null value of Activation Code
							nodeActivationCode.InnerText = strActivationCode;
						}
						else
						{
							// The earlier code is kept, and the new one is appended to the list;
							// entering the same code twice appends a duplicate.
							XmlNode nodeOtherActivationCodes = doc.SelectSingleNode("//OtherActivationCodes");

							//If OtherActivationCodes node exists insert new activation code
							if(nodeOtherActivationCodes != null)
							{
								//Create element for activation code
								XmlNode nodeOtherActivationCode = doc.CreateElement("OtherActivationCode");
								
								//Set Activation Code text
								nodeOtherActivationCode.InnerText = strActivationCode;

								//Append child
								nodeOtherActivationCodes.AppendChild(nodeOtherActivationCode);
							}
							else //if OtherActivationCodes node does not exist then create one and insert new activation code
							{
								// Without an EncryptedPasswordRepository element, bodyNode is
								// null, so AppendChild throws and the catch reports failure before
								// anything is saved.
								XmlNode bodyNode = doc.SelectSingleNode("//EncryptedPasswordRepository");

								//Create OtherActivationCodes element
								nodeOtherActivationCodes = doc.CreateElement("OtherActivationCodes");

								//Create element for activation code
								XmlNode nodeOtherActivationCode = doc.CreateElement("OtherActivationCode");

								//Set Activation Code text
								nodeOtherActivationCode.InnerText = strActivationCode;

								//Append child
								nodeOtherActivationCodes.AppendChild(nodeOtherActivationCode);
								bodyNode.AppendChild(nodeOtherActivationCodes);
							}
						}

                        // The file is saved only when an ActivationCode element exists; without
                        // one, nothing is written and no message appears.
                        doc.Save(driverForm.xmlConfigurationFilePath);
						System.Windows.Forms.MessageBox.Show("Activation code has been successfully saved. Please restart application.");

						//Close the driver form
						if(driverForm != null)
						{
							// A null driverForm never reaches this check, because reading its path
							// above would already have thrown.
							driverForm.Close();
						}

					}  //end of if(nodeActivationCode != null)
				}
				else
				{
                    System.Windows.Forms.MessageBox.Show("Error. Activation code could not be saved.");
				}
			}
			catch(Exception exc)
			{
				exc.Message.ToString();
                // A locked or malformed file ends here, with the same message as a missing file.
                System.Windows.Forms.MessageBox.Show("Error. Activation code could not be saved.");
			}
		}
		#endregion
	}
}
