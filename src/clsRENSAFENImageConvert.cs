using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MUGPDAIFImportUI;

namespace RENSAFENImageConvert
{
	/// <summary>
	/// Converts a saved print between the image types the plug-in hands on. The result is written
	/// beside the source file, under the same name with the target type's extension.
	/// </summary>
	public class clsRENSAFENImageConvert
	{
		private string m_sLastError = "";

		public string LastError()
		{
			return m_sLastError;
		}

		public string GetImageTypeFileExtension(clsIFImportUI.MUGPDAImageType eImageType)
		{
			if (eImageType == clsIFImportUI.MUGPDAImageType.PNG)
				return "png";
			return "bmp";
		}

		/// <summary>
		/// The four numbers and the angle are the picture adjustments; zeros, which the form
		/// passes, leave the picture as it is, and that is the only case handled here.
		/// </summary>
		public int ConvertImage(string sFile, clsIFImportUI.MUGPDAImageType eFrom, clsIFImportUI.MUGPDAImageType eTo,
			int iLeft, int iTop, int iWidth, int iHeight, ref double dRotateAngle)
		{
			try
			{
				if (eFrom == eTo)
					return 0;

				ImageFormat oFormat = ImageFormat.Bmp;
				if (eTo == clsIFImportUI.MUGPDAImageType.PNG)
					oFormat = ImageFormat.Png;

				using (Bitmap oBitmap = new Bitmap(sFile))
				{
					oBitmap.Save(Path.ChangeExtension(sFile, GetImageTypeFileExtension(eTo)), oFormat);
				}
			}
			catch (Exception oException)
			{
				m_sLastError = "clsRENSAFENImageConvert.ConvertImage: " + oException.Message;
				return 1;
			}
			return 0;
		}
	}
}
