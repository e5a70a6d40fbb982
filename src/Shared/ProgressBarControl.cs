/*
 * A small WinForms user control that shows a text line above a progress bar, both anchored to
 * stretch sideways with the control. The parameterized constructor runs the default one to build
 * the layout, then fills in the label and the bar's range and position.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JalvoTo.Shared
{
  internal sealed class ProgressBarControl : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ProgressBar progressBar;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    internal ProgressBarControl()
    {
      InitializeComponent();
    }

    internal ProgressBarControl( string text, int value, int max )
      :  this()
    {
      // Clamps value into 0..max before it is assigned, e.g. value 150 with max 100 becomes 100,
      // and value -5 becomes 0.
      if ( value > max )
        value = max;
      if ( value < 0 )
        value = 0;
      label1.Text = text;
      // Minimum and Maximum are set before Value so that Value falls inside the bar's range when
      // it is assigned.
      progressBar.Minimum = 0;
      progressBar.Maximum = max;
      progressBar.Value = value;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Only an explicit Dispose passes true; the base call still runs on both paths.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.label1.Location = new System.Drawing.Point(9, 10);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(179, 34);
      this.label1.TabIndex = 0;
      this.label1.Text = "label1";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // progressBar
      // 
      this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.progressBar.Location = new System.Drawing.Point(9, 45);
      this.progressBar.Name = "progressBar";
      this.progressBar.Size = new System.Drawing.Size(179, 20);
      this.progressBar.TabIndex = 1;
      // 
      // ProgressBarControl
      // 
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.label1);
  
      this.Name = "ProgressBarDialog";
      this.Size = new System.Drawing.Size(201, 78);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
