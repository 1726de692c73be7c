/*
 * Serves as the program's entry point. Main accepts exactly five or seven command-line arguments,
 * sets the support directory on a StartClass and logs the arguments. It then passes the same array
 * to StartClass.StartMethod, whose return becomes the process exit code. The Form1 window is never
 * shown by Main; it only holds an empty designer container that Dispose releases.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UpdateCaldeLixProductManifest
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			InitializeComponent();			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "Form1";
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
            // Created before the try block so the catch can still log through it; its constructor
            // also registers the assembly resolve handler.
            StartClass startClass = new StartClass( );
            try
            {
                string productVersion;
                string productSuiteName;
                string xmlFileName;
                string application;

                string alphaVersion;
                string description;

                // These locals only feed the log line, since StartMethod parses the same array
                // again. The last argument is the support directory in both forms, and it is set
                // here before StartMethod is called, so the resolve handler already has a
                // directory to search.
                if (args.Length == 5)
                {
                    productVersion = args[0];
                    productSuiteName = args[1];
                    xmlFileName = args[2];
                    application = args[3];
                    startClass.SupportDir = args[4];
                    startClass.WriteLogString(string.Format("# of arguments={0}\nproductVersion={1}\nproductSuiteName={2}\nxmlFileName={3}\napplication={4}\nSupportDir={5}", args.Length, productVersion, productSuiteName, xmlFileName, application, startClass.SupportDir)); 
                }
                else if (args.Length == 7) {

                    productVersion = args[0];
                    productSuiteName = args[1];
                    xmlFileName = args[2];
                    application = args[3];
                    alphaVersion = args[4];
                    description = args[5];
                    startClass.SupportDir = args[6];
                    startClass.WriteLogString(string.Format("# of arguments={0}\nproductVersion={1}\nproductSuiteName={2}\nxmlFileName={3}\napplication={4}\nalphaVersion={5}\ndescription={6}\nSupportDir={7}", args.Length, productVersion, productSuiteName, xmlFileName, application, alphaVersion, description, startClass.SupportDir)); 
                }

                else {
                    // Set before throwing because the catch below only logs, so a wrong argument
                    // count ends the process with exit code 1.
                    Environment.ExitCode = Convert.ToInt32(StartClass.exitCodeEnum.InvalidNumberOfParams);
                    throw new Exception(string.Format("invalid # ({0}) of arguments", args.Length));
                    
                }
                Environment.ExitCode = startClass.StartMethod(args);
            }
            catch(Exception e)
            {
                // The exception is logged, not rethrown, so the exit code stays whatever was
                // assigned last.
                startClass.WriteLogString(startClass.TraceMsgFromException("Main", e));
            }
		}
	}
}
