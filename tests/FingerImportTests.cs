/*
 * Runs the import plug-in end to end under xUnit against the stub scanner and, in one test, the
 * stub comm server. Each test builds an import with NewImport and passes Display a list of Steps.
 * It then checks what the plug-in handed back. Tests run one at a time because they share the
 * SCANNER_IMAGE environment variable and the application's open-forms list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using MUGPDAIFImportUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxveRex.Tests
{
	/// <summary>
	/// Drives the plug-in as a host and a user would: Display opens the form, and a timer running
	/// in the dialog's loop takes each step once its condition holds (given the form, and the open
	/// message box or null).
	/// </summary>
	public class FingerImportTests
	{
		private class Step
		{
			public Func<frmFingerImport, Form, bool> When;
			public Action<frmFingerImport, Form> Do;
		}

		private static Step On(Func<frmFingerImport, Form, bool> fWhen, Action<frmFingerImport, Form> aDo)
		{
			return new Step { When = fWhen, Do = aDo };
		}

		/// <summary>
		/// Also requires that no message box is open, so a step that follows an error waits until
		/// the box is closed.
		/// </summary>
		private static bool Captured(frmFingerImport oForm, Form oMessage)
		{
			return oMessage == null && oForm.Controls["lblStatus"].Text.StartsWith("Press the green check button to accept");
		}

		private static void Click(frmFingerImport oForm, string sButton)
		{
			((Button)oForm.Controls[sButton]).PerformClick();
		}

		private static ComboBox Fingers(frmFingerImport oForm)
		{
			return (ComboBox)oForm.Controls["cboFinger"];
		}

		private static clsIFImportUI NewImport(bool bReturnToCaller)
		{
			// Points the stub scanner at SamplePrint.png beside the test assembly; tests that need
			// a missing or changing print overwrite the variable after this call.
			Environment.SetEnvironmentVariable("SCANNER_IMAGE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SamplePrint.png"));
			clsIFImportUI oImport = new clsIxveRex();
			oImport.ReturnImageByteArrayToCaller = bReturnToCaller;
			return oImport;
		}

		private static bool Display(clsIFImportUI oImport, params Step[] aSteps)
		{
			// Advanced by the tick handler and checked after Display returns, so it counts the
			// steps that actually ran.
			int iStep = 0;
			Stopwatch oWatch = Stopwatch.StartNew();
			System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
			oTimer.Interval = 100;
			oTimer.Tick += delegate
			{
				frmFingerImport oForm = Application.OpenForms.OfType<frmFingerImport>().FirstOrDefault();
				Form oMessage = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == "MessageBoxForm" && o.Visible);
				if (oForm == null)
					return;
				// After 30 seconds the form and any message box are closed, so Display returns and
				// the assertion below reports the shortfall rather than the test hanging.
				if (oWatch.Elapsed.TotalSeconds > 30)
				{
					if (oMessage != null)
						oMessage.Close();
					oForm.Close();
				}
				else if (iStep < aSteps.Length && aSteps[iStep].When(oForm, oMessage))
				{
					// Posted, so that a message box the step opens does not hold up the ticks.
					Step oStep = aSteps[iStep++];
					oForm.BeginInvoke((MethodInvoker)delegate { oStep.Do(oForm, oMessage); });
				}
			};
			oTimer.Start();
			// Blocks until the form closes; every tick of the timer runs inside this call.
			bool bReturn = oImport.Display();
			oTimer.Dispose();
			// Fails when a step's condition never held, for example when the 30-second limit
			// closed the form.
			Assert.Equal(aSteps.Length, iStep);
			return bReturn;
		}

		private static int FreePort()
		{
			// Port 0 makes the system pick a free port, which is read back and released so that a
			// server can listen on it.
			TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
			oListener.Start();
			int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
			oListener.Stop();
			return iPort;
		}

		[Fact]
		public void CapturedPrintIsReturnedToTheCaller()
		{
			clsIFImportUI oImport = NewImport(true);

			Assert.True(Display(oImport, On(Captured, (f, m) => Click(f, "btnOK"))));

			// RI is what comes back when the host sets no Finger.
			Assert.Equal("RI", oImport.Finger);
			Assert.Equal(clsIFImportUI.MUGPDAImageType.PNG, oImport.ImageType);
			// The returned bytes are Huffman-coded; once decoded, they start with the PNG
			// signature 0x89 'P' 'N' 'G'.
			byte[] bytPng = HuffmanTests.Decode(oImport.ImageByteArray);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytPng.Take(4).ToArray());
		}

		[Fact]
		public void PrintCanBeRetakenAfterACaptureError()
		{
			clsIFImportUI oImport = NewImport(true);
			string sSample = Environment.GetEnvironmentVariable("SCANNER_IMAGE");
			string sPrint = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
			File.Copy(sSample, sPrint);
			Environment.SetEnvironmentVariable("SCANNER_IMAGE", sPrint);
			string sError = null;

			Assert.True(Display(oImport,
				On(Captured, (f, m) =>
				{
					// With the file gone, the stub scanner reports DeviceNotFound, which the form
					// shows in a message box. The next step copies the print back before closing
					// that box, so the retake succeeds.
					File.Delete(sPrint);
					Click(f, "btnAction");
				}),
				On((f, m) => m != null, (f, m) =>
				{
					sError = f.m_sLastError;
					File.Copy(sSample, sPrint);
					m.Close();
				}),
				On((f, m) => m == null && f.Controls["btnAction"].Enabled, (f, m) => Click(f, "btnAction")),
				On(Captured, (f, m) => Click(f, "btnOK"))));

			// The form's prefix followed by the stub's text for DeviceNotFound.
			Assert.Equal("Capture Error (.EnrollImage): The fingerprint scanner was not found.", sError);
			Assert.NotNull(oImport.ImageByteArray);
		}

		[Fact]
		public void CancelWhileLiveClosesTheForm()
		{
			clsIFImportUI oImport = NewImport(true);

			Assert.False(Display(oImport,
				On((f, m) => f.Controls["lblStatus"].Text == "Place finger on scanner.", (f, m) => Click(f, "btnCancel"))));

			Assert.Null(oImport.ImageByteArray);
		}

		[Fact]
		public void AbsentScannerShowsTheInitialisationError()
		{
			clsIFImportUI oImport = NewImport(true);
			Environment.SetEnvironmentVariable("SCANNER_IMAGE", "/nonexistent/print.png");
			string sError = null;

			Assert.False(Display(oImport, On((f, m) => m != null, (f, m) =>
			{
				sError = f.m_sLastError;
				m.Close();
				f.Close();
			})));

			Assert.StartsWith("Fingerprint Camera Initialization failed", sError);
		}

		[Fact]
		public void ChosenFingerIsReturnedToTheCaller()
		{
			clsIFImportUI oImport = NewImport(true);
			oImport.Finger = "LT";
			string sDefault = null;

			// Also waits for the combo box to be enabled, since the default is read and changed
			// through it.
			Assert.True(Display(oImport, On((f, m) => Captured(f, m) && Fingers(f).Enabled, (f, m) =>
			{
				sDefault = Fingers(f).Text;
				// With no limit set, index 3 maps to LM; beyond that, the list order is not
				// checked.
				Fingers(f).SelectedIndex = 3;
				Click(f, "btnOK");
			})));

			Assert.Equal("Left Thumb", sDefault);
			Assert.Equal("LM", oImport.Finger);
		}

		[Fact]
		public void LimitedFingersAreTheOnlyChoicesAndABlankOneIsRefused()
		{
			clsIFImportUI oImport = NewImport(true);
			oImport.LimitFingers = true;
			oImport.LimitedFingers = new[] { "LT", "RT", "RI" };
			oImport.NumLimitedFingers = 2;
			string[] sOffered = null;
			string sError = null;

			Assert.True(Display(oImport,
				On(Captured, (f, m) =>
				{
					sOffered = Fingers(f).Items.Cast<object>().Select(o => o.ToString()).ToArray();
					// Presses OK with the blank first entry still selected, which the form refuses
					// with a message box.
					Click(f, "btnOK");
				}),
				On((f, m) => m != null, (f, m) =>
				{
					sError = f.m_sLastError;
					m.Close();
				}),
				On(Captured, (f, m) =>
				{
					// Index 2 is Right Thumb among the three offered entries.
					Fingers(f).SelectedIndex = 2;
					Click(f, "btnOK");
				})));

			Assert.Equal(new[] { "", "Left Thumb", "Right Thumb" }, sOffered);
			Assert.Equal("Select the finger being printed.", sError);
			Assert.Equal("RT", oImport.Finger);
		}

		[Fact]
		public void PrintIsEnrolledThroughTheCommServer()
		{
			string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string sURL = "http://127.0.0.1:" + FreePort() + "/";
			// The stub comm server runs on a background thread so it ends with the test process,
			// and it stores into a fresh temporary folder.
			Thread oServer = new Thread(() => CommServer.Program.Main(new[] { sURL, sFolder }));
			oServer.IsBackground = true;
			oServer.Start();
			// With false, the print is sent to CommURL rather than returned; the OK button reads
			// Save before enrolling and OK after.
			clsIFImportUI oImport = NewImport(false);
			oImport.CommURL = sURL;
			oImport.Site = "S1";
			oImport.D_ID = "4";
			oImport.R_ID = "7";

			Assert.True(Display(oImport,
				On((f, m) => Captured(f, m) && f.Controls["btnOK"].Text == "Save", (f, m) => Click(f, "btnOK")),
				On((f, m) => m == null && f.Controls["btnOK"].Text == "OK", (f, m) => Click(f, "btnOK"))));

			string sWorking = Path.GetDirectoryName(typeof(clsIxveRex).Assembly.Location);
			// The stored image equals the Huffman-coded file the plug-in leaves beside its
			// assembly, so the server receives the coded bytes, not the PNG.
			Assert.Equal(File.ReadAllBytes(Path.Combine(sWorking, "RENSAFENFinger.png.cmp")), File.ReadAllBytes(Path.Combine(sFolder, "1_RI.png")));
			// The file name comes first, then the eleven IDs in the server's order: Site S1 first,
			// D_ID 4 sixth, R_ID 7 ninth, and the unset ones empty.
			Assert.Equal(new[] { "1_RI.png\tS1\t\t\t\t\t4\t\t\t7\t\t" }, File.ReadAllLines(Path.Combine(sFolder, "prints.txt")));
		}

		[Fact]
		public void UnreachableCommServerIsReportedAndNothingIsSaved()
		{
			clsIFImportUI oImport = NewImport(false);
			// A port that was just freed, with nothing listening on it, so the POST fails.
			oImport.CommURL = "http://127.0.0.1:" + FreePort() + "/";
			string sError = null;

			// Display returns false because the user ends with Cancel after the error.
			Assert.False(Display(oImport,
				On(Captured, (f, m) => Click(f, "btnOK")),
				On((f, m) => m != null, (f, m) =>
				{
					sError = f.m_sLastError;
					m.Close();
				}),
				On(Captured, (f, m) => Click(f, "btnCancel"))));

			Assert.StartsWith("clsRENSAFENCommXML.EnrollFingerprint: ", sError);
		}
	}
}
