namespace IxveRex
{
	partial class frmFingerImport
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.Timer1 = new System.Windows.Forms.Timer();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.cboFinger = new System.Windows.Forms.ComboBox();
			this.btnAction = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblFingerPrompt = new System.Windows.Forms.Label();
			this.TimerCapture = new System.Windows.Forms.Timer();
			this.lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Timer1
			// 
			this.Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
			// 
			// pbImage
			// 
			this.pbImage.Location = new System.Drawing.Point(85, 3);
			this.pbImage.Name = "pbImage";
			this.pbImage.Size = new System.Drawing.Size(151, 218);
			this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// cboFinger
			// 
			this.cboFinger.Location = new System.Drawing.Point(84, 227);
			this.cboFinger.Name = "cboFinger";
			this.cboFinger.Size = new System.Drawing.Size(152, 22);
			this.cboFinger.TabIndex = 12;
			this.cboFinger.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoKeyDown);
			// 
			// btnAction
			// 
			this.btnAction.Location = new System.Drawing.Point(3, 3);
			this.btnAction.Name = "btnAction";
			this.btnAction.Size = new System.Drawing.Size(76, 24);
			this.btnAction.TabIndex = 13;
			this.btnAction.Text = "Capture-F1";
			this.btnAction.Click += new System.EventHandler(this.btnAction_Click);
			this.btnAction.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoKeyDown);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(3, 33);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(76, 24);
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnOK.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoKeyDown);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(3, 197);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(76, 24);
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoKeyDown);
			// 
			// lblFingerPrompt
			// 
			this.lblFingerPrompt.Location = new System.Drawing.Point(3, 227);
			this.lblFingerPrompt.Name = "lblFingerPrompt";
			this.lblFingerPrompt.Size = new System.Drawing.Size(96, 16);
			this.lblFingerPrompt.Text = "Finger:";
			// 
			// TimerCapture
			// 
			this.TimerCapture.Tick += new System.EventHandler(this.TimerCapture_Tick);
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(9, 252);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(226, 41);
			this.lblStatus.Text = "Press the green check button to go live.";
			// 
			// frmFingerImport
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.cboFinger);
			this.Controls.Add(this.btnAction);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblFingerPrompt);
			this.Controls.Add(this.pbImage);
			this.Name = "frmFingerImport";
			this.Text = "BEU Finger Import";
			this.Load += new System.EventHandler(this.frmFingerImport_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoKeyDown);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Timer Timer1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		internal System.Windows.Forms.PictureBox pbImage;
		internal System.Windows.Forms.ComboBox cboFinger;
		internal System.Windows.Forms.Button btnAction;
		internal System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Label lblFingerPrompt;
		private System.Windows.Forms.Timer TimerCapture;
		private System.Windows.Forms.Label lblStatus;
	}
}
