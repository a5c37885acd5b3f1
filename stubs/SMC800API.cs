// Stand-in for Labcal.SDKInterop.SMC800API, the handheld's module API of the fingerprint
// scanner. The scanner is present when the image file named by SCANNER_IMAGE exists.
using System;
using System.IO;

namespace Labcal.SDKInterop
{
	public static class SMC800API
	{
		public enum Modules
		{
			FingerScan
		}

		public enum ReturnValues
		{
			Success,
			ModuleNotConnected
		}

		public static ReturnValues IsModulePresent(Modules eModule, out bool bPresent)
		{
			string sImage = Environment.GetEnvironmentVariable("SCANNER_IMAGE");
			bPresent = !string.IsNullOrEmpty(sImage) && File.Exists(sImage);
			return bPresent ? ReturnValues.Success : ReturnValues.ModuleNotConnected;
		}
	}
}
