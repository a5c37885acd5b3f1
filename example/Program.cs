using System;
using System.IO;
using System.Reflection;
using MUGPDAIFImportUI;

namespace IxveRexExample
{
	/// <summary>
	/// A host's part and no more: sets each Name=Value of the command line on the plug-in, calls
	/// Display and prints what came back. Out=PATH writes ImageByteArray to that file.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] sArgs)
		{
			clsIFImportUI oImport = new IxveRex.clsIxveRex();
			string sOut = null;

			foreach (string sArg in sArgs)
			{
				string sName = sArg.Substring(0, sArg.IndexOf('='));
				string sValue = sArg.Substring(sName.Length + 1);
				if (sName == "Out")
				{
					sOut = sValue;
					continue;
				}
				PropertyInfo oProperty = typeof(clsIFImportUI).GetProperty(sName);
				object oValue = sValue;
				if (oProperty.PropertyType == typeof(string[]))
					oValue = sValue.Split(',');
				else if (oProperty.PropertyType.IsEnum)
					oValue = Enum.Parse(oProperty.PropertyType, sValue);
				else if (oProperty.PropertyType != typeof(string))
					oValue = Convert.ChangeType(sValue, oProperty.PropertyType);
				oProperty.SetValue(oImport, oValue);
			}

			bool bReturn = oImport.Display();
			Console.WriteLine(bReturn);
			Console.WriteLine("Finger: " + oImport.Finger);
			Console.WriteLine("ImageType: " + oImport.ImageType);
			byte[] bytImage = oImport.ImageByteArray;
			Console.WriteLine("ImageByteArray: " + (bytImage == null ? 0 : bytImage.Length) + " bytes");
			if (sOut != null && bytImage != null)
				File.WriteAllBytes(sOut, bytImage);
			return 0;
		}
	}
}
