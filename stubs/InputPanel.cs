// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handheld's soft keyboard, which a
// desktop does not have: it only keeps the Enabled flag the form saves and restores.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public bool Enabled { get; set; }
	}
}
