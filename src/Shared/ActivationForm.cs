/*
 * Runs a modal license dialog that switches among four overlapping pages: main status, key entry,
 * success and machine code. A left-hand strip of progress bars shows trial and usage limits.
 * ShowActivationDialog is the entry point; it may return at once for a license with no limits, and
 * otherwise it shows the form and then checks the license the dialog ended with. On Load the page
 * array is built and Mode picks the first page, and every later page change goes through
 * ShowPanel, which refreshes the strip and the target page from the shared license field. Applying
 * a key validates a fresh storage object of the same type and, on success, replaces that field;
 * ShowActivationDialog then copies the new state back into the original storage and saves it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;


namespace JalvoTo.Shared {
	internal sealed class ActivationForm : System.Windows.Forms.Form {
		/// <summary>
		/// Internal so callers can reach it; it closes the dialog with OK through its DialogResult,
		/// with no Click handler.
		/// </summary>
		internal System.Windows.Forms.Button continueButton;
		private System.Windows.Forms.Panel statusPanel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label activateLabel;
		private System.Windows.Forms.Label buyLabel;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Panel keyPanel;
		private System.Windows.Forms.Button applyKeyButton;
		private System.Windows.Forms.Button pasteButton;
		private System.Windows.Forms.Button loadFileButton;
		private System.Windows.Forms.TextBox keyTextBox;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.Button keyBackButton;
		private System.Windows.Forms.Label errorLabel;
		private System.Windows.Forms.Panel successPanel;
		private System.Windows.Forms.Label licenseInfoLabel;
		private System.Windows.Forms.Label successTitleLabel;
		/// <summary>
		/// Internal like continueButton; closes with OK both through its DialogResult and through
		/// okButton_Click.
		/// </summary>
		internal System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button activateButton;
		private System.Windows.Forms.Button buyButton;
		private System.Windows.Forms.Label exitLabel;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.Button requestButton;
		private System.Windows.Forms.Panel machineCodePanel;
		private System.Windows.Forms.Label machineCodeLabel;
		private System.Windows.Forms.Button machineCodeBackButton;
		private System.Windows.Forms.Button copyButton;
		private System.Windows.Forms.TextBox machineCodeTextBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Runs only the designer setup and leaves license null, so license must be set before
		/// Load, because every page initializer reads it.
		/// </summary>
		internal ActivationForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Chains to the parameterless constructor so the controls exist before the storage is
		/// stored.
		/// </summary>
		public ActivationForm(ITrialStorage license) : this() {
			this.license = license;
		}
		/// <summary>
		/// The storage being shown. applyKeyButton_Click can replace it with a newly validated
		/// object, so after the dialog it may not be the instance passed in.
		/// </summary>
		internal ITrialStorage license;
		/// <summary>
		/// The four swappable pages, filled in ActivationForm_Load. It is null before then, so
		/// ShowPanel must not run before Load or its loop fails.
		/// </summary>
		private System.Windows.Forms.Panel[] panels;
		private string userName;
		public string UserName {
			get {return userName;}
			set {userName = value;}
		}
		/// <summary>
		/// Normal opens on the main page and lets ShowActivationDialog skip the dialog for an
		/// unlimited license; any other value opens straight on the key page and always shows the
		/// dialog.
		/// </summary>
		private AccessMode mode = AccessMode.Normal;
		public AccessMode Mode {
			get {return mode;}
			set {mode = value;}
		}
		/// <summary>
		/// Read by InitKeyPanel to decide whether the key page offers the button that leads to the
		/// machine code page.
		/// </summary>
		private bool supportEnabled = false;
		public bool SupportEnabled {
			get {return supportEnabled;}
			set {supportEnabled = value;}
		}
		/// <summary>
		/// Passed to OpenUrl when the buy button is pressed; it starts as a string-table value and
		/// callers may replace it.
		/// </summary>
		private string productUrl = StringTable.Get(42528);
		public string ProductUrl {
			get {return productUrl;}
			set {productUrl = value;}
		}
		/// <summary>
		/// In trial mode the expiration date counts: it drives the day bar, lets TrialExpired pass
		/// as a plain status, and is checked after the dialog closes.
		/// </summary>
		internal bool isTrialMode = false;
		public bool IsTrialMode {
			get {return isTrialMode;}
			set {isTrialMode = value;}
		}
		/// <summary>
		/// Set only by exitButton_Click, so ActivationForm_Closing does not force an OK result when
		/// the user chose to exit.
		/// </summary>
		private bool exitRequested = false;
		/// <summary>
		/// Designer layout. The pages sit at scattered positions here because ShowPanel later
		/// undocks all of them and docks only the visible one to Fill.
		/// </summary>
		private void InitializeComponent ()
			{
			this.statusPanel = new System.Windows.Forms.Panel ();
			this.activateButton = new System.Windows.Forms.Button ();
			this.buyButton = new System.Windows.Forms.Button ();
			this.continueButton = new System.Windows.Forms.Button ();
			this.titleLabel = new System.Windows.Forms.Label ();
			this.activateLabel = new System.Windows.Forms.Label ();
			this.buyLabel = new System.Windows.Forms.Label ();
			this.statusLabel = new System.Windows.Forms.Label ();
			this.mainPanel = new System.Windows.Forms.Panel ();
			this.exitLabel = new System.Windows.Forms.Label ();
			this.exitButton = new System.Windows.Forms.Button ();
			this.keyPanel = new System.Windows.Forms.Panel ();
			this.requestButton = new System.Windows.Forms.Button ();
			this.errorLabel = new System.Windows.Forms.Label ();
			this.keyBackButton = new System.Windows.Forms.Button ();
			this.applyKeyButton = new System.Windows.Forms.Button ();
			this.pasteButton = new System.Windows.Forms.Button ();
			this.loadFileButton = new System.Windows.Forms.Button ();
			this.keyTextBox = new System.Windows.Forms.TextBox ();
			this.keyLabel = new System.Windows.Forms.Label ();
			this.successPanel = new System.Windows.Forms.Panel ();
			this.okButton = new System.Windows.Forms.Button ();
			this.licenseInfoLabel = new System.Windows.Forms.Label ();
			this.successTitleLabel = new System.Windows.Forms.Label ();
			this.machineCodePanel = new System.Windows.Forms.Panel ();
			this.machineCodeBackButton = new System.Windows.Forms.Button ();
			this.copyButton = new System.Windows.Forms.Button ();
			this.machineCodeTextBox = new System.Windows.Forms.TextBox ();
			this.machineCodeLabel = new System.Windows.Forms.Label ();
			// Layout is suspended on every container while controls are added, then resumed once
			// at the end, so layout is not recalculated for each property change.
			this.mainPanel.SuspendLayout ();
			this.keyPanel.SuspendLayout ();
			this.successPanel.SuspendLayout ();
			this.machineCodePanel.SuspendLayout ();
			this.SuspendLayout ();
			this.statusPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// The status strip is docked left at 196 pixels and is never part of the page array,
			// so it stays beside whichever page is filled in.
			this.statusPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.statusPanel.Location = new System.Drawing.Point (0, 0);
			this.statusPanel.Name = StringTable.Get(38880);
			this.statusPanel.Size = new System.Drawing.Size (196, 466);
			this.statusPanel.TabIndex = 3;
			this.activateButton.Location = new System.Drawing.Point (19, 178);
			this.activateButton.Name = StringTable.Get(38911);
			this.activateButton.Size = new System.Drawing.Size (150, 29);
			this.activateButton.TabIndex = 1;
			this.activateButton.Text = StringTable.Get(38942);
			this.activateButton.Click += new System.EventHandler (this.activateButton_Click);
			this.buyButton.Location = new System.Drawing.Point (19, 265);
			this.buyButton.Name = StringTable.Get(38975);
			this.buyButton.Size = new System.Drawing.Size (150, 29);
			this.buyButton.TabIndex = 2;
			this.buyButton.Text = StringTable.Get(38998);
			this.buyButton.Click += new System.EventHandler (this.buyButton_Click);
			// Pressing continue ends ShowDialog with OK; InitMainPanel disables this button when
			// the license is in a bad state.
			this.continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.continueButton.Location = new System.Drawing.Point (19, 99);
			this.continueButton.Name = StringTable.Get(39021);
			this.continueButton.Size = new System.Drawing.Size (150, 29);
			this.continueButton.TabIndex = 0;
			this.continueButton.Text = StringTable.Get(39052);
			this.titleLabel.Font = new System.Drawing.Font (StringTable.Get(39091), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point (15, 10);
			this.titleLabel.Name = StringTable.Get(19050);
			this.titleLabel.Size = new System.Drawing.Size (414, 36);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = StringTable.Get(39132);
			this.activateLabel.Location = new System.Drawing.Point (15, 133);
			this.activateLabel.Name = StringTable.Get(19073);
			this.activateLabel.Size = new System.Drawing.Size (411, 39);
			this.activateLabel.TabIndex = 4;
			this.activateLabel.Text = StringTable.Get(39151);
			this.activateLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.buyLabel.Location = new System.Drawing.Point (15, 220);
			this.buyLabel.Name = StringTable.Get(19104);
			this.buyLabel.Size = new System.Drawing.Size (411, 42);
			this.buyLabel.TabIndex = 4;
			// The buy and exit labels start with the same placeholder text, and InitMainPanel
			// replaces all three with text that includes userName.
			this.buyLabel.Text = StringTable.Get(39151);
			this.buyLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.statusLabel.Location = new System.Drawing.Point (15, 55);
			this.statusLabel.Name = StringTable.Get(39202);
			this.statusLabel.Size = new System.Drawing.Size (414, 41);
			this.statusLabel.TabIndex = 4;
			this.statusLabel.Text = StringTable.Get(39233);
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.mainPanel.Controls.Add (this.titleLabel);
			this.mainPanel.Controls.Add (this.statusLabel);
			this.mainPanel.Controls.Add (this.activateButton);
			this.mainPanel.Controls.Add (this.exitLabel);
			this.mainPanel.Controls.Add (this.buyLabel);
			this.mainPanel.Controls.Add (this.exitButton);
			this.mainPanel.Controls.Add (this.buyButton);
			this.mainPanel.Controls.Add (this.activateLabel);
			this.mainPanel.Controls.Add (this.continueButton);
			this.mainPanel.Location = new System.Drawing.Point (230, 27);
			this.mainPanel.Name = StringTable.Get(39296);
			this.mainPanel.Size = new System.Drawing.Size (446, 390);
			this.mainPanel.TabIndex = 5;
			this.exitLabel.Location = new System.Drawing.Point (15, 299);
			this.exitLabel.Name = StringTable.Get(19125);
			this.exitLabel.Size = new System.Drawing.Size (411, 42);
			this.exitLabel.TabIndex = 4;
			this.exitLabel.Text = StringTable.Get(39151);
			this.exitLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.exitButton.Location = new System.Drawing.Point (19, 344);
			this.exitButton.Name = StringTable.Get(39339);
			this.exitButton.Size = new System.Drawing.Size (150, 29);
			this.exitButton.TabIndex = 3;
			this.exitButton.Text = StringTable.Get(39368);
			this.exitButton.Click += new System.EventHandler (this.exitButton_Click);
			this.keyPanel.Controls.Add (this.requestButton);
			this.keyPanel.Controls.Add (this.errorLabel);
			this.keyPanel.Controls.Add (this.keyBackButton);
			this.keyPanel.Controls.Add (this.applyKeyButton);
			this.keyPanel.Controls.Add (this.pasteButton);
			this.keyPanel.Controls.Add (this.loadFileButton);
			this.keyPanel.Controls.Add (this.keyTextBox);
			this.keyPanel.Controls.Add (this.keyLabel);
			this.keyPanel.Location = new System.Drawing.Point (203, 157);
			this.keyPanel.Name = StringTable.Get(39393);
			this.keyPanel.Size = new System.Drawing.Size (446, 389);
			this.keyPanel.TabIndex = 7;
			this.requestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.requestButton.Location = new System.Drawing.Point (273, 196);
			this.requestButton.Name = StringTable.Get(39424);
			this.requestButton.Size = new System.Drawing.Size (158, 30);
			this.requestButton.TabIndex = 13;
			this.requestButton.Text = StringTable.Get(39465);
			this.requestButton.Click += new System.EventHandler (this.requestButton_Click);
			// Anchored bottom, left and right so the error text widens with the form; it is red
			// and hidden by InitKeyPanel until a message is set.
			this.errorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.errorLabel.ForeColor = System.Drawing.Color.Red;
			this.errorLabel.Location = new System.Drawing.Point (12, 229);
			this.errorLabel.Name = StringTable.Get(19248);
			this.errorLabel.Size = new System.Drawing.Size (423, 90);
			this.errorLabel.TabIndex = 10;
			this.errorLabel.Text = StringTable.Get(39508);
			this.keyBackButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.keyBackButton.Location = new System.Drawing.Point (287, 350);
			this.keyBackButton.Name = StringTable.Get(39521);
			this.keyBackButton.Size = new System.Drawing.Size (148, 27);
			this.keyBackButton.TabIndex = 5;
			this.keyBackButton.Text = StringTable.Get(39564);
			this.keyBackButton.Click += new System.EventHandler (this.keyBackButton_Click);
			this.applyKeyButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.applyKeyButton.Location = new System.Drawing.Point (11, 197);
			this.applyKeyButton.Name = StringTable.Get(39579);
			this.applyKeyButton.Size = new System.Drawing.Size (149, 29);
			this.applyKeyButton.TabIndex = 3;
			this.applyKeyButton.Text = StringTable.Get(39598);
			this.applyKeyButton.Click += new System.EventHandler (this.applyKeyButton_Click);
			this.pasteButton.Location = new System.Drawing.Point (13, 40);
			this.pasteButton.Name = StringTable.Get(39625);
			this.pasteButton.Size = new System.Drawing.Size (156, 33);
			this.pasteButton.TabIndex = 1;
			this.pasteButton.Text = StringTable.Get(39668);
			this.pasteButton.Click += new System.EventHandler (this.pasteButton_Click);
			this.loadFileButton.Location = new System.Drawing.Point (175, 40);
			this.loadFileButton.Name = StringTable.Get(39709);
			this.loadFileButton.Size = new System.Drawing.Size (132, 33);
			this.loadFileButton.TabIndex = 0;
			this.loadFileButton.Text = StringTable.Get(39740);
			this.loadFileButton.Click += new System.EventHandler (this.loadFileButton_Click);
			// Anchored on all four sides and multiline, so the key box grows in both directions as
			// the form is resized.
			this.keyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.keyTextBox.Location = new System.Drawing.Point (10, 79);
			this.keyTextBox.Multiline = true;
			this.keyTextBox.Name = StringTable.Get(19297);
			this.keyTextBox.Size = new System.Drawing.Size (421, 112);
			this.keyTextBox.TabIndex = 2;
			this.keyLabel.Location = new System.Drawing.Point (12, 8);
			this.keyLabel.Name = StringTable.Get(39775);
			this.keyLabel.Size = new System.Drawing.Size (429, 29);
			this.keyLabel.TabIndex = 4;
			this.keyLabel.Text = StringTable.Get(39794);
			this.successPanel.Controls.Add (this.okButton);
			this.successPanel.Controls.Add (this.licenseInfoLabel);
			this.successPanel.Controls.Add (this.successTitleLabel);
			this.successPanel.Location = new System.Drawing.Point (214, 117);
			this.successPanel.Name = StringTable.Get(39821);
			this.successPanel.Size = new System.Drawing.Size (464, 299);
			this.successPanel.TabIndex = 8;
			// Besides its Click handler, this DialogResult makes ShowDialog return OK when the
			// success page is confirmed.
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point (22, 50);
			this.okButton.Name = StringTable.Get(39850);
			this.okButton.Size = new System.Drawing.Size (150, 29);
			this.okButton.TabIndex = 5;
			this.okButton.Text = StringTable.Get(39881);
			this.okButton.Click += new System.EventHandler (this.okButton_Click);
			this.licenseInfoLabel.Location = new System.Drawing.Point (19, 90);
			this.licenseInfoLabel.Name = StringTable.Get(39908);
			this.licenseInfoLabel.Size = new System.Drawing.Size (409, 190);
			this.licenseInfoLabel.TabIndex = 4;
			this.licenseInfoLabel.Text = StringTable.Get(39935);
			this.successTitleLabel.Font = new System.Drawing.Font (StringTable.Get(39091), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.successTitleLabel.Location = new System.Drawing.Point (19, 11);
			this.successTitleLabel.Name = StringTable.Get(39948);
			this.successTitleLabel.Size = new System.Drawing.Size (411, 36);
			this.successTitleLabel.TabIndex = 3;
			this.successTitleLabel.Text = StringTable.Get(39132);
			this.successTitleLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.machineCodePanel.Controls.Add (this.machineCodeBackButton);
			this.machineCodePanel.Controls.Add (this.copyButton);
			this.machineCodePanel.Controls.Add (this.machineCodeTextBox);
			this.machineCodePanel.Controls.Add (this.machineCodeLabel);
			this.machineCodePanel.Location = new System.Drawing.Point (295, 10);
			this.machineCodePanel.Name = StringTable.Get(40001);
			this.machineCodePanel.Size = new System.Drawing.Size (448, 379);
			this.machineCodePanel.TabIndex = 9;
			this.machineCodeBackButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.machineCodeBackButton.Location = new System.Drawing.Point (289, 341);
			this.machineCodeBackButton.Name = StringTable.Get(40042);
			this.machineCodeBackButton.Size = new System.Drawing.Size (148, 27);
			this.machineCodeBackButton.TabIndex = 6;
			this.machineCodeBackButton.Text = StringTable.Get(39564);
			this.machineCodeBackButton.Click += new System.EventHandler (this.machineCodeBackButton_Click);
			this.copyButton.Location = new System.Drawing.Point (8, 97);
			this.copyButton.Name = StringTable.Get(40099);
			this.copyButton.Size = new System.Drawing.Size (160, 28);
			this.copyButton.TabIndex = 2;
			this.copyButton.Text = StringTable.Get(40134);
			this.copyButton.Click += new System.EventHandler (this.copyButton_Click);
			this.machineCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.machineCodeTextBox.Location = new System.Drawing.Point (7, 73);
			this.machineCodeTextBox.Name = StringTable.Get(40169);
			// Read-only so the machine code shown by InitMachineCodePanel can be selected and
			// copied but not edited.
			this.machineCodeTextBox.ReadOnly = true;
			this.machineCodeTextBox.Size = new System.Drawing.Size (428, 21);
			this.machineCodeTextBox.TabIndex = 1;
			this.machineCodeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.machineCodeLabel.Location = new System.Drawing.Point (6, 15);
			this.machineCodeLabel.Name = StringTable.Get(40196);
			this.machineCodeLabel.Size = new System.Drawing.Size (431, 51);
			this.machineCodeLabel.TabIndex = 0;
			this.machineCodeLabel.Text = StringTable.Get(40237);
			this.AutoScaleBaseSize = new System.Drawing.Size (6, 14);
			this.ClientSize = new System.Drawing.Size (834, 466);
			// All five containers are added directly to the form. Only the status strip has a
			// fixed dock, and ShowPanel docks the others.
			this.Controls.Add (this.machineCodePanel);
			this.Controls.Add (this.mainPanel);
			this.Controls.Add (this.keyPanel);
			this.Controls.Add (this.successPanel);
			this.Controls.Add (this.statusPanel);
			this.Font = new System.Drawing.Font (StringTable.Get(40481), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.Get(40496);
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringTable.Get(40537);
			// Kept on top of other windows while the activation choice is pending.
			this.TopMost = true;
			// Load picks the first page and Closing decides the dialog result; both are needed for
			// ShowActivationDialog to read a meaningful result.
			this.Load += new System.EventHandler (this.ActivationForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler (this.ActivationForm_Closing);
			this.mainPanel.ResumeLayout (false);
			this.keyPanel.ResumeLayout (false);
			this.keyPanel.PerformLayout ();
			this.successPanel.ResumeLayout (false);
			this.machineCodePanel.ResumeLayout (false);
			this.machineCodePanel.PerformLayout ();
			this.ResumeLayout (false);
		}
		/// <summary>
		/// Moves to the key entry page, which clears any earlier error and sets the request
		/// button's visibility.
		/// </summary>
		private void activateButton_Click(object sender, System.EventArgs e) {
			ShowPanel(keyPanel);
		}

		/// <summary>
		/// Releases the designer container when disposing, then lets the base form release its
		/// controls.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every page switch goes through here. The status strip is rebuilt first, then all pages
		/// are hidden and undocked so that only the chosen page fills the space left of the strip.
		/// </summary>
		private void ShowPanel(System.Windows.Forms.Panel panel) {
			UpdateStatusPanel();
			foreach (System.Windows.Forms.Panel item in panels) {
				item.Visible = false;
				item.Dock = DockStyle.None;
			}
			// Each page's text is refreshed from license just before it is shown, so the page
			// reflects a license replaced by an earlier key apply.
			if (panel == mainPanel) {
				InitMainPanel();
			}
			else if (panel == keyPanel) {
				InitKeyPanel();
			}
			else if (panel == successPanel) {
				InitSuccessPanel();
			}
			else if (panel == machineCodePanel) {
				InitMachineCodePanel();
			}
			panel.Visible = true;
			panel.Dock = DockStyle.Fill;
			// Forces the new docking to take effect at once instead of waiting for the next layout
			// pass.
			PerformLayout();
		}

		/// <summary>
		/// Asks the storage for the code identifying this machine, shown on the page the user
		/// copies from when requesting a key.
		/// </summary>
		private void InitMachineCodePanel() {
			machineCodeTextBox.Text = license.GetMachineCode();
		}

		/// <summary>
		/// Fills the main page labels with userName between string-table fragments, then shows
		/// either an error status or a welcome status.
		/// </summary>
		private void InitMainPanel() {
			titleLabel.Text = StringTable.Get(40552) + userName + StringTable.Get(37627);
			activateLabel.Text = StringTable.Get(40603) + userName + StringTable.Get(40656);
			buyLabel.Text = StringTable.Get(40818) + userName + StringTable.Get(40843);
			exitLabel.Text = StringTable.Get(40920) + userName + StringTable.Get(40937);
			// The license counts as unusable when it is invalid, locked, or past its expiration
			// date; any of these disables continue so the user must activate, buy or exit.
			if (!license.IsValid() || license.IsLocked() || DateTime.Now > license.ExpirationDate) {
				// These flags are ordinary expiry or limit states. Any Status bit outside them
				// gets a message that includes the raw Status value; otherwise a generic message
				// is shown. For example, Status TrialExpired prints the raw value outside trial
				// mode but the generic text in trial mode.
				OptionFlags allowed = OptionFlags.None | OptionFlags.Expired | OptionFlags.LimitExceeded;
				if (isTrialMode) {
					allowed |= OptionFlags.TrialExpired;
				}
				if ((license.Status & ~allowed) != 0) {
					statusLabel.Text = string.Format(StringTable.Get(41018), license.Status);
				}
				else {
					statusLabel.Text = StringTable.Get(41392);
				}
				statusLabel.ForeColor = System.Drawing.Color.Red;
				continueButton.Enabled = false;
			}
			else {
				// A usable license gets a welcome line, and continueButton keeps its current
				// Enabled state.
				statusLabel.Text = StringTable.Get(41746) + userName + StringTable.Get(41809);
			}
		}
		/// <summary>
		/// Clears any earlier error so a new attempt starts with a blank error area.
		/// </summary>
		private void InitKeyPanel() {
			keyLabel.Text = StringTable.Get(41910) + userName + StringTable.Get(41957);
			errorLabel.Visible = false;
			// The request button leads to the machine code page, so it is shown only when support
			// is enabled.
			if (supportEnabled) {
				requestButton.Visible = true;
			}
			else {
				requestButton.Visible = false;
			}
		}
		/// <summary>
		/// The owner line is shown only when the newly applied license has a non-empty Owner; with
		/// a null or empty owner the label is hidden.
		/// </summary>
		private void InitSuccessPanel() {
			successTitleLabel.Text = StringTable.Get(41972) + userName + StringTable.Get(37627);
			if (!IsEmpty(license.Owner)) {
				licenseInfoLabel.Text = StringTable.Get(42023) + license.Owner;
				licenseInfoLabel.Visible = true;
			}
			else {
				licenseInfoLabel.Visible = false;
			}
		}
		/// <summary>
		/// Rebuilds the progress bars on the left from the current license. It runs on every page
		/// switch, so the bars follow a license that was just replaced.
		/// </summary>
		private void UpdateStatusPanel() {
			// The strip is hidden when there is no key, or when the license has no limits and
			// there is no trial expiration to show. The last two tests are grouped by &&
			// precedence, so only the no-key cases short-circuit on their own.
			if (license.LicenseKey == null || license.LicenseKey == string.Empty || !license.HasLimits() && (!isTrialMode || !license.HasExpiration)) {
				statusPanel.Visible = false;
				return;
			}
			statusPanel.Visible = true;
			// The old bars are removed first so repeated page switches do not stack duplicate
			// bars.
			statusPanel.Controls.Clear();
			if (isTrialMode) {
				if (license.HasExpiration) {
					// Whole days are compared, ignoring time of day. An expiration ten days from
					// today gives 10, and a past date gives a negative value that is clamped to 0.
					System.TimeSpan span = (license.ExpirationDate).Date - DateTime.Now.Date;
					int daysLeft = span.Days;
					if (daysLeft < 0) {
						daysLeft = 0;
					}
					string text = string.Format(StringTable.Get(19595), (license.ExpirationDate).ToString(StringTable.Get(19682)), daysLeft);
					// The bar's full length is the span from start to expiration in whole days,
					// clamped to 0 if the dates are reversed.
					int totalDays = (license.ExpirationDate.Date - license.StartDate.Date).Days;
					if (totalDays < 0) {
						totalDays = 0;
					}
					ProgressBarControl dayBar = new ProgressBarControl(text, daysLeft, totalDays);
					statusPanel.Controls.Add(dayBar);
					dayBar.Dock = DockStyle.Top;
				}
			}
			// Remaining runs are maximum minus used, clamped at 0. When the result is not negative
			// it is raised by one before display.
			if (license.HasRunLimit) {
				int runsLeft = license.MaxRuns - license.RunCount;
				if (runsLeft < 0) {
					runsLeft = 0;
				}
				else {
					runsLeft++;
				}
				string runText = string.Format(StringTable.Get(19705), runsLeft, license.MaxRuns);
				ProgressBarControl runBar = new ProgressBarControl(runText, runsLeft, license.MaxRuns);
				statusPanel.Controls.Add(runBar);
				runBar.Dock = DockStyle.Top;
			}
			// Remaining days are raised by one only while below the maximum, so the bar never
			// exceeds MaxDays. With MaxDays 30: 5 used shows 26, 0 used shows 30, and 35 used
			// shows 0.
			if (license.HasDayLimit) {
				int daysRemaining = license.MaxDays - license.DaysUsed;
				if (daysRemaining < 0) {
					daysRemaining = 0;
				}
				else if (daysRemaining < license.MaxDays) {
					daysRemaining++;
				}
				string dayText = string.Format(StringTable.Get(19758), daysRemaining, license.MaxDays);
				ProgressBarControl usageBar = new ProgressBarControl(dayText, daysRemaining, license.MaxDays);
				statusPanel.Controls.Add(usageBar);
				usageBar.Dock = DockStyle.Top;
			}
			// Same rule as the day limit. With MaxInstances 3 and InstanceCount 1 the bar shows 3
			// of 3; with InstanceCount 0 it also shows 3 of 3.
			if (license.HasInstanceLimit) {
				int instancesLeft = license.MaxInstances - license.InstanceCount;
				if (instancesLeft < 0) {
					instancesLeft = 0;
				}
				else if (instancesLeft < license.MaxInstances) {
					instancesLeft++;
				}
				string instanceText = string.Format(StringTable.Get(19837), instancesLeft, license.MaxInstances);
				ProgressBarControl instanceBar = new ProgressBarControl(instanceText, instancesLeft, license.MaxInstances);
				statusPanel.Controls.Add(instanceBar);
				instanceBar.Dock = DockStyle.Top;
			}
		}
		/// <summary>
		/// Sizes the client area to the strip plus one page, 196 + 446 = 642 by 390, and sets the
		/// outer size as the minimum so the pages cannot be squeezed.
		/// </summary>
		private void ActivationForm_Load(object sender, System.EventArgs e) {
			ClientSize = new Size(statusPanel.Width + mainPanel.Width, mainPanel.Height);
			MinimumSize = Size;
			ActivationForm form = this;
			// The page array must exist before the first ShowPanel call below, because ShowPanel
			// loops over it.
			System.Windows.Forms.Panel[] allPanels = new System.Windows.Forms.Panel[4];
			allPanels[0] = keyPanel;
			allPanels[1] = mainPanel;
			allPanels[2] = successPanel;
			allPanels[3] = machineCodePanel;
			form.panels = allPanels;
			// The window title is set to userName, replacing the designer title.
			Text = userName;
			if (mode == AccessMode.Normal) {
				ShowPanel(mainPanel);
			}
			else {
				ShowPanel(keyPanel);
			}
		}
		/// <summary>
		/// Loads the whole chosen file as the key text. A cancelled dialog leaves the box
		/// unchanged, and the reader is closed even if reading fails.
		/// </summary>
		private void loadFileButton_Click(object sender, System.EventArgs e) {
			System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
			dialog.Filter = StringTable.Get(29664);
			if (dialog.ShowDialog(this) == DialogResult.OK) {
				using (System.IO.StreamReader reader = System.IO.File.OpenText(dialog.FileName)) {
					keyTextBox.Text = reader.ReadToEnd();
				}
			}
		}
		/// <summary>
		/// Pastes clipboard text into the key box with conversion allowed; when the clipboard holds
		/// no text, the cast gives null and the box ends up empty.
		/// </summary>
		private void pasteButton_Click(object sender, System.EventArgs e) {
			IDataObject data = Clipboard.GetDataObject();
			keyTextBox.Text = data.GetData(DataFormats.Text, true) as string;
		}
		/// <summary>
		/// Validates the typed key against a new storage object, so the current license stays
		/// unchanged unless validation ends with Status None. Any exception is caught and shown as
		/// its type name and message.
		/// </summary>
		private void applyKeyButton_Click(object sender, System.EventArgs e) {
			try {
				if (IsEmpty(keyTextBox.Text)) {
					errorLabel.Text = StringTable.Get(42092);
					errorLabel.Visible = true;
				}
				else if (!IsEmpty(keyTextBox.Text)) {
					errorLabel.Text = StringTable.Get(29343);
					// Pending window messages are processed so the form can repaint before
					// validation, which may take a while.
					Application.DoEvents();
					// Builds a storage of the same runtime type, which requires a public
					// parameterless constructor. It then copies product, key, store and hardware
					// settings so validation runs under the same configuration as the current
					// license.
					ITrialStorage candidate = Activator.CreateInstance(license.GetType()) as ITrialStorage;
					candidate.ProductId = license.ProductId;
					candidate.ProductVersion = license.ProductVersion;
					candidate.PublicKey = license.PublicKey;
					candidate.StorePath = license.StorePath;
					candidate.StoreKey = license.StoreKey;
					candidate.HardwareId = license.HardwareId;
					candidate.Options = license.Options;
					Stage stage = candidate.Validate(keyTextBox.Text, string.Empty);
					// Stage.First is treated as a rejected key. The message uses the storage's
					// InvalidKey error text when there is one, and falls back to a fixed
					// string-table text otherwise.
					if (stage == Stage.First) {
						string message = StringTable.Get(42244);
						Exception error = candidate.GetError(OptionFlags.InvalidKey);
						if (error != null) {
							if (!IsEmpty(error.Message)) {
								message += error.Message;
							}
							else {
								message += StringTable.Get(37136);
							}
						}
						else {
							message += StringTable.Get(37136);
						}
						errorLabel.Text = message;
						errorLabel.Visible = true;
						return;
					}
					else if (stage == Stage.Second) {
						candidate.LicenseKey = keyTextBox.Text;
					}
					// Only a clean status adopts the candidate. The old storage is released first,
					// and then the field points at the candidate, which every later page and
					// ShowActivationDialog read.
					if (candidate.Status == OptionFlags.None) {
						license.Release();
						license = candidate;
					}
					// A non-clean status lists the status name and, when available, the matching
					// error message, and leaves the user on the key page to try again.
					if (candidate.Status != OptionFlags.None) {
						string details = StringTable.Get(42297) + candidate.Status.ToString();
						Exception statusError = candidate.GetError(candidate.Status);
						if (statusError != null) {
							details += StringTable.Get(42322) + statusError.Message;
						}
						errorLabel.Text = StringTable.Get(42357) + details;
						errorLabel.Visible = true;
					}
					else {
						ShowPanel(successPanel);
					}
				}
			}
			catch (System.Exception ex) {
				errorLabel.Text = ex.GetType().ToString() + StringTable.Get(42521) + ex.Message;
				errorLabel.Visible = true;
			}
		}
		/// <summary>
		/// Returns to the main page, where InitMainPanel recomputes the status from the current
		/// license, including one just applied.
		/// </summary>
		private void keyBackButton_Click(object sender, System.EventArgs e) {
			ShowPanel(mainPanel);
		}
		private void okButton_Click(object sender, System.EventArgs e) {
			Close();
		}
		/// <summary>
		/// The flag must be set before Close so the Closing handler leaves the result alone instead
		/// of forcing OK.
		/// </summary>
		private void exitButton_Click(object sender, System.EventArgs e) {
			exitRequested = true;
			Close();
		}
		/// <summary>
		/// Any failure to open the product page is swallowed, so the dialog stays open and usable.
		/// </summary>
		private void buyButton_Click(object sender, System.EventArgs e) {
			try {
				OpenUrl(productUrl);
			}
			catch {
			}
		}
		/// <summary>
		/// Every close except the exit button is reported as OK, so closing from the title bar
		/// still lets ShowActivationDialog check the license.
		/// </summary>
		private void ActivationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if (!exitRequested) {
				DialogResult = DialogResult.OK;
			}
		}
		/// <summary>
		/// Shows the machine code page, which loads the code fresh each time it is opened.
		/// </summary>
		private void requestButton_Click(object sender, System.EventArgs e) {
			ShowPanel(machineCodePanel);
		}
		/// <summary>
		/// Puts the machine code on the clipboard as plain text.
		/// </summary>
		private void copyButton_Click(object sender, System.EventArgs e) {
			System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject(DataFormats.Text, machineCodeTextBox.Text);
			Clipboard.SetDataObject(data);
		}
		/// <summary>
		/// Returns to the key page; InitKeyPanel hides the error label again.
		/// </summary>
		private void machineCodeBackButton_Click(object sender, System.EventArgs e) {
			ShowPanel(keyPanel);
		}


		/// <summary>
		/// Treats null and zero length the same way, so callers need no separate null check.
		/// </summary>
		internal static bool IsEmpty(System.Array array) {
			if (array != null) {
				return array.Length == 0;
			}
			return true;
		}
		/// <summary>
		/// Same rule for strings: null and "" both count as empty, which is how Owner, error
		/// messages and key text are tested in this class.
		/// </summary>
		internal static bool IsEmpty(string value) {
			if (value != null) {
				return value.Length == 0;
			}
			return true;
		}
		/// <summary>
		/// Hands the URL to the shell with a string-table verb and asks for a maximized window.
		/// Errors from Process.Start reach the caller, and buyButton_Click ignores them.
		/// </summary>
		internal static void OpenUrl(string url) {
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(url, string.Empty);
			info.UseShellExecute = true;
			info.Verb = StringTable.Get(29988);
			info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
			System.Diagnostics.Process process = System.Diagnostics.Process.Start(info);
		}

		/// <summary>
		/// Returns true when the program may run. In Normal mode an unlimited license, or one with
		/// no trial expiration in trial mode, skips the dialog entirely.
		/// </summary>
		internal bool ShowActivationDialog() {
			ITrialStorage current = license;
			if (Mode == AccessMode.Normal) {
				if (!current.HasLimits() && (!isTrialMode || !current.HasExpiration)) {
					return true;
				}
			}
			OptionFlags previousStatus = current.Status;
			// The check reads the form's DialogResult, which the Closing handler sets to OK unless
			// the exit button was used.
			System.Windows.Forms.DialogResult result = ShowDialog();
			if (DialogResult != DialogResult.Cancel) {
				// Success needs, in order, a valid license, one that is not locked, and, in trial
				// mode with an expiration, a date not yet passed. Failing any of these falls
				// through to the reset below.
				if (license.IsValid()) {
					if (!license.IsLocked()) {
						if (!isTrialMode || !license.HasExpiration || DateTime.Now <= license.ExpirationDate) {
							// When a new key was applied, the replacement's state is copied into
							// the caller's original storage and saved, so the caller's reference
							// stays current.
							if (!(current.LicenseKey == license.LicenseKey)) {
								current.CopyFrom(license);
								current.Save();
							}
							return true;
						}
					}
				}
			}
			// On any failure the original storage is reset unless it is locked, and false tells
			// the caller not to continue.
			if (!current.IsLocked()) {
				current.Reset();
			}
			return false;
		}
	}
}
