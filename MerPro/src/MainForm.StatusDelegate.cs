/*
 * Declares a private void delegate type on MainForm that takes two strings and two integers.
 */
using System.Windows.Forms;

namespace MerPro
{
	public partial class MainForm : Form
	{
		private delegate void SetStatusLabelProp(string msg1, string msg2, int progress, int max);
	}
}
