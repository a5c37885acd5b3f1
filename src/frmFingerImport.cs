/*
 * Runs a modal fingerprint capture dialog. After the form loads, a one-shot timer sets up the
 * controls, fills the finger list, checks the scanner and starts a capture. The capture runs on a
 * worker thread that calls the scanner SDK and only sets flags, while a one-second UI timer polls
 * those flags to show errors, finish a cancel or display the image. Saving writes a BMP, converts
 * it to the requested format, optionally compresses it, reads the bytes back, and either hands
 * them to the caller through public fields or sends them to a database. Callers set the public
 * fields before Display and read m_bOK and the returned fields after it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Reflection;
using System.IO;
using RENSAFENClass;
using MUGPDAIFImportUI;
using RENSAFENImageConvert;
using RENSAFENHuffman;
using RENSAFENCommXML;
using RENSAFENDisplayStatus;

namespace IxveRex
{
	public partial class frmFingerImport : Form
	{
		public frmFingerImport()
		{
			InitializeComponent();

			// Base path without extension, in the assembly's directory; the code adds ".bmp", the
			// target extension, or that extension plus ".cmp" to it.
			m_sFileName = m_sPath + "RENSAFENFinger";
			// One delegate instance is kept in a field and passed to every EnrollImage call, so
			// the SDK calls back into CallbackFunc for live frames and for the cancel check.
			m_oCallback = new Labcal.SDKInterop.EasyBiometry.EasyBiometryCallback(CallbackFunc);
		}


		//----------------------------------------------------------
		private string m_sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;
		private string m_sFileName;

		/// <summary>
		/// These connection settings are copied onto the clsRENSAFENCommXML object in
		/// SaveFingerprint; they are read only when the image is not returned to the caller.
		/// </summary>
		public string m_sCommURL;
		public string m_sSQLServer;
		public string m_sDSN;
		public string m_sDBUserName;
		public string m_sDBPassword;

		/// <summary>
		/// m_sSite, m_sSI_ID and m_sUserName are passed as the first three arguments of
		/// EnrollFingerprint.
		/// </summary>
		public string m_sSite;
		public string m_sSI_ID;
		public string m_sUserName;
		public string m_sPassword;

		/// <summary>
		/// These IDs go to EnrollFingerprint in this order, after the site and user values and
		/// before the finger code.
		/// </summary>
		public string m_sTop_D_ID;
		public string m_sParent_D_ID;
		public string m_sD_ID;
		public string m_sTop_R_ID = "";
		public string m_sParent_R_ID = "";
		public string m_sR_ID = "";
		public string m_sF_ID;
		public string m_sFI_ID;

		/// <summary>
		/// When true, SaveFingerprint stores the file bytes in m_oImageByteArray and the finger
		/// code in m_sFinger instead of sending them to the database, and OK closes the dialog
		/// right after saving.
		/// </summary>
		public bool m_bReturnImageByteArrayToCaller = false;
		public byte[] m_oImageByteArray = null;
		/// <summary>
		/// Target format for conversion; its file extension comes from GetImageTypeFileExtension
		/// and names the converted file.
		/// </summary>
		public MUGPDAIFImportUI.clsIFImportUI.MUGPDAImageType m_eImageType = MUGPDAIFImportUI.clsIFImportUI.MUGPDAImageType.Bitmap;
		/// <summary>
		/// Preselects the matching code in the finger list, with "RI" used when it is empty; in
		/// return-to-caller mode it is overwritten with the code that was saved.
		/// </summary>
		public string m_sFinger;
		public bool m_bCompress;

		public bool m_bLocal;

		/// <summary>
		/// When m_bLimitFingers is set, only the first m_iNumLimitedFingers entries of
		/// m_sLimitedFingers are searched, so the count must not exceed the array length or
		/// FillFingerprintFieldLocal fails.
		/// </summary>
		public bool m_bLimitFingers;
		public string[] m_sLimitedFingers;
		public int m_iNumLimitedFingers;


		private clsRENSAFENDisplayStatus m_oRENSAFENDisplayStatus = new clsRENSAFENDisplayStatus();
		private bool m_bCameraInited = false;
		/// <summary>
		/// m_bLive, m_bError and m_bImageCaptured are written by the capture thread and read by
		/// TimerCapture_Tick on the UI thread; m_bCancelled goes the other way, from the cancel
		/// button to the SDK callback.
		/// </summary>
		private bool m_bLive = false;
		private bool m_bError = false;
		private bool m_bImageCaptured = false;
		/// <summary>
		/// Set only after a successful database send; it decides m_bOK when the dialog is closed in
		/// database mode.
		/// </summary>
		private bool m_bPrintsSaved = false;
		private bool m_bInputPanelEnabled = false;
		private bool m_bCancelled = false;
		public bool m_bOK = false;
		private Labcal.SDKInterop.EasyBiometry.Image m_oBEUImage;
		private Labcal.SDKInterop.EasyBiometry.EasyBiometryCallback m_oCallback;
		public string m_sLastError = "";
		/// <summary>
		/// Starts signalled; an AutoResetEvent lets one waiter through per Set.
		/// </summary>
		AutoResetEvent m_FreeToOperate = new AutoResetEvent(true);
		//----------------------------------------------------------
		public bool Display()
		{
			// Blocks until Close is called from OK or Cancel; the input panel state captured in
			// Load is then restored, because DisplayInit turned the panel off.
			ShowDialog();

			inputPanel1.Enabled = m_bInputPanelEnabled;

			return m_bOK;
		}

		private void frmFingerImport_Load(object sender, EventArgs e)
		{
			m_bInputPanelEnabled = inputPanel1.Enabled;

			// Init runs from a 10 ms timer instead of directly in Load, so it happens from the
			// message loop after loading has finished.
			Timer1.Interval = 10;
			Timer1.Enabled = true;
		}

		private void Timer1_Tick(object sender, EventArgs e)
		{
			// Disabled first so initialization and the automatic first capture run only once.
			Timer1.Enabled = false;

			int iRet;

			iRet = DisplayInit();
			if (iRet != 0)
			{
				MessageBox.Show(m_sLastError, Text,
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				return;
			}

			// On success, a capture starts at once, as if F1 had been pressed.
			btnAction_Click(sender, e);
		}

		//----------------------------------------------------------
		private int DisplayInit()
		{
			try
			{
				m_oRENSAFENDisplayStatus.DisplayStatus(Text, "Initializing");

				string sFinger;

				// Every early return below also hides the status window, so it never stays up
				// after a failure.
				m_bCameraInited = false;
				m_bImageCaptured = false;
				inputPanel1.Enabled = false;

				int iRet;
				iRet = DisableButtons();
				if (iRet != 0)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					return 1;
				}

				PlaceControls();

				iRet = FillFingerprintFieldLocal();
				if (iRet != 0)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					return 1;
				}
				sFinger = m_sFinger;
				// Default is "RI". If the code is not in the list, for example when limited
				// fingers leave it out, the loop finds no match and SelectedIndex stays -1.
				if (sFinger == "")
					sFinger = "RI";
				cboFinger.SelectedIndex = -1;
				foreach (clsCode oFinger in cboFinger.Items)
				{
					if (oFinger.Code == sFinger)
						cboFinger.SelectedIndex = cboFinger.Items.IndexOf(oFinger);
				}

				iRet = InitCamera();
				if (iRet != 0)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					m_sLastError = "Fingerprint Camera Initialization failed - \n\n" + m_sLastError;
					return 1;
				}

				iRet = EnableButtons();
				if (iRet != 0)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					return 1;
				}

				// btnOK stays disabled here; only a completed capture enables it in
				// TimerCapture_Tick.
				lblStatus.Text = "Press F1 to go live.";

				m_oRENSAFENDisplayStatus.HideStatus();
				return 0;
			}
			catch (Exception oException)
			{
				m_oRENSAFENDisplayStatus.HideStatus();
				m_sLastError = "frmFingerImport.DisplayInit: " + oException.Message;
				return 1;
			}
		}

		private void PlaceControls()
		{
			long lHeight;
			long lTop;

			// ClientSize.Height minus the extra height of the whole form. For example, if Height
			// were 320 with a 294 client height, the usable bottom is 294 - 26 = 268.
			lHeight = ClientSize.Height;
			lTop = 0;

			try
			{
				btnAction.Top = (int)lTop + 4;

				btnOK.Top = btnAction.Top + btnAction.Height + 4;

				// Puts the combo box above the status label, leaving room for two more combo
				// heights. With a 268 bottom and a 22 combo: 268 - 22 - 4 - 44 = 198.
				cboFinger.Top = (int)(lHeight - (this.Height - lHeight)) - cboFinger.Height - 4 - cboFinger.Height * 2;
				lblFingerPrompt.Top = cboFinger.Top;
				pbImage.Top = btnAction.Top;
				pbImage.Left = btnAction.Left + btnAction.Width + 8;
				// The picture stretches from the top button down to 8 pixels above the combo box,
				// and Cancel is aligned with its bottom edge.
				pbImage.Height = cboFinger.Top - (pbImage.Top + 8);
				btnCancel.Top = pbImage.Top + pbImage.Height - btnCancel.Height;
			
				lblStatus.Top = cboFinger.Top + cboFinger.Height + 4;
				// The status label fills the rest of the usable height below the combo box.
				lblStatus.Height = (int)(lHeight - (this.Height - lHeight)) - lblStatus.Top;
			}
			catch (Exception oException)
			{
				m_oRENSAFENDisplayStatus.HideStatus();
				MessageBox.Show("frmFingerImport.PlaceControls: " + oException.Message, Text,
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
			}
		}

		private int DisableButtons()
		{
			try
			{
				// btnOK is disabled here but is not re-enabled by EnableButtons.
				btnAction.Enabled = false;
				btnOK.Enabled = false;
				btnCancel.Enabled = false;
				cboFinger.Enabled = false;
			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.DisableButtons: " + oException.Message;
				return 1;
			}
			return 0;
		}

		private int EnableButtons()
		{
			try
			{
				// Resetting the text to "Capture-F1" is what lets DoAction start another capture;
				// the text, not only the Enabled flag, chooses the action.
				btnAction.Text = "Capture-F1";
				btnAction.Enabled = true;
				btnOK.Text = "OK";
				btnCancel.Enabled = true;
				cboFinger.Enabled = true;
			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.EnableButtons: " + oException.Message;
				return 1;
			}

			return 0;
		}

		private int InitCamera()
		{
			try
			{
				bool bModulePresent;
				Labcal.SDKInterop.SMC800API.ReturnValues rRetFingerScan;
				// Success depends only on the SDK call's return value, which also sets
				// m_bCameraInited.
				rRetFingerScan = Labcal.SDKInterop.SMC800API.IsModulePresent(Labcal.SDKInterop.SMC800API.Modules.FingerScan, out bModulePresent);
				if (rRetFingerScan != Labcal.SDKInterop.SMC800API.ReturnValues.Success)
				{
					m_sLastError = "Error initing SDK: " + rRetFingerScan.ToString();
					return 1;
				}

				m_bCameraInited = true;
			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.InitCamera: Error while initializing the camera - please reboot if the problem persists.\n\n - " + oException.Message;
				return 1;
			}
			return 0;
		}

		private int DeInitCamera()
		{
			try
			{
				// Only the flag is cleared; no SDK call is made to release the scanner.
				m_bCameraInited = false;
			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.DeInitCamera: Error while deinitializing the camera - please reboot if the problem persists.\n\n - " + oException.Message;
				return 1;
			}
			return 0;
		}

		private int FillFingerprintFieldLocal()
		{
			try
			{
				// The fixed list, C_ID 1 to 10, runs from left thumb to right little finger;
				// limiting keeps this order, whatever order m_sLimitedFingers uses.
				ArrayList cCodes = new ArrayList();
				clsCode oCode = new clsCode();

				oCode.C_ID = "1";
				oCode.Code = "LT";
				oCode.Description = "Left Thumb";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "2";
				oCode.Code = "LI";
				oCode.Description = "Left Index";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "3";
				oCode.Code = "LM";
				oCode.Description = "Left Middle";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "4";
				oCode.Code = "LR";
				oCode.Description = "Left Ring";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "5";
				oCode.Code = "LL";
				oCode.Description = "Left Little";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "6";
				oCode.Code = "RT";
				oCode.Description = "Right Thumb";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "7";
				oCode.Code = "RI";
				oCode.Description = "Right Index";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "8";
				oCode.Code = "RM";
				oCode.Description = "Right Middle";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "9";
				oCode.Code = "RR";
				oCode.Description = "Right Ring";
				cCodes.Add(oCode);

				oCode = new clsCode();
				oCode.C_ID = "10";
				oCode.Code = "RL";
				oCode.Description = "Right Little";
				cCodes.Add(oCode);

				// Only the codes among the first m_iNumLimitedFingers limited fingers are offered.
				if (m_bLimitFingers)
				{
					ArrayList cLimited = new ArrayList();
					foreach (clsCode oLimited in cCodes)
					{
						if (Array.IndexOf(m_sLimitedFingers, oLimited.Code, 0, m_iNumLimitedFingers) >= 0)
							cLimited.Add(oLimited);
					}
					cCodes = cLimited;
				}

				String sError;
				int iRet;
				// If limiting removes every code, the combo box holds only the blank entry and
				// saving is refused.
				iRet = FillCodeList(cboFinger, cCodes, out sError);
				if (iRet != 0)
				{
					m_sLastError = sError;
					return 1;
				}
			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.FillFingerprintFieldLocal: " + oException.Message;
				return 1;
			}
			return 0;
		}

		private int FillCodeList(ComboBox oComboBox, ArrayList cCodes, out string sError)
		{
			try
			{
				oComboBox.Items.Clear();

				// A blank first entry lets the list show no finger; SaveFingerprint rejects it
				// through its empty Code.
				clsCode oBlank = new clsCode();
				oBlank.C_ID = "";
				oBlank.Code = "";
				oBlank.Description = "";
				oComboBox.Items.Add(oBlank);

				foreach (clsCode oCode in cCodes)
				{
					oComboBox.Items.Add(oCode);
				}

				sError = "";
				return 0;
			}
			catch (Exception oException)
			{
				sError = "frmFingerImport.FillCodeList: " + oException.Message;
				return 1;
			}
		}

		private void btnAction_Click(object sender, EventArgs e)
		{
			try
			{
				// The Enabled check makes the F1 key, which calls this with null arguments, do
				// nothing while the button is disabled.
				if (!btnAction.Enabled)
					return;

				int iRet;
				iRet = DoAction();
				if (iRet != 0)
				{
					MessageBox.Show(m_sLastError, Text,
						MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					return;
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show("frmFingerImport.btnAction_Click: " + oException.Message, Text,
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				return;
			}
		}

		private int DoAction()
		{
			try
			{
				if (btnAction.Text == "Capture-F1")
				{
					lblStatus.Text = "Place finger on scanner.";
					// The return value is ignored; Cancel is re-enabled just below so a live
					// capture can still be stopped.
					DisableButtons();

					m_bLive = true;
					m_bError = false;
					m_bImageCaptured = false;
					btnCancel.Enabled = true;

					// EnrollImage blocks, so it runs on a worker thread. The thread only sets
					// flags, and the UI is updated from TimerCapture_Tick or through OnDrawBitmap.
					ThreadStart tsCaptureEntry = new ThreadStart(DoCapture);
					Thread tCapture = new Thread(tsCaptureEntry);
					tCapture.Start();

					TimerCapture.Interval = 1000;
					TimerCapture.Enabled = true;
				}
			}
			catch (Exception oException)
			{
				m_oRENSAFENDisplayStatus.HideStatus();
				m_sLastError = "frmFingerImport.DoAction: " + oException.Message;
				return 1;
			}
			return 0;
		}

		private void DoCapture()
		{
			// The event starts signalled, so the first capture runs at once. It is set again when
			// a capture succeeds or fails, so a later capture waits here until an earlier one has
			// ended.
			m_FreeToOperate.WaitOne();
			// m_oBEUImage is overwritten by each capture and later read by SaveImage on the UI
			// thread.
			Labcal.SDKInterop.EasyBiometry.ReturnValues rRetEnroll = Labcal.SDKInterop.EasyBiometry.EnrollImage(out m_oBEUImage, Labcal.SDKInterop.EasyBiometry.FingerIDs.Unknown, m_oCallback, 0);

			if (rRetEnroll == Labcal.SDKInterop.EasyBiometry.ReturnValues.Aborted)
			{
				m_bLive = false;
				// don't do anything - the cancel button is running the finalize code
				return;
			}

			// On failure, the error text is stored for the timer to show, because this thread must
			// not show UI.
			if (rRetEnroll != Labcal.SDKInterop.EasyBiometry.ReturnValues.Success)
			{
				// This is an unexpected error.  The callback for capture... doesn't include logic for abort on quality error
				string sErrMsg;
				Labcal.SDKInterop.EasyBiometry.GetErrorMessage(rRetEnroll, out sErrMsg);
				m_sLastError = "Capture Error (.EnrollImage): " + sErrMsg;
				m_bError = true;
				m_bLive = false;
				m_FreeToOperate.Set();
				return;
			}

			m_bLive = false;
			// m_bLive is cleared before the result flag is set. The timer re-arms while m_bLive is
			// true, so it only checks results once it is false.
			m_bImageCaptured = true;

			m_FreeToOperate.Set();
		}

		private int CallbackFunc(Labcal.SDKInterop.EasyBiometry.CallbackInfo oCallbackInfo)
		{
			// Live frames are drawn through OnDrawBitmap, which copies the bitmap on the UI
			// thread, so the frame can be disposed here as soon as it returns.
			if (oCallbackInfo.RotatedBitmap != null)
			{
				Bitmap bitmap = oCallbackInfo.RotatedBitmap;
				OnDrawBitmap(pbImage, bitmap);
				bitmap.Dispose();
				bitmap = null;
			}

			// Returns 0 once Cancel has set m_bCancelled and 1 otherwise; DoCapture treats an
			// Aborted result from EnrollImage as the cancel path.
			if (m_bCancelled)
				return 0;
			else
				return 1;
		}

		private void TimerCapture_Tick(object sender, EventArgs e)
		{
			// Runs once a second and re-arms only while capture is live. Otherwise it handles one
			// outcome in priority order: error, then cancel, then captured image.
			TimerCapture.Enabled = false;

			if (m_bLive)
			{
				TimerCapture.Enabled = true;
				return;
			}

			if (m_bError)
			{
				MessageBox.Show(m_sLastError, Text);
				lblStatus.Text = "";
				EnableButtons();
				return;
			}

			if (m_bCancelled)
			{
				// By now m_bLive is false, so this call takes the closing branch of
				// btnCancel_Click instead of only setting the flag again.
				btnCancel_Click(sender, e);
				lblStatus.Text = "";
				return;
			}

			if (m_bImageCaptured)
			{
				// show the captured image to the user and prompt them with the option 
				// to capture again or to do the work that needs to be done when the OK button is clicked
				Labcal.SDKInterop.EasyBiometry.SaveImage(m_sFileName + ".bmp", m_oBEUImage, Labcal.SDKInterop.EasyBiometry.ImageFormats.BMP);

				// the image is reloaded from the saved file for display
				Bitmap bitmap = new Bitmap(m_sFileName + ".bmp");
				OnDrawBitmap(pbImage, bitmap);
				bitmap.Dispose();
				bitmap = null;

				EnableButtons();
				lblStatus.Text = "Press the green check button to accept the fingerprint, or press F1 to retake.";
				// In database mode, the button reads "Save" until the database send succeeds,
				// after which btnOK_Click renames it "OK" so the next press closes.
				if (m_bReturnImageByteArrayToCaller)
					btnOK.Text = "OK";
				else
					btnOK.Text = "Save";
				btnOK.Enabled = true;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// The Enabled check keeps the Return key from saving before an image has been
				// captured.
				if (!btnOK.Enabled)
					return;

				int iRet;

				if (m_bReturnImageByteArrayToCaller && !m_bImageCaptured)
				{
					MessageBox.Show("Please capture a fingerprint or click Cancel.", Text,
						MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					return;
				}

				// In return-to-caller mode, one press saves and closes with m_bOK true; a failed
				// save keeps the dialog open.
				if (m_bReturnImageByteArrayToCaller && m_bImageCaptured)
				{
					iRet = SaveFingerprint();
					if (iRet != 0)
					{
						MessageBox.Show(m_sLastError, Text,
							MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
						return;
					}

					iRet = DeInitCamera();
					if (iRet != 0)
					{
						MessageBox.Show(m_sLastError, Text,
							MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					}

					m_bOK = true;
					Close();
					return;
				}

				// Reached only in database mode after a successful save; m_bOK reports whether any
				// print reached the database.
				if (btnOK.Text == "OK")
				{
					iRet = DeInitCamera();
					if (iRet != 0)
					{
						MessageBox.Show(m_sLastError, Text,
							MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					}

					m_bOK = m_bPrintsSaved;
					Close();
					return;
				}

				iRet = SaveFingerprint();
				if (iRet != 0)
				{
					MessageBox.Show(m_sLastError, Text,
						MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					return;
				}
				btnOK.Text = "OK";
			}
			catch (Exception oException)
			{
				MessageBox.Show("frmFingerImport.btnOK_Click: " + oException.Message, Text,
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				return;
			}
		}

		private int SaveFingerprint()
		{
			// Steps run in a fixed order: validate the finger, clear the old output, write the
			// BMP, convert, optionally compress, then read the bytes and return them or send them.
			clsRENSAFENImageConvert oRENSAFENImageConvert = new clsRENSAFENImageConvert();
			String sExtension;
			FileStream fs;
			Byte[] bytImage;
			clsRENSAFENCommXML oComm;
			clsRENSAFENHuffman oRENSAFENHuffman = new clsRENSAFENHuffman();
			clsCode oFinger;
			int iRetVal;
			double dRotateAngle = 0;
			// sLastFunction labels the current step so the catch message shows where an exception
			// happened, for example "(read)".
			string sLastFunction = "begin";

			try
			{
				oFinger = (clsCode)cboFinger.SelectedItem;
				if (oFinger == null)
				{
					m_sLastError = "Select the finger being printed.";
					cboFinger.Focus();
					return 1;
				}
				if (oFinger.Code == "")
				{
					m_sLastError = "Select the finger being printed.";
					cboFinger.Focus();
					return 1;
				}

				sExtension = oRENSAFENImageConvert.GetImageTypeFileExtension(m_eImageType);
				sLastFunction = "extension check";
				// A previous converted file is deleted first, so the existence check after
				// conversion cannot pass on a stale file; the BMP is skipped because
				// WriteCameraImageToFile rewrites it.
				if (sExtension.ToUpper() != "BMP" && File.Exists(m_sFileName + "." + sExtension))
				{
					File.Delete(m_sFileName + "." + sExtension);
				}

				m_oRENSAFENDisplayStatus.DisplayStatus(Text, "Saving Image");

				iRetVal = WriteCameraImageToFile();
				if (iRetVal != 0)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					return 1;
				}

				m_oRENSAFENDisplayStatus.DisplayStatus(Text, "Processing Image");
				// Conversion always starts from the BMP written just above, whatever format was
				// requested.
				iRetVal = oRENSAFENImageConvert.ConvertImage(m_sFileName + ".bmp", clsIFImportUI.MUGPDAImageType.Bitmap, m_eImageType, 0, 0, 0, 0, ref dRotateAngle);
				if (iRetVal != 0)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					m_sLastError = oRENSAFENImageConvert.LastError();
					return 1;
				}
				if (File.Exists(m_sFileName + "." + sExtension) == false)
				{
					m_oRENSAFENDisplayStatus.HideStatus();
					m_sLastError = sExtension + " conversion failed.  " + sExtension + " file does not exist.";
					return 1;
				}

				if (m_bCompress)
				{
					m_oRENSAFENDisplayStatus.DisplayStatus(Text, "Compressing Image");
					// The compressed file keeps the full name and adds ".cmp", for example
					// RENSAFENFinger.bmp.cmp.
					iRetVal = oRENSAFENHuffman.EncodeFile(m_sFileName + "." + sExtension, m_sFileName + "." + sExtension + ".cmp");
					if (iRetVal != 0)
					{
						m_oRENSAFENDisplayStatus.HideStatus();
						m_sLastError = oRENSAFENHuffman.LastError();
						return 1;
					}
					if (File.Exists(m_sFileName + "." + sExtension + ".cmp") == false)
					{
						m_oRENSAFENDisplayStatus.HideStatus();
						m_sLastError = "Image Compression failed.  Compressed file does not exist.";
						return 1;
					}
				}

				// Get physical file size and open an input stream
				if (m_bCompress)
					fs = new FileStream(m_sFileName + "." + sExtension + ".cmp", FileMode.Open, FileAccess.Read);
				else
					fs = new FileStream(m_sFileName + "." + sExtension, FileMode.Open, FileAccess.Read);
				sLastFunction = "new byte";
				bytImage = new Byte[fs.Length];

				sLastFunction = "read";
				// The whole file is read with a single Read call into a buffer sized to the stream
				// length.
				fs.Read(bytImage, 0, (int)fs.Length);

				sLastFunction = "close";
				fs.Close();

				if (m_bReturnImageByteArrayToCaller)
				{
					m_oImageByteArray = bytImage;
					m_sFinger = oFinger.Code;
				}
				if (m_bReturnImageByteArrayToCaller == false)
				{
					m_oRENSAFENDisplayStatus.DisplayStatus(Text, "Sending Print to Database");
					oComm = new clsRENSAFENCommXML();
					oComm.CommURL = m_sCommURL;
					oComm.SQLServer = m_sSQLServer;
					oComm.DSN = m_sDSN;
					oComm.DBUserName = m_sDBUserName;
					oComm.DBPassword = m_sDBPassword;
					iRetVal = oComm.EnrollFingerprint(m_sSite, m_sSI_ID, m_sUserName,
						m_sTop_D_ID, m_sParent_D_ID, m_sD_ID,
						m_sTop_R_ID, m_sParent_R_ID, m_sR_ID,
						m_sF_ID, m_sFI_ID, oFinger.Code, sExtension, bytImage);
					if (iRetVal != 0)
					{
						m_oRENSAFENDisplayStatus.HideStatus();
						m_sLastError = oComm.LastError();
						return 1;
					}
					m_bPrintsSaved = true;
				}

				m_oRENSAFENDisplayStatus.HideStatus();
				return 0;

			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.SaveFingerprint (" + sLastFunction + "): " + oException.Message;
				return 1;
			}
		}

		private int WriteCameraImageToFile()
		{
			try
			{
				// An old BMP is deleted before the SDK writes the current captured image to the
				// same name.
				if (File.Exists(m_sFileName + ".bmp"))
				{
					File.Delete(m_sFileName + ".bmp");
				}
				Labcal.SDKInterop.EasyBiometry.SaveImage(m_sFileName + ".bmp", m_oBEUImage, Labcal.SDKInterop.EasyBiometry.ImageFormats.BMP);
			}
			catch (Exception oException)
			{
				m_sLastError = "frmFingerImport.WriteCameraImageToFile: " + oException.Message;
				return 1;
			}
			return 0;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			try
			{
				if (!btnCancel.Enabled)
					return;

				// During a live capture, Cancel only raises the flag: the SDK callback stops the
				// capture, and TimerCapture_Tick calls back here to close once m_bLive is false.
				if (m_bLive)
				{
					m_bCancelled = true; // tells the camera thread and the capture tick to kill themselves
				}
				else
				{
					int iRet;

					iRet = DeInitCamera();
					if (iRet != 0)
					{
						MessageBox.Show(m_sLastError, Text,
							MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					}
					// In return-to-caller mode, Cancel always reports failure; in database mode,
					// it still reports success if a print was saved earlier.
					if (m_bReturnImageByteArrayToCaller)
						m_bOK = false;
					else
						m_bOK = m_bPrintsSaved;
					Close();
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show("frmFingerImport.btnCancel_Click: " + oException.Message, Text,
					MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				return;
			}
		}

		private void DoKeyDown(object sender, KeyEventArgs e)
		{
			// Keys are sent to the button handlers, whose own Enabled checks decide whether each
			// key has any effect; those handlers do not use their arguments, so null is passed.
			if (e.KeyCode == Keys.Return)
			{
				btnOK_Click(null, null);
				return;
			}
			if (e.KeyCode == Keys.F1)
			{
				btnAction_Click(null, null);
				return;
			}
			if (e.KeyCode == Keys.Escape)
			{
				btnCancel_Click(null, null);
				return;
			}
		}

		#region Thread-safe drawing code
		/// <summary>
		/// Delegate used to re-enter OnDrawBitmap on the UI thread.
		/// </summary>
		private delegate void DrawBitmap(PictureBox i_Ctrl, Bitmap i_Bitmap);

		private void OnDrawBitmap(PictureBox i_Ctrl, Bitmap i_Bitmap)
		{
			// If the control needs marshalling, first invoke the delegate with the next create delegate object. Otherwise, draw normally
			if (this.InvokeRequired)
			{
				DrawBitmap drawB = new DrawBitmap(OnDrawBitmap);
				object[] param = {i_Ctrl, i_Bitmap};
				// Invoke is synchronous, so the copy below has been made before the caller
				// disposes its bitmap.
				this.Invoke(drawB, param);
			}
			else
			{
				// A copy is stored because callers dispose the bitmap they pass in right after
				// this returns.
				i_Ctrl.Image = new Bitmap(i_Bitmap);
			}
		}
		#endregion Thread-safe drawing code
	}
}
