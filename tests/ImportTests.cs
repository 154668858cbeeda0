using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MerPro;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests
{
    public class ImportTests
    {
        /// <summary>A sheet in the README's template: a header row, then one item a row.</summary>
        public static string Sheet(string folder, params string[][] rows)
        {
            // Builds a one-sheet workbook in the test folder. Row 0 holds only a header cell, so
            // each row in rows becomes a data row starting at row 1.
            IWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("商品");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("在庫");
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    int number;
                    // Column 13 holds the price. It is written as a numeric cell when it parses,
                    // because the import reads it as a number; every other column is written as
                    // text.
                    if (c == 13 && int.TryParse(rows[r][c], out number)) row.CreateCell(c).SetCellValue(number);
                    else row.CreateCell(c).SetCellValue(rows[r][c]);
                }
            }
            // The file name is always the same, so a second call in the same folder overwrites the
            // first workbook.
            string file = Path.Combine(folder, "items.xlsx");
            using (var stream = new FileStream(file, FileMode.Create))
            {
                book.Write(stream);
            }
            return file;
        }

        public static string[] Row(string stock, string name, string category3, string price, string picture)
        {
            // Positions in this array are column indexes in the sheet: 0 stock, 1 name, 5 third
            // category, 13 price, 14 picture file.
            return new[] { stock, name, "説明です。", "本・音楽・ゲーム", "本", category3, "", "", "目立った傷や汚れなし",
                "送料込み(出品者負担)", "ゆうメール", "東京都", "2~3日で発送", price, picture };
        }

        public static void Import(MainForm form, string file, string folder)
        {
            // The answer is queued before the click, so the dialog opened by buttonItemAdd_Click
            // finds it.
            Stand.WhenShown<ReadForm>(f => { f.SelectFileName = file; f.SelectFolder = folder; });
            form.Call("buttonItemAdd_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void ImportChecksEachRowAndTheItemsAreEditedDeletedAndThereAfterARestart()
        {
            Stand.Mercari();
            string data = Stand.TempFolder();
            string folder = Stand.TempFolder();
            Stand.Picture(folder, "a.png");
            // Gives a .png name to bytes that are not an image, to drive the conversion-failure
            // message.
            File.WriteAllText(Path.Combine(folder, "bad.png"), "no picture");
            string file = Sheet(folder,
                Row("○", "文庫本 5冊", "文学/小説", "600", "a.png"),
                Row("×", "在庫なし", "文学/小説", "600", "a.png"),
                Row("○", new string('長', 41), "文学/小説", "600", "a.png"),
                Row("○", "安い本", "漫画", "200", "a.png"),
                Row("○", "不明な本", "不明", "600", "a.png"),
                Row("○", "画像なし", "漫画", "600", "none.png"),
                Row("○", "壊れた画像", "漫画", "600", "bad.png"));
            using (MainForm form = Stand.Form(data))
            {
                var seen = new List<string>();
                using (Timer answer = Stand.AnswerMessageBoxes(seen))
                {
                    Stand.WhenShown<ReadForm>(f => f.SelectFileName = file);
                    // This answer applies only once one message box has been answered. The first
                    // showing therefore gets a file and no folder, which raises the warning
                    // asserted below.
                    Stand.WhenShown<ReadForm>(f => f.SelectFolder = "本", when: () => seen.Count == 1);
                    form.Call("buttonItemAdd_Click", null, EventArgs.Empty);
                }
                Assert.Equal(new[] { "Excelファイルとフォルダを指定してください。" }, seen);
                Assert.True(form.Get<Button>("buttonItemEdit").Enabled && form.Get<Button>("buttonItemDelete").Enabled);
                var items = form.Get<BindingList<MercariItem>>("listMercari");
                // The row marked × is left out. Rows with validation errors are still imported and
                // carry a Message.
                Assert.Equal(new[] { "文庫本 5冊", new string('長', 41), "安い本", "不明な本", "画像なし", "壊れた画像" }, items.Select(i => i.Name));
                Assert.Equal("", items[0].Message);
                Assert.Equal("211", items[0].CategoryId);
                // Imported pictures are copied into a subfolder of the data folder, named after
                // the chosen folder, and converted to .jpg.
                Assert.Equal(Path.Combine(data, "本"), Path.GetDirectoryName(items[0].Image1));
                Assert.Equal(".jpg", Path.GetExtension(items[0].Image1));
                Assert.Equal("商品名は40文字以内です。\r\n", items[1].Message);
                Assert.Equal("価格が安すぎます。\r\n", items[2].Message);
                Assert.Equal("カテゴリIDが見つかりません。\r\n", items[3].Message);
                // A picture named in the sheet but absent from the folder yields two lines, one
                // for each check.
                Assert.Equal("画像1がありません。\r\n画像1が見つかりません。\r\n", items[4].Message);
                Assert.Equal("画像が変換できません。\r\n", items[5].Message);

                form.Get<TabControl>("tabControl1").SelectedIndex = 1;
                form.Get<TabControl>("tabControl1").SelectedIndex = 0;
                var painted = new DataGridViewCellStyle();
                // Row 1, column 5 is the 41-character name row, which has a Message, so its cell
                // is painted red.
                form.Call("dataGridView1_CellPainting", null, new DataGridViewCellPaintingEventArgs(form.Get<DataGridView>("dataGridView1"), null, Rectangle(), Rectangle(), 1, 5, DataGridViewElementStates.None, null, null, "", painted, null, DataGridViewPaintParts.None));
                Assert.Equal(System.Drawing.Color.Red, painted.ForeColor);

                form.Get<CheckBox>("checkBoxAll1").Checked = true;
                Assert.All(items, i => Assert.True(i.Selected));
                form.Get<CheckBox>("checkBoxAll1").Checked = false;
                // After this delete the list is 文庫本, 長…, 安い本, 壊れた画像, so items[2] below is the
                // 200-yen item.
                items[3].Selected = items[4].Selected = true;
                form.Call("buttonItemDelete_Click", null, EventArgs.Empty);
                items[2].Selected = true;
                // Raising the price from 200 to 450 clears the "too cheap" message when the edit
                // is applied.
                Stand.WhenShown<DetailForm>(f => f.Get<NumericUpDown>("numericPrice").Value = 450);
                form.Call("buttonItemEdit_Click", null, EventArgs.Empty);
                Assert.Equal("", items[2].Message);
            }
            // A new form on the same data folder must reload the folder choice, the edited list
            // and the price, but not the selection.
            using (MainForm form = Stand.Form(data))
            {
                Assert.Equal("本", form.Get<ComboBox>("comboFolder").Text);
                var items = form.Get<BindingList<MercariItem>>("listMercari");
                Assert.Equal(new[] { "文庫本 5冊", new string('長', 41), "安い本", "壊れた画像" }, items.Select(i => i.Name));
                Assert.Equal(450, items[2].Price);
                Assert.All(items, i => Assert.False(i.Selected));
            }
        }

        private static System.Drawing.Rectangle Rectangle()
        {
            return new System.Drawing.Rectangle(0, 0, 100, 20);
        }
    }
}
