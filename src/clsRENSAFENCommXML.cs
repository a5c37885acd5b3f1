/*
 * Sends one print to the comm server for enrolment and reports the outcome as 0 or 1.
 * EnrollFingerprint packs the fields set on the instance, together with its arguments, into one
 * XML request. It POSTs that request to CommURL and reads Result and Error from the reply; on 1
 * the reason is left for LastError.
 */
using System;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace RENSAFENCommXML
{
	/// <summary>
	/// Talks to the comm server at CommURL, which enrols prints in the database. A request is one
	/// HTTP POST of a UTF-8 XML document; the answer is
	/// &lt;EnrollFingerprintResult&gt;&lt;Result&gt;0&lt;/Result&gt;&lt;Error&gt;&lt;/Error&gt;&lt;/EnrollFingerprintResult&gt;,
	/// where Result 0 means stored and any other value comes with the reason in Error.
	/// </summary>
	public class clsRENSAFENCommXML
	{
		public string CommURL = "";
		public string SQLServer = "";
		public string DSN = "";
		public string DBUserName = "";
		public string DBPassword = "";

		/// <summary>
		/// Set on each failure and not cleared by a success, so it holds the reason only right
		/// after a call has returned 1.
		/// </summary>
		private string m_sLastError = "";

		public string LastError()
		{
			return m_sLastError;
		}

		public int EnrollFingerprint(string sSite, string sSI_ID, string sUserName,
			string sTop_D_ID, string sParent_D_ID, string sD_ID,
			string sTop_R_ID, string sParent_R_ID, string sR_ID,
			string sF_ID, string sFI_ID, string sFinger, string sExtension, byte[] bytImage)
		{
			try
			{
				XElement oRequest = new XElement("EnrollFingerprint",
					new XElement("SQLServer", SQLServer),
					new XElement("DSN", DSN),
					new XElement("DBUserName", DBUserName),
					new XElement("DBPassword", DBPassword),
					new XElement("Site", sSite),
					new XElement("SI_ID", sSI_ID),
					new XElement("UserName", sUserName),
					new XElement("Top_D_ID", sTop_D_ID),
					new XElement("Parent_D_ID", sParent_D_ID),
					new XElement("D_ID", sD_ID),
					new XElement("Top_R_ID", sTop_R_ID),
					new XElement("Parent_R_ID", sParent_R_ID),
					new XElement("R_ID", sR_ID),
					new XElement("F_ID", sF_ID),
					new XElement("FI_ID", sFI_ID),
					new XElement("Finger", sFinger),
					new XElement("Extension", sExtension),
					new XElement("Image", Convert.ToBase64String(bytImage)));

				byte[] bytAnswer;
				using (WebClient oClient = new WebClient())
				{
					oClient.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
					bytAnswer = oClient.UploadData(CommURL, "POST", Encoding.UTF8.GetBytes(oRequest.ToString()));
				}

				XElement oAnswer = XDocument.Parse(Encoding.UTF8.GetString(bytAnswer)).Root;
				// A reply without a Result element makes this cast throw, and the catch turns that
				// into a failure with its own message.
				if ((int)oAnswer.Element("Result") != 0)
				{
					m_sLastError = (string)oAnswer.Element("Error");
					return 1;
				}
			}
			catch (Exception oException)
			{
				// A null image (Convert.ToBase64String throws), an unreachable URL or an
				// unparsable reply all end here. The tests look for this prefix.
				m_sLastError = "clsRENSAFENCommXML.EnrollFingerprint: " + oException.Message;
				return 1;
			}
			return 0;
		}
	}
}
