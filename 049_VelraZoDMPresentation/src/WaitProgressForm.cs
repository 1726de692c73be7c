using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sage.Windows.Forms.CompositeControls;

namespace VelraZo.DMPresentation
{
  /// <summary>
  /// Dialog showing an animated wait image and a progress message.
  /// </summary>
  internal class WaitProgressForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label label1;
    private Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent persistWindowStateComponent;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Bitmap	_animatedImage;
    /// <summary>
    /// Set only by ForceCloseDialog; while false, every user-initiated close is cancelled.
    /// </summary>
    private bool _forceClose = false;

    public WaitProgressForm(string label)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      //
      // load the image to be displayed to the user
      //
      _animatedImage = new Bitmap(this.GetType(), "wait.gif");

      // set up controls
      label1.Text = label;
    }

    public string ProgressMessage
    {
      set
      {
        label1.Text = value;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      base.Dispose(disposing);
    }

    /// <summary>
    /// Handles the event being fired when the image has changed so that
    /// the next frame of animation is displayed.
    /// </summary>
    /// <param name="o">object sending the event</param>
    /// <param name="e">arguments that are never handled</param>
    private void OnFrameChanged(object o, EventArgs e)
    {
      // ImageAnimator raises frame events on another thread, so the repaint is marshalled to the
      // UI thread.
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new EventHandler(OnFrameChanged), new object[] { o, e });
        return;
      }
      this.Invalidate();
    }

    /// <summary>
    /// Overrides the OnPaint method to allow you to redraw the window the 
    /// way you normally would, but not allowing the background to be 
    /// drawn...
    /// </summary>
    /// <param name="e">PaintEventArgs passed in from the painting system</param>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
    {
      // must make a call to update frames...
      ImageAnimator.UpdateFrames();

      // draw the image on our window
      e.Graphics.DrawImage(_animatedImage, new Point(8, 8));
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.label1 = new System.Windows.Forms.Label();
      this.persistWindowStateComponent = new Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent(this.components);
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(56, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(296, 16);
      this.label1.TabIndex = 0;
      // 
      // persistWindowStateComponent
      // 
      this.persistWindowStateComponent.Form = this;
      this.persistWindowStateComponent.PersistenceEnabled = true;
      this.persistWindowStateComponent.SettingsFileName = "WindowState_DM_WaitingForAP";
      this.persistWindowStateComponent.SettingsFolderName = "DM";
      // 
      // WaitProgressForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(362, 50);
      this.ControlBox = false;
      this.Controls.Add(this.label1);
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WaitProgressForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Closed += new System.EventHandler(this.WaitProgressForm_Closed);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WaitProgressForm_FormClosing);
      this.Load += new System.EventHandler(this.WaitProgressForm_Load);
      this.ResumeLayout(false);

    }
    #endregion Windows Form Designer generated code

    private void WaitProgressForm_Closed(object sender, EventArgs e)
    {
      //
      // this single call to StopAnimate,
      // is the single line of code needed
      // to make a animated gif less flickery.
      ImageAnimator.StopAnimate(_animatedImage, new EventHandler(OnFrameChanged));
      // The image is disposed only after StopAnimate, so no later frame event or paint uses it.
      _animatedImage.Dispose();
    }

    /// <summary>
    /// An image that cannot animate is simply drawn as a still frame by OnPaint.
    /// </summary>
    private void WaitProgressForm_Load(object sender, EventArgs e)
    {
      // check to see if our image is capable of being animated
      if (ImageAnimator.CanAnimate(_animatedImage))
      {
        //begin the animation
        ImageAnimator.Animate(_animatedImage, new EventHandler(OnFrameChanged));
      }
    }

    private void WaitProgressForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Only the UserClosing reason is blocked; closes for Windows shutdown, an owner form or
      // Application.Exit go through.
      if (!this._forceClose && e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Form.Close() called from code also reports UserClosing, so the flag must be set before
    /// Close() or the close is cancelled.
    /// </summary>
    public void ForceCloseDialog()
    {
      this._forceClose = true;
      this.Close();
    }
  }
}
