using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Drawing;

namespace VelraZo.DMTasks
{
	/// <summary>
	/// A class for showing a status popup when the DM services are not available
	/// </summary>
	public class DMStatusPopup : System.Windows.Forms.Form
	{
		private Syncfusion.Windows.Forms.Tools.SplashPanel offlinePopup;
		private System.Windows.Forms.Label offlineExLabel;
		private System.Windows.Forms.Label offlineLabel;
		private System.Windows.Forms.PictureBox warningPicture;
		private Syncfusion.Windows.Forms.Tools.SplashPanel onlinePopup;
		private System.Windows.Forms.Label onlineLabel;
		private System.Windows.Forms.PictureBox infoPicture;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// ------------------------------------------------------------------
		/// <summary>
		/// Default contructor.
		/// </summary>
		/// ------------------------------------------------------------------
		public DMStatusPopup()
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
			this.offlinePopup = new Syncfusion.Windows.Forms.Tools.SplashPanel();
			this.warningPicture = new System.Windows.Forms.PictureBox();
			this.offlineExLabel = new System.Windows.Forms.Label();
			this.offlineLabel = new System.Windows.Forms.Label();
			this.onlinePopup = new Syncfusion.Windows.Forms.Tools.SplashPanel();
			this.infoPicture = new System.Windows.Forms.PictureBox();
			this.onlineLabel = new System.Windows.Forms.Label();
			this.offlinePopup.SuspendLayout();
			this.onlinePopup.SuspendLayout();
			// 
			// offlinePopup
			// 
			this.offlinePopup.AnimationSpeed = 10;
			this.offlinePopup.BackgroundColor = new BrushInfo(GradientStyle.PathRectangle, Color.Goldenrod, Color.Ivory);
			this.offlinePopup.BorderStyle = System.Windows.Forms.Border3DStyle.Bump;
			this.offlinePopup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.warningPicture,
																					   this.offlineExLabel,
																					   this.offlineLabel});
			this.offlinePopup.DesktopAlignment = Syncfusion.Windows.Forms.Tools.SplashAlignment.Center;
			this.offlinePopup.DiscreetLocation = new System.Drawing.Point(0, 0);
			this.offlinePopup.Location = new System.Drawing.Point(40, 24);
			this.offlinePopup.Name = "offlinePopup";
			this.offlinePopup.ShowAnimation = false;
			this.offlinePopup.Size = new System.Drawing.Size(256, 165);
			this.offlinePopup.SuspendAutoCloseWhenMouseOver = true;
			this.offlinePopup.TabIndex = 3;
			this.offlinePopup.TimerInterval = DefPopupIntervalMs;
			this.offlinePopup.SplashDisplayed += new System.EventHandler(this.DoRefresh);
			// 
			// warningPicture
			// 
			this.warningPicture.BackColor = System.Drawing.Color.Transparent;
			this.warningPicture.Image = (Bitmap) System.Drawing.SystemIcons.Error.ToBitmap();
			this.warningPicture.Location = new System.Drawing.Point(16, 16);
			this.warningPicture.Name = "warningPicture";
			this.warningPicture.Size = new System.Drawing.Size(48, 48);
			this.warningPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.warningPicture.TabIndex = 3;
			this.warningPicture.TabStop = false;
			// 
			// offlineExLabel
			// 
			this.offlineExLabel.BackColor = System.Drawing.Color.Transparent;
			this.offlineExLabel.Location = new System.Drawing.Point(16, 75);
			this.offlineExLabel.Name = "offlineExLabel";
			this.offlineExLabel.Size = new System.Drawing.Size(224, 80);
			this.offlineExLabel.TabIndex = 2;
			// 
			// offlineLabel
			// 
			this.offlineLabel.BackColor = System.Drawing.Color.Transparent;
			this.offlineLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.offlineLabel.Location = new System.Drawing.Point(80, 8);
			this.offlineLabel.Name = "offlineLabel";
			this.offlineLabel.Size = new System.Drawing.Size(160, 56);
			this.offlineLabel.TabIndex = 0;
            this.offlineLabel.Text = Resources.DMTasks.lblDMServicesNA;
			this.offlineLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// onlinePopup
			// 
			this.onlinePopup.AnimationSpeed = 10;
			this.onlinePopup.BackgroundColor = new BrushInfo(GradientStyle.PathRectangle, Color.CornflowerBlue, Color.AliceBlue);
			this.onlinePopup.BorderStyle = System.Windows.Forms.Border3DStyle.Bump;
			this.onlinePopup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.infoPicture,
																					  this.onlineLabel});
			this.onlinePopup.DesktopAlignment = Syncfusion.Windows.Forms.Tools.SplashAlignment.Center;
			this.onlinePopup.DiscreetLocation = new System.Drawing.Point(0, 0);
			this.onlinePopup.Location = new System.Drawing.Point(40, 232);
			this.onlinePopup.Name = "onlinePopup";
			this.onlinePopup.ShowAnimation = true;
			this.onlinePopup.Size = new System.Drawing.Size(256, 80);
			this.onlinePopup.SuspendAutoCloseWhenMouseOver = true;
			this.onlinePopup.TabIndex = 4;
			this.onlinePopup.TimerInterval = DefPopupIntervalMs;
			// 
			// infoPicture
			// 
			this.infoPicture.BackColor = System.Drawing.Color.Transparent;
			this.infoPicture.Image = (Bitmap) new System.Drawing.Bitmap(this.GetType(), "info.ico");
			this.infoPicture.Location = new System.Drawing.Point(16, 16);
			this.infoPicture.Name = "infoPicture";
			this.infoPicture.Size = new System.Drawing.Size(48, 48);
			this.infoPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.infoPicture.TabIndex = 1;
			this.infoPicture.TabStop = false;
			// 
			// onlineLabel
			// 
			this.onlineLabel.BackColor = System.Drawing.Color.Transparent;
			this.onlineLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.onlineLabel.Location = new System.Drawing.Point(80, 24);
			this.onlineLabel.Name = "onlineLabel";
			this.onlineLabel.Size = new System.Drawing.Size(160, 32);
			this.onlineLabel.TabIndex = 0;
            this.onlineLabel.Text = Resources.DMTasks.lblDMServicesAvailable;
			this.onlineLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		}
		#endregion

		#region Public Methods
		/// ------------------------------------------------------------------
		/// <summary>
		/// Call to show that the DM services are offline.
		/// </summary>
		/// <param name="reasonWhy">Reason why the popup is being displayed</param>
		/// ------------------------------------------------------------------
		public void ShowOffline(string reasonWhy)
		{
			// Uses the default header and the 5000 ms default interval.
			InternalShowOffline(reasonWhy, DefPopupIntervalMs, Resources.DMTasks.lblDMServicesNA);
		}

		/// ------------------------------------------------------------------
		/// <summary>
		/// Call to show that the DM services are offline.
		/// </summary>
		/// <param name="reasonWhy">Reason why the popup is being displayed</param>
		/// <param name="popupInterval">Length of time in milliseconds to show the popup for</param>
		/// <param name="popupHeader">header to display on the popup</param>
		/// ------------------------------------------------------------------
		public void ShowOffline(string reasonWhy, int popupInterval, string popupHeader)
		{
			// popupInterval is in milliseconds; pass LongPopupIntervalMs for 10 seconds.
			InternalShowOffline(reasonWhy, popupInterval, popupHeader);
		}

		/// ------------------------------------------------------------------
		/// <summary>
		/// Called when the popup being displayed. Forces it to refresh.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// ------------------------------------------------------------------
		private void DoRefresh(object sender, System.EventArgs args)
		{
			// Wired to the offline panel's SplashDisplayed event. Invalidating and then pumping
			// messages paints the label text set just before the panel was shown.
			this.offlinePopup.Invalidate();
			Application.DoEvents();
		}

		/// ------------------------------------------------------------------
		/// <summary>
		/// Call to show that the DM services are now available.
		/// </summary>
		/// ------------------------------------------------------------------
		public void ShowOnline()
		{
			// The online panel always uses the designer interval of DefPopupIntervalMs and
			// animates, because nothing here changes those settings.
			onlinePopup.ShowSplash(Point.Empty, null, false);
		}
		#endregion

		#region Property Accessors
		/// ------------------------------------------------------------------
		/// <summary>
		/// Default popup length in milliseconds.
		/// </summary>
		/// ------------------------------------------------------------------
		public const int DefPopupIntervalMs = 5000; 

		/// ------------------------------------------------------------------
		/// <summary>
		/// Long popup length in milliseconds.
		/// </summary>
		/// ------------------------------------------------------------------
		public const int LongPopupIntervalMs = 10000; 
		#endregion

		#region Implementation
		/// ------------------------------------------------------------------
		/// <summary>
		/// Does the work of showing the 'we are offline' popup.
		/// </summary>
		/// <param name="reasonWhy">Text explaining what has happened.</param>
		/// <param name="popupInternal">Length of time in milliseconds to display the popup.</param>
		/// <param name="popupHeader">Header to disply on the popup.</param>
		/// ------------------------------------------------------------------
		private void InternalShowOffline(string reasonWhy, int popupInternal, string popupHeader)
		{
			//
			//process any outstanding messages so that if a message was received
			//asynchronously the event will get delivered before it decides to
			//show the offline popup
			Application.DoEvents();
			//
			//show the offline popup
			offlineExLabel.Text = reasonWhy;
			offlineLabel.Text = popupHeader;
			// Set on every call, so a long interval from an earlier call never carries over to the
			// next one.
			offlinePopup.TimerInterval = popupInternal;
			// Other queued handlers, including another ShowOffline call, can run during the
			// DoEvents calls around this line.
			offlinePopup.ShowSplash(Point.Empty, null, false);
			//process any messages that will get delivered as a result of the popup
			Application.DoEvents();
		}
		#endregion
	}
}
