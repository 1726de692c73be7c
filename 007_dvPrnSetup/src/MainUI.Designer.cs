namespace dvPrnSetup
{
	#region Usings

	using System;
	using System.Configuration;
	using System.Globalization;
	using System.Windows.Forms;
	using ActivityBar;
	using Microsoft.Win32;

	#endregion

	/// <summary>
	/// Summary description for UI.
	/// </summary>
	public class MainUI : System.Windows.Forms.Form
	{
		#region Fields

		private const string _defaultFormatsXmlFileName = "DMDefaultFormats.xml";
		private const string _defaultParameterXmlFileName = "DMParameterList.xml";
		private string _driverPath;
		private string _driver_x64_Path;
		private Button startButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Label warningLabel;
		private global::ActivityBar.ActivityBar activityBar1;

		private bool _finish;

		private bool _connectToShare;
		private bool _easter = false;

		private bool _error;
		private Label textLabel;
		private Label statusLabel;

		#endregion

		public MainUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void SetupPrinter()
		{
			try
			{
				DVPrinter printer = new DVPrinter();

				EnsureConfigFileCorrect();
				AppSettingsReader reader = new AppSettingsReader();
				string portName = (string)reader.GetValue("PortName", typeof(string));
				string printerName = (string)reader.GetValue("PrinterName", typeof(string));
				string shareName = (string)reader.GetValue("ShareName", typeof(string));
				string drivername = (string)reader.GetValue("DriverName", typeof(string));
				string drivernameInf = (string)reader.GetValue("DriverInfFile", typeof(string));
				string dmVersion = (string)reader.GetValue("DMVersion", typeof(string));

				printer.PortName = portName;
				printer.PrinterName = printerName;
				printer.ShareName = shareName;
				printer.DriverName = drivername;
				printer.DriverInfFile = drivernameInf;
				printer.DMVersion = dmVersion;

				printer.DriverPath = _driverPath;

				if (!printer.IsOS32bit())
				{
					string x64_drivernameInf = (string)reader.GetValue("x64DriverInfFile", typeof(string));
					printer.x64_DriverInfFile = x64_drivernameInf;

					printer.DriverPath = _driver_x64_Path;
				}
					

				if (_connectToShare)
				{
					ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Installing printer driver...");
					printer.InstallDriver(true);
					ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Connecting to shared printer...");
					printer.ConnectToShare();
				}
				else
				{
					printer.CreatePort();
					ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Installing printer driver...");
					printer.InstallDriver(false);
					ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Creating printer...");
					printer.Create(true, false);
				}

				RegistryKey sKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Cypress");
				if (sKey != null)
				{
					CreateNativeFilePrinter(printer);

					ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Importing Native file setting to DV...");
					ImportNativefileSettingtoDV(printer);
				}

				ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, string.Empty);
				ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, this.warningLabel, false);
				ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.textLabel, "You have successfully installed the DocuVault " +
					"printer driver. Click Finish to complete the installation.");
			}
			catch (Exception ex)
			{
				_error = true;

				ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, ex.Message, this.Text, MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, string.Empty);
				ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, this.warningLabel, false);
				ThreadSafeUIHelper.SetControlForeColorThreadSafe(this, this.textLabel, System.Drawing.Color.Red);
				ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.textLabel, this.Text + " has failed. Contact Customer Support at 800-555-0100." +
					"\n\nClick Finish to exit the installation.");
			}
			finally
			{
				ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.startButton, "&Finish");
				ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, this.startButton, true);
				if (!_easter) //if user uses easter egg dont close program
				{
					_finish = true;
				}
			}
		}

		private void ImportNativefileSettingtoDV(DVPrinter printer)
		{
			//Warning!  If the SQL server credentials of the DV db ever change, we MUST update this!
			string connStr = "DocuVault@127.0.0.1";

			Cypress.DVA.CypressDVA dva = new Cypress.DVA.CypressDVAClass();

			try
			{
				dva.ConnectDB(connStr);

				ReplaceMiscSettings(dva);

				ReplaceFormat(dva);
			}
			catch (Exception ex)
			{
				string err = ex.Message;
			}
			finally
			{
				if (dva != null)
					dva.DisconnectDB();
			}
		}

		/// <summary>
		/// This will just replace what's currently in the DBB, for whatever we have in the Xml
		/// </summary>
		public static void ReplaceMiscSettings(Cypress.DVA.CypressDVA dva)
		{
			try
			{
				string xmlFile = GetParameterXmlFile();

				string log = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
					System.IO.Path.GetTempPath(), "ImportDVParams.log");

				dva.Import(xmlFile, (int)DvaImportTypes.Replace, log);
			}
			catch (Exception ex)
			{
				String err = ex.Message;
			}
		}

		private static string GetParameterXmlFile()
		{
			System.Reflection.Assembly myAssembly =
				System.Reflection.Assembly.GetExecutingAssembly();

			string[] resNames = myAssembly.GetManifestResourceNames();
			string resName = string.Empty;
			foreach (string name in resNames)
			{
				if (name.Contains(_defaultParameterXmlFileName))
				{
					resName = name;
					break;
				}
			}
			System.IO.Stream imageStream = myAssembly.GetManifestResourceStream(resName);


			if (imageStream == null)
				throw new Exception("Could not load XML resource.");


			System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
			xdoc.Load(imageStream);

			string importParamXmlFile = string.Format(CultureInfo.InvariantCulture, @"{0}DVParamToImport.xml",
			System.IO.Path.GetTempPath());

			xdoc.Save(importParamXmlFile);

			return importParamXmlFile;
		}

		public static void ReplaceFormat(Cypress.DVA.CypressDVA dva)
		{
			try
			{
				//Since we're getting rid of the Accpac-specific DVFormat items, swap
				//what's currently in the DBB with a standard Xml
				string xmlFile = GetFormatXmlFile();

				string log = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
				System.IO.Path.GetTempPath(), "ImportFormatsLog.log");

				dva.Import(xmlFile, (int)DvaImportTypes.Replace, log);
			}
			catch (Exception ex)
			{
				String err = ex.Message;
			}

		}

		private static string GetFormatXmlFile()
		{
			System.Reflection.Assembly myAssembly =
				System.Reflection.Assembly.GetExecutingAssembly();

			string[] resNames = myAssembly.GetManifestResourceNames();
			string resName = string.Empty;
			foreach (string name in resNames)
			{
				if (name.Contains(_defaultFormatsXmlFileName))
				{
					resName = name;
					break;
				}
			}
			System.IO.Stream imageStream = myAssembly.GetManifestResourceStream(resName);

			System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
			xdoc.Load(imageStream);

			string importFormatXmlFile = string.Format(CultureInfo.InvariantCulture, @"{0}FormatToImport.xml",
			System.IO.Path.GetTempPath());

			xdoc.Save(importFormatXmlFile);

			return importFormatXmlFile;
		}

		private void CreateNativeFilePrinter(DVPrinter printer)
		{
			//First, create a port for the native file printer
			printer.CreatePort("NativeFilePort");

			//Second, install the driver 
			ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Installing native file printer driver...");
			printer.PrinterName = "NativeFilePrinter";
			printer.InstallDriver(false);

			//Third, create the printer based on the port and driver created above
			ThreadSafeUIHelper.SetControlTextThreadSafe(this, this.statusLabel, "Creating native file printer...");
			printer.Create(false, true);
		}

		/// <summary>
		/// thread safe
		/// </summary>
		public void DoActivity()
		{
			this.activityBar1.Segments = 16;
			Type colorType = typeof(System.Drawing.Color);
			colorType.GetProperties();

			while (!_finish)
			{
				this.activityBar1.PerformActivity();
			}

			ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, this.activityBar1, false);
		}

		public enum DvaImportTypes
		{
			Error = 0,
			//method: 1
			Replace = 1,
			//method: 2
			Leave = 2,
			//method: 3
			Delete = 3,
			//method: 4
			Rename = 4
		}

		public bool DetermineDriverPath()
		{
			DVPrinter printer = new DVPrinter();

			RegistryKey sKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Cypress");
			if (sKey != null)
			{
				string imagePath = sKey.GetValue("ImagePath").ToString().Replace("\"", "");
				_driverPath = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(imagePath)) + @"\Drivers\x86";

				if (!printer.IsOS32bit())
				{
					_driver_x64_Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(imagePath)) + @"\Drivers\x64";
				}
			}
			else
			{
				string accRootFolder = Sage.Configuration.Paths.Accounting.InstallFolder;
				if (accRootFolder != null)
				{
					string winRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					string dmXmlPath = winRootFolder + @"\Sage\DocumentManagement\Version 5.0\DMClient\DMServerName.xml";

					if (System.IO.File.Exists(dmXmlPath) == true)
					{
						_driverPath = accRootFolder + @"\dmClient\Drivers\x86";
						_connectToShare = true;

						if (!printer.IsOS32bit())
						{
							_driver_x64_Path = accRootFolder + @"\dmClient\Drivers\x64";
						}
					}
				}
			}

			if (_driverPath == null && _driver_x64_Path == null)
			{
				return false;
			}

			return true;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.startButton = new System.Windows.Forms.Button();
			this.textLabel = new System.Windows.Forms.Label();
			this.warningLabel = new System.Windows.Forms.Label();
			this.activityBar1 = new global::ActivityBar.ActivityBar();
			this.statusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// startButton
			// 
			this.startButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.startButton.Location = new System.Drawing.Point(312, 206);
			this.startButton.Name = "startButton";
			this.startButton.TabIndex = 1;
			this.startButton.Text = "&Start";
			this.startButton.Click += new System.EventHandler(this.startButton_Click);
			// 
			// textLabel
			// 
			this.textLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textLabel.Location = new System.Drawing.Point(8, 24);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(370, 56);
			this.textLabel.TabIndex = 3;
			this.textLabel.Text = "To install a DocuVault printer driver, click Start.";
			// 
			// warningLabel
			// 
			this.warningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.warningLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.warningLabel.Location = new System.Drawing.Point(8, 88);
			this.warningLabel.Name = "warningLabel";
			this.warningLabel.Size = new System.Drawing.Size(352, 40);
			this.warningLabel.TabIndex = 5;
			this.warningLabel.Text = "NOTE: You will see a warning message regarding the installation of the printer d" +
    "river. Please click Yes or Continue Anyway to allow the printer driver to insta" +
    "ll successfully.";
			// 
			// activityBar1
			// 
			this.activityBar1.ActivityColor = System.Drawing.SystemColors.ActiveCaption;
			this.activityBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.activityBar1.Interval = 125;
			this.activityBar1.Location = new System.Drawing.Point(8, 206);
			this.activityBar1.Name = "activityBar1";
			this.activityBar1.Segments = 8;
			this.activityBar1.Size = new System.Drawing.Size(296, 20);
			this.activityBar1.TabIndex = 7;
			this.activityBar1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.activityBar1_KeyDown);
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.statusLabel.Location = new System.Drawing.Point(8, 184);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(370, 16);
			this.statusLabel.TabIndex = 0;
			// 
			// MainUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 238);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.activityBar1,
            this.warningLabel,
            this.textLabel,
            this.startButton,
            this.statusLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DocuVault Printer Driver Setup";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			MainUI form = new MainUI();

			try
			{
				if (!form.DetermineDriverPath())
				{
					MessageBox.Show(form, "Cannot find DocuVault or Document Management" +
					" on this computer.", form.Text, MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				}
				else
				{
					Application.Run(form);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(form, ex.Message, form.Text, MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		private void startButton_Click(object sender, System.EventArgs e)
		{
			if (startButton.Text == "&Finish")
			{
				_finish = true;
				if (!_error && _connectToShare)
				{
					ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, "You must log off and log back on to see the" +
						" printer connection.", this.Text, MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
				}

				Application.Exit();
				return;
			}
			else
			{
				this.startButton.Enabled = false;
				System.Threading.Thread activityThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.DoActivity));
				activityThread.Start();
				System.Threading.Thread printerSetupThread = new System.Threading.Thread(new System.Threading.ThreadStart(SetupPrinter));
				printerSetupThread.Start();
			}
		}


		private void activityBar1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.H:
				case Keys.Control:
				case Keys.Alt:
					{
						_easter = true;
					}
					break;
			}
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_finish = true;
		}

		private void EnsureConfigFileCorrect()
		{
			//when app is run from earlier version of dvprnsetup.exe, the app.config name overriden and point to
			//a older version of app.config.  this function is to overcome this defect.
			object obj = AppDomain.CurrentDomain.GetData("APP_CONFIG_FILE");
			string appConfigPath = obj.ToString();
			if (String.Compare(System.IO.Path.GetFileName(appConfigPath), "dvPrnSetup.exe.config", true) != 0) //if not equal
			{
				string currentAppConfigPath = string.Format("{0}\\{1}", System.IO.Path.GetDirectoryName(appConfigPath), "dvPrnSetup.exe.config");
				AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", currentAppConfigPath);
			}
		}
	}
}
