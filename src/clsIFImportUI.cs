/*
 * Declares what a host sets on the import plug-in, the Display call that runs it, and what it
 * reads back; Program.cs fills these properties by name through reflection.
 */
namespace MUGPDAIFImportUI
{
	/// <summary>
	/// The import plug-in's interface: the host sets the properties, calls Display, then reads
	/// ImageByteArray, ImageType and Finger back.
	/// </summary>
	public interface clsIFImportUI
	{
		enum MUGPDAImageType
		{
			Bitmap,
			PNG
		}

		string CommURL { get; set; }
		string SQLServer { get; set; }
		string DSN { get; set; }
		string DBUserName { get; set; }
		string DBPassword { get; set; }
		string Site { get; set; }
		string SI_ID { get; set; }
		string UserName { get; set; }
		string Password { get; set; }
		string Top_D_ID { get; set; }
		string Parent_D_ID { get; set; }
		string D_ID { get; set; }
		string Top_R_ID { get; set; }
		string Parent_R_ID { get; set; }
		string R_ID { get; set; }
		string F_ID { get; set; }
		string FI_ID { get; set; }
		string Finger { get; set; }
		MUGPDAImageType ImageType { get; set; }
		byte[] ImageByteArray { get; set; }
		bool ReturnImageByteArrayToCaller { get; set; }
		bool Compress { get; set; }
		bool Local { get; set; }
		bool KeepAlive { get; set; }
		bool LimitFingers { get; set; }
		/// <summary>
		/// Program.cs splits its value on commas; with LT,RT,RI and NumLimitedFingers 2 the form
		/// offers a blank entry, Left Thumb and Right Thumb.
		/// </summary>
		string[] LimitedFingers { get; set; }
		int NumLimitedFingers { get; set; }

		/// <summary>
		/// The tests get true after OK, and false after Cancel or after the form is closed.
		/// </summary>
		bool Display();
		int DeInit();
	}
}
