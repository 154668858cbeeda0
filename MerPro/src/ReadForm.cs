using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MerPro
{
    /// <summary>Picks an Excel file and a folder under DataPath, an existing one or a new one that OK creates.</summary>
    public class ReadForm : Form
    {
        private readonly TextBox textFile = new TextBox();
        private readonly ComboBox comboFolder = new ComboBox();

        public ReadForm()
        {
            Text = "商品追加";
            int y = 12;
            DialogLayout.Row(this, "Excelファイル", textFile, ref y).Width = 220;
            var buttonBrowse = new Button() { Text = "参照", Location = new Point(354, 11) };
            Controls.Add(buttonBrowse);
            DialogLayout.Row(this, "フォルダ", comboFolder, ref y);
            Button buttonOk = DialogLayout.OkCancel(this, y);
            // Mono closes the dialog as soon as the button sets DialogResult, so select() sets it.
            buttonOk.DialogResult = DialogResult.None;
            buttonOk.Click += (s, e) => select();
            buttonBrowse.Click += (s, e) => browse();
        }

        public string DataPath { get; set; }
        public string SelectFileName { get { return textFile.Text; } set { textFile.Text = value; } }
        public string SelectFolder { get { return comboFolder.Text.Trim(); } set { comboFolder.Text = value; } }

        public List<string> Folders
        {
            set
            {
                comboFolder.Items.Clear();
                comboFolder.Items.AddRange(value.ToArray());
            }
        }

        private void browse()
        {
            using (var f = new OpenFileDialog() { Filter = "Excel (*.xlsx;*.xls)|*.xlsx;*.xls" })
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    textFile.Text = f.FileName;
                }
            }
        }

        /// <summary>Keeps the dialog open until the file exists and the folder has a name.</summary>
        private void select()
        {
            if (!File.Exists(SelectFileName) || SelectFolder.Length == 0 || SelectFolder.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show("Excelファイルとフォルダを指定してください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            Directory.CreateDirectory(Path.Combine(DataPath, SelectFolder));
            DialogResult = DialogResult.OK;
        }
    }
}
