/*
 * A fixed, centred about box that shows Application.ProductVersion and a one-line description,
 * closed by OK or Enter.
 */
using System.Windows.Forms;

namespace SoldeVio
{
	public class about_form : Form
	{
		public about_form()
		{
			Text = "SoldeVioについて";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(260, 100);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(new Label { Text = "SoldeVio " + Application.ProductVersion + "\r\nRubyスクリプトのランチャー", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
			// The button is added after the Fill label, so it is docked first and the label fills
			// only the space above it.
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
