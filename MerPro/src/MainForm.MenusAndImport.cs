/*
 * Loads the shipping-payer master list over HTTP, handles the main menu commands and turns
 * spreadsheet rows into listing items. Handlers that change accounts, automatic-listing settings
 * or the item list first compare the reserve button's caption with 予約中止, and while it matches they
 * only show a notice. The id lookups map display names on a MercariItem to master-list ids by a
 * first-match linear scan, and return an empty string when nothing matches (null for size). Import
 * reads an Excel sheet, converts each image through MercariApi, validates each row with
 * checkMercari and saves the whole list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Codeplex.Data;
using System.Linq;
using System.Text;
using System.Net;

namespace MerPro
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Replaces listShippingPayer with the rows of a downloaded JSON array; a network failure
        /// is only logged and keeps the old list, and a row whose fields fail to convert is logged
        /// and skipped while the other rows are still added.
        /// </summary>
        private void getShippingPayer() {
            string url = "https://www.mercari.com/jp/masters/" + "shipping_payers/ja_JP.json";
            string file_content = "";

            try {
                using (WebClient wc = new WebClient()) {
                    byte[] bytes = wc.DownloadData(url);
                    // The body is decoded as UTF-8 whatever charset the server declares.
                    file_content = Encoding.UTF8.GetString(bytes);
                }
                Log.Logger.Info(url);
            } catch (Exception ex) {
                Log.Logger.Error(ex.Message);
            }

            // A failed download leaves file_content empty, so the list stays unchanged.
            if (string.IsNullOrEmpty(file_content)) {
                return;
            }
            dynamic result = DynamicJson.Parse(file_content, Encoding.UTF8);
            if (result != null) {
                // The list is cleared only after parsing has produced a result, so the names
                // getShippingPayerId matches against come from one download.
                listShippingPayer.Clear();
                foreach (dynamic row in result) {
                    try {
                        ShippingPayer payer = new ShippingPayer();
                        payer.Id = (int)row.id;
                        // DateTime.Parse uses the current culture and throws on an unparseable
                        // value, which the per-row catch turns into a skipped row.
                        payer.Created = DateTime.Parse(row.created);
                        payer.Updated = DateTime.Parse(row.updated);
                        payer.Name = (string)row.name;
                        payer.Code = (string)row.code;
                        // display_order is kept as text, not converted to a number.
                        payer.DisplayOrder = (string)row.display_order;
                        listShippingPayer.Add(payer);
                    } catch (Exception ex) {
                        Log.Logger.Error(ex.Message);
                    }
                }
            }
        }

        private void getSalesFee() {
        }

        private void iD管理ToolStripMenuItem_Click(object sender, EventArgs e) {
            if (buttonSellReserve.Text == "予約中止") {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                using (AccountForm f = new AccountForm()) {
                    // The dialog gets an array rather than the list itself; listAccount is
                    // refilled from f.Accounts only when the dialog returns OK, so Cancel leaves
                    // both the list and the saved file as they were.
                    f.Accounts = listAccount.ToArray();
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        listAccount.Clear();
                        foreach (Account acc in f.Accounts) {
                            listAccount.Add(acc);
                        }
                        // Written under dataPath as Common.AccountFile right after the copy-back,
                        // so the file matches the list the dialog returned.
                        Common.Save(System.IO.Path.Combine(dataPath, Common.AccountFile), listAccount.ToList());
                    }
                }
            }
        }

        private void 商品データフォルダを開くToolStripMenuItem_Click(object sender, EventArgs e) {
            // Mono hands no folder to the desktop's opener, so there xdg-open is asked for it.
            if (Type.GetType("Mono.Runtime") != null) {
                Process.Start("xdg-open", "\"" + dataPath + "\"");
            } else {
                Process.Start(dataPath);
            }
        }

        private void ツールの終了ToolStripMenuItem_Click(object sender, EventArgs e) {
            if (buttonSellReserve.Text == "予約中止") {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                Close();
            }
        }

        /// <summary>
        /// Unlike the account, automatic-listing and import dialogs, options can be changed while
        /// reservations run.
        /// </summary>
        private void オプション設定OToolStripMenuItem_Click(object sender, EventArgs e) {
            using (OptionForm f = new OptionForm()) {
                f.Setting = setting;
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    setting = f.Setting;
                    // The stored interval is the setting times 60; a setting of 5 gives
                    // resubmitInterval 300.
                    resubmitInterval = setting.ResubmitInterval * 60;
                    Common.Save(System.IO.Path.Combine(dataPath, Common.SettingFile), setting);
                }
            }
        }

        /// <summary>
        /// AutoForm receives arrays of the folders and accounts; its DialogResult is not read and
        /// nothing is copied back here.
        /// </summary>
        private void 自動出品設定AToolStripMenuItem_Click(object sender, EventArgs e) {
            if (buttonSellReserve.Text == "予約中止") {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                using (AutoForm f = new AutoForm()) {
                    f.Setting = setting;
                    f.DataPath = dataPath;
                    f.Folders = listFolder.ToArray();
                    f.Accounts = listAccount.ToArray();
                    f.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The dialog's result makes no difference; the OK branch is empty.
        /// </summary>
        private void バージョン情報AToolStripMenuItem_Click(object sender, System.EventArgs e) {
            using (AboutBox f = new AboutBox()) {
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                }
            }
        }
        /// <summary>
        /// Each non-empty status text is written to the log at Info level; clearing the label logs
        /// nothing.
        /// </summary>
        private void toolStripStatusLabel1_TextChanged(object sender, EventArgs e) {
            if (toolStripStatusLabel1.Text.Length > 0) {
                Log.Logger.Info(toolStripStatusLabel1.Text);
            }
        }
        /// <summary>
        /// Validates one item and appends one line per finding to its Message; the returned value
        /// stays true, so callers learn of problems only through Message. newer is true for an item
        /// that has not yet been added to listMercari.
        /// </summary>
        private bool checkMercari(ref MercariItem mercari, bool newer) {
            bool ret = true;
            // An existing row's Message is rebuilt on every call, so repeated checks don't pile up
            // old findings; a new row keeps what the import found of its pictures.
            if (!newer) {
                mercari.Message = "";
            }
            // Limits are 40 characters for the name and 1,000 for the description, counted as
            // UTF-16 units by Length.
            if (mercari.Name.Length > 40) {
                mercari.Message += "商品名は40文字以内です。\r\n";
            }
            if (mercari.Description.Length > 1000) {
                mercari.Message += "商品説明は1,000文字以内です。\r\n";
            }
            // An empty id means the three category names did not form a chain in listCategory.
            if (String.IsNullOrEmpty(getCategoryId(mercari))) {
                mercari.Message += "カテゴリIDが見つかりません。\r\n";
            }
            // A price of 300 passes; 299 is flagged.
            if (mercari.Price < 300) {
                mercari.Message += "価格が安すぎます。\r\n";
            }
            Category category = getCategory(getCategoryId(mercari));
            if (category != null) {
                // A size is required only when the category's ItemSizeGroupId is neither "0" nor
                // "NULL"; when no category is found, this check is skipped.
                if (category.ItemSizeGroupId != "0" && category.ItemSizeGroupId != "NULL") {
                    if (String.IsNullOrEmpty(mercari.Size)) {
                        mercari.Message += "サイズが設定されていません。\r\n";
                    }
                }
            }
            string name = mercari.Name;
            // A new item is not in the list yet, so any name match is a duplicate; an existing
            // item matches itself, so it needs more than one match. With two rows named A, each
            // existing row counts 2 and both are flagged.
            if (newer) {
                if (listMercari.Any(x => x.Name == name)) {
                    mercari.Message += "同じ商品が存在します。\r\n";
                }
            } else {
                if (listMercari.Where(x => x.Name == name).Count() > 1) {
                    mercari.Message += "同じ商品が存在します。\r\n";
                }
            }
            // An empty image slot is not an error; only a set path that points to no file is
            // reported.
            if (!String.IsNullOrEmpty(mercari.Image1)) {
                if (!File.Exists(mercari.Image1)) {
                    mercari.Message += "画像1が見つかりません。\r\n";
                }
            }
            if (!String.IsNullOrEmpty(mercari.Image2)) {
                if (!File.Exists(mercari.Image2)) {
                    mercari.Message += "画像2が見つかりません。\r\n";
                }
            }
            if (!String.IsNullOrEmpty(mercari.Image3)) {
                if (!File.Exists(mercari.Image3)) {
                    mercari.Message += "画像3が見つかりません。\r\n";
                }
            }
            if (!String.IsNullOrEmpty(mercari.Image4)) {
                if (!File.Exists(mercari.Image4)) {
                    mercari.Message += "画像4が見つかりません。\r\n";
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the first brand whose NameJa equals BrandName, or an empty string.
        /// </summary>
        private String getBrandId(MercariItem mercari) {
            String ret = "";
            foreach (Brand brand in listBrand) {
                if (brand.NameJa == mercari.BrandName) {
                    ret = brand.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Walks three levels: Category1 is looked up under parent "0", Category2 under the id
        /// found for it, and Category3 under that one. An unmatched level yields "", which becomes
        /// the parent searched at the next level.
        /// </summary>
        private String getCategoryId(MercariItem mercari) {
            String id1 = getCategoryId("0", mercari.Category1);
            String id2 = getCategoryId(id1, mercari.Category2);
            String id3 = getCategoryId(id2, mercari.Category3);
            return id3;
        }
        /// <summary>
        /// ParentId is compared as a string against the parent id, and the match's Id is returned
        /// through ToString.
        /// </summary>
        private String getCategoryId(string parentId, string name) {
            String ret = "";
            foreach (Category category in listCategory) {
                if (category.ParentId == parentId && category.Name == name) {
                    ret = category.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Ids are compared as strings; the result is null when no category has that id.
        /// </summary>
        private Category getCategory(String id) {
            return listCategory.Where(x => x.Id.ToString() == id).FirstOrDefault();
        }
        /// <summary>
        /// Returns null, not "", when the category, the size text or a matching ItemSize is
        /// missing; a size matches when its ParentId equals the category's Id and its Name equals
        /// mercari.Size.
        /// </summary>
        private String getItemSizeId(MercariItem mercari) {
            String ret = null;
            Category category = getCategory(getCategoryId(mercari));
            if (category != null) {
                if (!String.IsNullOrEmpty(mercari.Size)) {
                    ItemSize size = listItemSize.Where(x => x.ParentId == category.Id && x.Name == mercari.Size).FirstOrDefault();
                    if (size != null) {
                        ret = size.Id.ToString();
                    }
                }
            }
            return ret;
        }
        private String getConditionId(MercariItem mercari) {
            String ret = "";
            foreach (Condition condition in listCondition) {
                if (condition.Name == mercari.ItemCondition) {
                    ret = condition.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        private String getShippingPayerId(MercariItem mercari) {
            String ret = "";
            foreach (ShippingPayer payer in listShippingPayer) {
                if (payer.Name == mercari.ShippingPayer) {
                    ret = payer.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// A method must match both by name and by payer id, so the same method name under two
        /// payers resolves to different ids; an unmatched payer gives "", which is then compared
        /// against ShippingPayerId.
        /// </summary>
        private String getShippingMethodId(MercariItem mercari) {
            String ret = "";
            String payer = getShippingPayerId(mercari);
            foreach (ShippingMethod method in listShippingMethod) {
                if (method.Name == mercari.ShippingMethod && method.ShippingPayerId == payer) {
                    ret = method.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        private String getShippingAreaId(MercariItem mercari) {
            String ret = "";
            foreach (ShippingArea area in listShippingArea) {
                if (area.Name == mercari.ShippingFromArea) {
                    ret = area.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        private String getShippingDurationId(MercariItem mercari) {
            String ret = "";
            foreach (ShippingDuration duration in listShippingDuration) {
                if (duration.Name == mercari.ShippingDuration) {
                    ret = duration.Id.ToString();
                    break;
                }
            }
            return ret;
        }
        private void buttonItemAdd_Click(object sender, EventArgs e) {
            if (buttonSellReserve.Text == "予約中止") {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                using (ReadForm f = new ReadForm()) {
                    f.DataPath = dataPath;
                    f.Folders = listFolder.ToList();
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        // The folder list is refreshed and the chosen folder's saved items are
                        // reloaded first, so checkMercari's duplicate test also sees items already
                        // stored in that folder.
                        getFolder();
                        comboFolder.Text = f.SelectFolder;
                        listMercari.Clear();
                        foreach (MercariItem item in loadMercari(comboFolder.Text)) {
                            listMercari.Add(item);
                        }
                        // Rows are read from sheet index 0 of the chosen file.
                        List<MercariItem> list = Common.openExcel(f.SelectFileName, 0);
                        for (int inx = 0; inx < list.Count; inx++) {
                            MercariItem item = list[inx];
                            item.CategoryId = getCategoryId(item);
                            item.ItemSizeId = getItemSizeId(item);
                            // One try covers all four images, so an exception on an earlier image
                            // skips the later ones, but the row is still validated and added
                            // below.
                            try {
                                if (File.Exists(item.Image1)) {
                                    // getExhibitionImage writes a converted file under
                                    // currentPath; the item's path is replaced only when the
                                    // returned file exists, otherwise the original path stays and
                                    // a message is added.
                                    String file = MercariApi.getExhibitionImage(item.Image1, currentPath);
                                    if (File.Exists(file)) {
                                        item.Image1 = file;
                                        // Only the first image is also loaded as the item's
                                        // preview Image.
                                        // A copy is kept, since an image read from a stream needs
                                        // that stream open for as long as it is drawn or saved.
                                        using (System.IO.FileStream stream = new System.IO.FileStream(item.Image1, System.IO.FileMode.Open))
                                        using (Image image = Image.FromStream(stream)) {
                                            item.Image = new Bitmap(image);
                                        }
                                    } else {
                                        item.Message += "画像が変換できません。\r\n";
                                    }
                                } else {
                                    // Image1 is the only required image; missing Image2 to Image4
                                    // add no message.
                                    item.Message += "画像1がありません。\r\n";
                                }
                                if (File.Exists(item.Image2)) {
                                    String file = MercariApi.getExhibitionImage(item.Image2, currentPath);
                                    if (File.Exists(file)) {
                                        item.Image2 = file;
                                    } else {
                                        item.Message += "画像が変換できません。\r\n";
                                    }
                                }
                                if (File.Exists(item.Image3)) {
                                    String file = MercariApi.getExhibitionImage(item.Image3, currentPath);
                                    if (File.Exists(file)) {
                                        item.Image3 = file;
                                    } else {
                                        item.Message += "画像が変換できません。\r\n";
                                    }
                                }
                                if (File.Exists(item.Image4)) {
                                    String file = MercariApi.getExhibitionImage(item.Image4, currentPath);
                                    if (File.Exists(file)) {
                                        item.Image4 = file;
                                    } else {
                                        item.Message += "画像が変換できません。\r\n";
                                    }
                                }
                            } catch (Exception ex) {
                                Log.Logger.Info(ex.Message);
                            }
                            // Rows whose 在庫 is "×" are dropped; all others are validated as new
                            // items and added, even when Message holds findings.
                            if (item.在庫 != "×") {
                                checkMercari(ref item, true);
                                listMercari.Add(item);
                            }
                        }
                        // The whole list, including the reloaded rows, is saved once after all
                        // rows are processed.
                        saveMercari();
                    }
                }
            }
        }
    }
}
