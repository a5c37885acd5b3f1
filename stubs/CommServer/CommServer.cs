// Stand-in for the comm server that enrols prints in the database, which can't be had here.
// Started as CommServer.exe PREFIX FOLDER, it answers each POSTed EnrollFingerprint document by
// storing the image as FOLDER/<n>_<Finger>.<Extension> and a tab-separated line of its IDs in
// FOLDER/prints.txt.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace CommServer
{
	public static class Program
	{
		private static readonly string[] s_sIDs = { "Site", "SI_ID", "UserName", "Top_D_ID", "Parent_D_ID",
			"D_ID", "Top_R_ID", "Parent_R_ID", "R_ID", "F_ID", "FI_ID" };

		public static void Main(string[] sArgs)
		{
			string sFolder = sArgs[1];
			string sList = Path.Combine(sFolder, "prints.txt");
			Directory.CreateDirectory(sFolder);
			int iStored = File.Exists(sList) ? File.ReadAllLines(sList).Length : 0;

			HttpListener oListener = new HttpListener();
			oListener.Prefixes.Add(sArgs[0]);
			oListener.Start();
			Console.WriteLine("Listening on " + sArgs[0] + ", storing in " + sFolder);

			while (true)
			{
				HttpListenerContext oContext = oListener.GetContext();
				string sResult = "0";
				string sError = "";
				try
				{
					XElement oRequest = XDocument.Load(oContext.Request.InputStream).Root;
					string sFinger = (string)oRequest.Element("Finger");
					byte[] bytImage = Convert.FromBase64String((string)oRequest.Element("Image") ?? "");
					if (string.IsNullOrEmpty(sFinger) || bytImage.Length == 0)
						throw new InvalidDataException("Finger or Image is empty.");

					string sFile = (iStored + 1) + "_" + sFinger + "." + (string)oRequest.Element("Extension");
					File.WriteAllBytes(Path.Combine(sFolder, sFile), bytImage);
					StringBuilder sbLine = new StringBuilder(sFile);
					foreach (string sID in s_sIDs)
						sbLine.Append('\t').Append((string)oRequest.Element(sID));
					File.AppendAllText(sList, sbLine + Environment.NewLine);
					iStored++;
					Console.WriteLine("Stored " + sbLine);
				}
				catch (Exception oException)
				{
					sResult = "1";
					sError = oException.Message;
					Console.WriteLine("Refused: " + sError);
				}

				byte[] bytAnswer = Encoding.UTF8.GetBytes(new XElement("EnrollFingerprintResult",
					new XElement("Result", sResult), new XElement("Error", sError)).ToString());
				oContext.Response.ContentType = "text/xml; charset=utf-8";
				oContext.Response.OutputStream.Write(bytAnswer, 0, bytAnswer.Length);
				oContext.Response.Close();
			}
		}
	}
}
