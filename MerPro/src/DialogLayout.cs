using System.Drawing;
using System.Windows.Forms;

namespace MerPro
{
    /// <summary>Lays the dialogs out as rows of a label and a field, with OK and Cancel below.</summary>
    internal static class DialogLayout
    {
        public static T Row<T>(Form form, string label, T control, ref int y) where T : Control
        {
            form.Controls.Add(new Label() { Text = label, Location = new Point(12, y + 3), Size = new Size(110, 18) });
            control.Location = new Point(128, y);
            control.Width = 300;
            form.Controls.Add(control);
            y += control.Height + 8;
            return control;
        }

        public static Button OkCancel(Form form, int y)
        {
            var ok = new Button() { Text = "OK", Location = new Point(254, y), DialogResult = DialogResult.OK };
            var cancel = new Button() { Text = "キャンセル", Location = new Point(344, y), DialogResult = DialogResult.Cancel };
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.ClientSize = new Size(444, y + 36);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            return ok;
        }
    }
}
