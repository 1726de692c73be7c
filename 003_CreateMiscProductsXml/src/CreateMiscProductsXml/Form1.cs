/*
 * Command-line tool that needs exactly six arguments, turns the first into an unsigned plan number
 * and passes all six to a tsMsiFeatureMiscProductsAccessor to build misc-product XML. The result
 * is reported only through the process exit code. The form is an empty window that Main never
 * creates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace CreateMiscProductsXml
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "Form1";
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{			
			//assume success, if error is caught, change to UnspecifiedError
			Environment.ExitCode = Convert.ToInt32(exitCodeEnum.Success);			
					
			try
			{
				// Any other count stops here before any conversion is attempted.
				if (args.Length != 6)
				{
					Trace.WriteLine("Invalid number of parameters passed to CreateMiscProductsXml");
					Environment.ExitCode = Convert.ToInt32(exitCodeEnum.InvalidNumberOfParams);
					return;
				}

				// A non-numeric, negative or too-large value throws here and ends as
				// UnspecifiedError.
				uint userPlanNumber  = Convert.ToUInt32(args[0]);
				string confirmNumber = args[1];
				string saleCheckNo   = args[2];
				string facilities    = args[3];
				string environment   = args[4];
				string typeOfProduct = args[5]; 

				Trace.WriteLine("creating new tsMsiFeatureMiscProductsAccessor");
				tsMsiActivationAccessor.tsMsiFeatureMiscProductsAccessor msiAccessor =
					new tsMsiActivationAccessor.tsMsiFeatureMiscProductsAccessor();

				Trace.WriteLine("calling msiAccessor.CreateMiscProductInfoXml()");					
				// The arguments go in a different order from the command line: facilities comes
				// after typeOfProduct, and confirmNumber comes last.
				bool retVal = msiAccessor.CreateMiscProductInfoXml(userPlanNumber, 
											saleCheckNo,
											environment, 
											typeOfProduct, 
											facilities, 
											confirmNumber);
				
				if (!retVal)
				{
					Environment.ExitCode = Convert.ToInt32(exitCodeEnum.UnspecifiedError);			
				}		
			}
			catch(Exception e)
			{
				Trace.WriteLine(string.Format("Exception in CreateMiscProductsXml.exe - {0}", e.Message));
				Environment.ExitCode = Convert.ToInt32(exitCodeEnum.UnspecifiedError);
			}																													   
		}
	}

	/// <summary>
	/// The exit codes follow declaration order (0, 1, 2), so reordering the members changes what
	/// callers see.
	/// </summary>
	enum exitCodeEnum
	{
		Success,
		InvalidNumberOfParams,
		UnspecifiedError
	}
}
