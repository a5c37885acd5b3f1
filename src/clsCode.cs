namespace RENSAFENClass
{
	/// <summary>
	/// One entry of a code list, such as a finger. A combo box shows its Description.
	/// </summary>
	public class clsCode
	{
		public string C_ID = "";
		public string Code = "";
		public string Description = "";

		public override string ToString()
		{
			return Description;
		}
	}
}
