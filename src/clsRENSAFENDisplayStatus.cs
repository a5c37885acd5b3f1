using System.Drawing;
using System.Windows.Forms;

namespace RENSAFENDisplayStatus
{
	/// <summary>
	/// A small window that tells the user what the form is busy with. The work goes on
	/// synchronously on the UI thread, so the window is painted before DisplayStatus returns.
	/// </summary>
	public class clsRENSAFENDisplayStatus
	{
		private Form m_oForm;
		private Label m_oLabel;
		private Control m_oFocused;

		public void DisplayStatus(string sCaption, string sMessage)
		{
			if (m_oForm == null || m_oForm.IsDisposed)
			{
				m_oForm = new Form();
				m_oForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				m_oForm.ControlBox = false;
				m_oForm.ShowInTaskbar = false;
				m_oForm.TopMost = true;
				m_oForm.StartPosition = FormStartPosition.CenterScreen;
				m_oForm.ClientSize = new Size(200, 50);
				m_oLabel = new Label();
				m_oLabel.Dock = DockStyle.Fill;
				m_oLabel.TextAlign = ContentAlignment.MiddleCenter;
				m_oForm.Controls.Add(m_oLabel);
			}
			if (!m_oForm.Visible)
				m_oFocused = Form.ActiveForm == null ? null : Form.ActiveForm.ActiveControl;
			m_oForm.Text = sCaption;
			m_oLabel.Text = sMessage;
			m_oForm.Show();
			m_oForm.Refresh();
		}

		public void HideStatus()
		{
			if (m_oForm == null || !m_oForm.Visible)
				return;
			m_oForm.Hide();
			// The window took the focus when it was shown; the control that had it gets it back.
			if (m_oFocused != null)
				m_oFocused.Focus();
		}
	}
}
