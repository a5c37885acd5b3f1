// Stand-in for Labcal.SDKInterop.EasyBiometry, the fingerprint scanner's capture SDK. The finger
// on the glass is the image file named by SCANNER_IMAGE: EnrollImage hands it to the callback as
// a few live frames about 200 ms apart, then returns it as the captured image.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace Labcal.SDKInterop
{
	public static class EasyBiometry
	{
		public enum ReturnValues
		{
			Success,
			Aborted,
			DeviceNotFound
		}

		public enum FingerIDs
		{
			Unknown
		}

		public enum ImageFormats
		{
			BMP
		}

		public class Image
		{
			internal Bitmap m_oBitmap;
		}

		public class CallbackInfo
		{
			public Bitmap RotatedBitmap;
		}

		/// <summary>
		/// Called for each live frame; the callee owns the frame. Returning 0 aborts the capture.
		/// </summary>
		public delegate int EasyBiometryCallback(CallbackInfo oCallbackInfo);

		public static ReturnValues EnrollImage(out Image oImage, FingerIDs eFinger, EasyBiometryCallback oCallback, int iTimeout)
		{
			oImage = null;
			string sImage = Environment.GetEnvironmentVariable("SCANNER_IMAGE");
			if (string.IsNullOrEmpty(sImage) || !File.Exists(sImage))
				return ReturnValues.DeviceNotFound;

			Bitmap oPrint = new Bitmap(sImage);
			for (int iFrame = 0; iFrame < 5; iFrame++)
			{
				CallbackInfo oInfo = new CallbackInfo();
				oInfo.RotatedBitmap = new Bitmap(oPrint);
				if (oCallback(oInfo) == 0)
				{
					oPrint.Dispose();
					return ReturnValues.Aborted;
				}
				Thread.Sleep(200);
			}
			oImage = new Image();
			oImage.m_oBitmap = oPrint;
			return ReturnValues.Success;
		}

		public static void SaveImage(string sFile, Image oImage, ImageFormats eFormat)
		{
			oImage.m_oBitmap.Save(sFile, ImageFormat.Bmp);
		}

		public static void GetErrorMessage(ReturnValues eValue, out string sMessage)
		{
			switch (eValue)
			{
				case ReturnValues.Success:
					sMessage = "The operation succeeded.";
					break;
				case ReturnValues.Aborted:
					sMessage = "The capture was aborted.";
					break;
				default:
					sMessage = "The fingerprint scanner was not found.";
					break;
			}
		}
	}
}
