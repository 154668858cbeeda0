/*
 * Drives the main window: it downloads master lists at construction, restores accounts, settings
 * and item folders from a folder under My Documents on load, and keeps the grid and buttons in
 * step with the bound lists. An account's listings are fetched page by page and split by status
 * into the on-sale, trading and sold lists. Long operations run on background workers, which
 * report through setStatus and Invoke because the controls belong to the UI thread. The stop
 * worker hands its account to scheduleAgain when it finishes normally. The on-sale list can be
 * exported to Excel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Codeplex.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace MerPro
{
    public partial class MainForm : Form
    {
        private BindingList<Account> listAccount = new BindingList<Account>();
        private List<string> listFolder = new List<string>();
        /// <summary>
        /// Bound to dataGridView1; its ListChanged event keeps the item buttons' enabled state
        /// current.
        /// </summary>
        private BindingList<MercariItem> listMercari = new BindingList<MercariItem>();
        private BindingList<MercariItem> listSelling = new BindingList<MercariItem>();
        private BindingList<MercariItem> listTrading = new BindingList<MercariItem>();
        private BindingList<MercariItem> listSold = new BindingList<MercariItem>();
        private List<ItemSize> listItemSize = new List<ItemSize>();
        private List<ShippingMethod> listShippingMethod = new List<ShippingMethod>();
        private List<ShippingDuration> listShippingDuration = new List<ShippingDuration>();
        private List<ShippingPayer> listShippingPayer = new List<ShippingPayer>();
        private Setting setting = new Setting();
        private int resubmitInterval;
        /// <summary>
        /// Root of the saved data: the account and setting files sit here, and each subfolder is
        /// one item folder.
        /// </summary>
        private string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "MerPro");
        private string currentPath;
        /// <summary>
        /// Set only by a successful login; deleting listings needs it with an access token.
        /// </summary>
        private Account currentAccount;
        /// <summary>
        /// True while getFolder refills comboFolder, so code that reads it can tell those changes
        /// from the user's.
        /// </summary>
        private bool noevent;
        private int 出品OK;
        private int 出品NG;

        public MainForm()
        {
            // The lists are created before the downloads below, since getBrand and getShippingArea
            // add to them.
            listCategory = new List<Category>();
            listBrand = new List<Brand>();
            listShippingArea = new List<ShippingArea>();
            InitializeComponent();
            comboAccount.DataSource = listAccount;
            dataGridView1.DataSource = listMercari;
            // Mono raises no SelectionChanged when the list is refilled, so the buttons follow the list.
            listMercari.ListChanged += (s, e) => buttonEnabled();
            // The master lists are downloaded here, one after another, before the window is shown.
            getCategory();
            getBrand();
            getBrandGroups();
            getCondition();
            getItemSize();
            getShippingPayer();
            getShippingMethod();
            getShippingArea();
            getShippingDuration();
        }

        /// <summary>Loads the saved accounts, settings and item folders from the data folder.</summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Created before loading so the folder exists for later saves.
            Directory.CreateDirectory(dataPath);
            foreach (Account account in Common.Load<List<Account>>(Path.Combine(dataPath, Common.AccountFile)))
            {
                listAccount.Add(account);
            }
            setting = Common.Load<Setting>(Path.Combine(dataPath, Common.SettingFile));
            // Scaled by 60: a ResubmitInterval of 5 gives 300.
            resubmitInterval = setting.ResubmitInterval * 60;
            getFolder();
            if (comboFolder.Items.Count > 0)
            {
                comboFolder.SelectedIndex = 0;
            }
            buttonEnabled();
        }

        /// <summary>The master JSON of that name, or null when it can't be fetched.</summary>
        private dynamic getMaster(string name)
        {
            // name fills one path segment, such as "item_sizes" or "shipping_methods" from the
            // callers below.
            string url = "https://www.mercari.com/jp/masters/" + name + "/ja_JP.json";
            try
            {
                using (var webClient = new System.Net.WebClient())
                {
                    string json = System.Text.Encoding.UTF8.GetString(webClient.DownloadData(url));
                    Log.Logger.Info(url);
                    return DynamicJson.Parse(json);
                }
            }
            catch (Exception ex)
            {
                // Download and parse errors alike are logged and turned into null, which the
                // callers take as leaving their list unchanged.
                Log.Logger.Error(ex.Message);
                return null;
            }
        }

        private void getItemSize()
        {
            var json = getMaster("item_sizes");
            if (json == null) return;
            // Cleared only once the master is in hand, so a failed download keeps the old sizes; a
            // failed cast in the loop is not caught here and leaves the list partly filled.
            listItemSize.Clear();
            foreach (var size in json)
            {
                listItemSize.Add(new ItemSize() { Id = (int)size.id, Name = (string)size.name, ParentId = (int)size.parent_id });
            }
        }

        private void getShippingMethod()
        {
            var json = getMaster("shipping_methods");
            if (json == null) return;
            listShippingMethod.Clear();
            foreach (var method in json)
            {
                listShippingMethod.Add(new ShippingMethod() { Id = (int)method.id, Name = (string)method.name, ShippingPayerId = (string)method.shipping_payer_id });
            }
        }

        private void getShippingDuration()
        {
            var json = getMaster("shipping_durations");
            if (json == null) return;
            listShippingDuration.Clear();
            foreach (var duration in json)
            {
                listShippingDuration.Add(new ShippingDuration() { Id = (int)duration.id, Name = (string)duration.name });
            }
        }

        /// <summary>The folders under the data folder, into listFolder and comboFolder, keeping the chosen one.</summary>
        private void getFolder()
        {
            listFolder.Clear();
            if (Directory.Exists(dataPath))
            {
                // Only the folder names, without the path, sorted so the combo lists them in name
                // order.
                listFolder.AddRange(Directory.GetDirectories(dataPath).Select(d => Path.GetFileName(d)).OrderBy(d => d));
            }
            noevent = true;
            string current = comboFolder.Text;
            comboFolder.Items.Clear();
            comboFolder.Items.AddRange(listFolder.ToArray());
            // Reselects the previously shown folder by its name after the refill.
            comboFolder.SelectedItem = current;
            noevent = false;
        }

        private List<MercariItem> loadMercari(string folder)
        {
            if (string.IsNullOrEmpty(folder)) return new List<MercariItem>();
            currentPath = Path.Combine(dataPath, folder);
            List<MercariItem> items = Common.Load<List<MercariItem>>(Path.Combine(currentPath, Common.ItemFile));
            // Items whose first picture file is missing get no preview and are never opened.
            foreach (MercariItem item in items.Where(i => File.Exists(i.Image1)))
            {
                // A first picture that the import could not convert is no picture: that item has no preview.
                try
                {
                    using (var stream = new FileStream(item.Image1, FileMode.Open))
                    using (var image = System.Drawing.Image.FromStream(stream))
                    {
                        // The picture is copied into a new Bitmap so the stream can close; an
                        // Image read from a stream needs that stream kept open for its lifetime.
                        item.Image = new System.Drawing.Bitmap(image);
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(item.Image1 + ": " + ex.Message);
                }
            }
            return items;
        }

        private void saveMercari()
        {
            if (string.IsNullOrEmpty(comboFolder.Text)) return;
            // The folder is taken from the combo text at save time, so the list goes into
            // whichever folder is shown then.
            Common.Save(Path.Combine(dataPath, comboFolder.Text, Common.ItemFile), listMercari.ToList());
        }

        /// <summary>Every listing of the account with that status ("" for all), page after page.</summary>
        private List<MercariItem> getMercariItem(Account account, string status)
        {
            var list = new List<MercariItem>();
            // Zero starts at the first page; each GetItems call updates pager_id by ref, and the
            // loop stops at the first call that reports has_next false, so a three-page account
            // takes three calls.
            long pager_id = 0;
            bool has_next;
            do
            {
                list.AddRange(MercariApi.GetItems(account, ref pager_id, out has_next, status));
            }
            while (has_next);
            return list;
        }

        /// <summary>Fills account.Sells with the listings on sale, and the 取引中 and 売却済 tabs.</summary>
        private bool getMercariItem(Account account)
        {
            try
            {
                List<MercariItem> items = getMercariItem(account, "");
                // All statuses come in one pass and are split here: on_sale goes to the account,
                // trading and sold_out to the two tabs, and any other status lands in none of
                // them.
                account.Sells = items.Where(i => i.Status == "on_sale").ToList();
                MethodInvoker fill = () =>
                {
                    listTrading.Clear();
                    listSold.Clear();
                    items.Where(i => i.Status == "trading").ToList().ForEach(listTrading.Add);
                    items.Where(i => i.Status == "sold_out").ToList().ForEach(listSold.Add);
                };
                // This can run on a background worker, so the bound lists are filled through
                // Invoke when the caller isn't the UI thread.
                if (InvokeRequired) Invoke(fill); else fill();
                return true;
            }
            catch (Exception ex)
            {
                // A failure while paging leaves account.Sells untouched; either way the error is
                // logged and the method returns false.
                Log.Logger.Error(ex.Message);
                return false;
            }
        }

        private void buttonEnabled()
        {
            // Indexes 0 and 1 enable the item buttons; only index 2 enables deleting from
            // listSelling, and only while backgroundWorker2 is idle. On index 2 with three
            // listings on sale, delete and export are enabled, while add, edit and item delete are
            // not.
            bool items = tabControl1.SelectedIndex < 2;
            buttonItemAdd.Enabled = items;
            buttonItemEdit.Enabled = items && listMercari.Count > 0;
            buttonItemDelete.Enabled = items && listMercari.Count > 0;
            buttonDeleteItem.Enabled = tabControl1.SelectedIndex == 2 && listSelling.Count > 0 && !backgroundWorker2.IsBusy;
            buttonExport.Enabled = listSelling.Count > 0;
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            Account account = comboAccount.SelectedItem as Account;
            if (account == null) return;
            string result;
            try
            {
                // Login reports success with the exact string OK; anything else, including an
                // exception's message, is shown as the failure reason.
                result = MercariApi.Login(account);
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            if (result == "OK")
            {
                currentAccount = account;
                labelAccount.Text = account.Email + "(" + account.SellerName + ")でログイン中";
            }
            else
            {
                labelAccount.Text = "ログイン失敗(" + result + ")";
            }
            toolStripStatusLabel1.Text = labelAccount.Text;
        }

        private void buttonDeleteItem_Click(object sender, EventArgs e)
        {
            // A running reservation is detected by the button's caption, which reads 予約中止 while it
            // runs.
            if (buttonSellReserve.Text == "予約中止")
            {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Both a chosen account and its access token are needed; a failed login leaves
            // currentAccount as it was.
            if (currentAccount == null || string.IsNullOrEmpty(currentAccount.AccessToken))
            {
                MessageBox.Show("ログインしてください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            List<MercariItem> list = listSelling.Where(i => i.Selected).ToList();
            if (list.Count == 0)
            {
                MessageBox.Show("削除する商品を選択してください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Disabled at once, since RunWorkerAsync throws while the worker is still busy; the
            // progress bar gets one step per selected listing.
            buttonDeleteItem.Enabled = false;
            toolStripProgressBar1.Maximum = list.Count;
            backgroundWorker2.RunWorkerAsync(list);
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog f = new SaveFileDialog())
            {
                // The chosen filter sets the extension, which exportExcel reads to pick the
                // workbook format.
                f.Filter = "Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls";
                f.FileName = "出品一覧.xlsx";
                if (f.ShowDialog() == DialogResult.OK)
                {
                    exportExcel(f.FileName);
                    toolStripStatusLabel1.Text = f.FileName + "に出力しました。";
                }
            }
        }

        /// <summary>Writes the 出品中 list, one listing a row under a header row.</summary>
        private void exportExcel(string file)
        {
            // A .xls name, in any letter case, gets the older binary format through HSSF; any
            // other name gets an .xlsx workbook.
            IWorkbook book = file.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("出品中");
            string[] header = { "ID", "商品名", "商品説明", "価格", "状態", "メッセージ", "URL" };
            IRow row = sheet.CreateRow(0);
            for (int c = 0; c < header.Length; c++)
            {
                row.CreateCell(c).SetCellValue(header[c]);
            }
            // Listing r goes to row r + 1 under the header, so two listings fill rows 0 to 2.
            for (int r = 0; r < listSelling.Count; r++)
            {
                MercariItem m = listSelling[r];
                row = sheet.CreateRow(r + 1);
                row.CreateCell(0).SetCellValue(m.Id);
                row.CreateCell(1).SetCellValue(m.Name);
                row.CreateCell(2).SetCellValue(m.Description);
                row.CreateCell(3).SetCellValue(m.Price);
                row.CreateCell(4).SetCellValue(m.Status);
                row.CreateCell(5).SetCellValue(m.Message);
                row.CreateCell(6).SetCellValue(m.Url);
            }
            // FileMode.Create replaces any existing file of that name.
            using (var stream = new FileStream(file, FileMode.Create))
            {
                book.Write(stream);
            }
        }

        /// <summary>Checks or clears every row of the tab shown.</summary>
        private void checkBoxAll1_CheckedChanged(object sender, EventArgs e)
        {
            // Works on whatever list the grid is bound to; when that isn't a MercariItem list,
            // nothing changes.
            var list = dataGridView1.DataSource as IList<MercariItem>;
            if (list == null) return;
            // Ends any edit in progress before the values are changed underneath the grid.
            dataGridView1.EndEdit();
            foreach (MercariItem item in list)
            {
                item.Selected = checkBoxAll1.Checked;
            }
            // The grid is redrawn so the checkboxes show the new values.
            dataGridView1.Refresh();
        }

        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                // Flipping the checkbox raises its CheckedChanged, which selects or clears every
                // row.
                checkBoxAll1.Checked = !checkBoxAll1.Checked;
            }
        }

        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridView1.IsCurrentCellDirty)
            {
                // Commits a checkbox click at once, so the item's Selected changes without leaving
                // the cell.
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void setStatus(string message, int progress, int max)
        {
            // Invoke blocks the worker until the label is updated on the UI thread; the second
            // argument is always empty from here.
            Invoke(new SetStatusLabelProp(setStatusLabel), new object[] { message, "", progress, max });
        }

        /// <summary>停止: logs the account in and stops each of its listings on sale.</summary>
        private void backgroundWorker5_DoWork(object sender, DoWorkEventArgs e)
        {
            Account account = e.Argument as Account;
            if (account == null) return;
            setStatus("ログイン:" + account.Email, 0, 0);
            account.Logs.Add("ログイン");
            // Each run logs in again with the account it was given, independent of currentAccount.
            string login = MercariApi.Login(account);
            if (login != "OK")
            {
                setStatus("ログイン失敗(" + login + ")", 0, 0);
                // The account is still returned, so the completion handler reschedules its slots
                // even when login fails.
                e.Result = account;
                return;
            }
            setStatus("ログイン成功", 0, 0);
            account.Logs.Add("出品一覧取得");
            setStatus(account.Email + "の出品一覧を取得", 0, 0);
            // Refreshes account.Sells, the list stopped below.
            getMercariItem(account);
            List<MercariItem> list = account.Sells;
            // Cancellation is checked before each listing, so at most the listing in progress
            // finishes.
            for (int id = 0; id < list.Count && !backgroundWorker5.CancellationPending; id++)
            {
                setStatus(list[id].Name + "の出品停止", id + 1, list.Count);
                string result = MercariApi.Stop(account, list[id].Id) ? "成功" : "失敗";
                account.Logs.Add(string.Format("{0}を停止:{1}", list[id].Name, result));
                setStatus(list[id].Name + "の停止完了(" + result + ")", id + 1, list.Count);
                backgroundWorker5.ReportProgress(id + 1);
                // Waits Interval4 seconds after each stop, the last included, in 100 ms slices so
                // a cancel is seen within about 100 ms; an Interval4 of 3 means up to 30 slices.
                DateTime t = DateTime.Now.AddSeconds(setting.Interval4);
                while (t > DateTime.Now && !backgroundWorker5.CancellationPending)
                {
                    Thread.Sleep(100);
                }
            }
            e.Result = account;
        }

        private void backgroundWorker5_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The same message is shown after errors and cancels too.
            toolStripStatusLabel1.Text = "全ての停止を終了しました。";
            toolStripStatusLabel2.Text = "";
            toolStripProgressBar1.Value = 0;
            if (e.Error != null)
            {
                Log.Logger.Error(e.Error.Message);
            }
            else if (!e.Cancelled)
            {
                // Only a run that ended normally reschedules; a cancelled or failed run leaves the
                // cleared slots cleared.
                scheduleAgain(e.Result as Account);
            }
        }

        /// <summary>Gives the account's slots that timer1_Tick cleared their next time, IntervalDay on.</summary>
        private void scheduleAgain(Account account)
        {
            if (account == null) return;
            for (int i = 0; i < account.SellTimes.Count; i++)
            {
                // DateTime.MinValue marks a slot with no next time; slots that already have one
                // are kept.
                if (account.SellTimes[i].AutoSellTime == DateTime.MinValue)
                {
                    // Common.GetNextTime does the date arithmetic from the account's IntervalDay
                    // and the slot's two time fields.
                    account.SellTimes[i].AutoSellTime = Common.GetNextTime(account.IntervalDay, account.SellTimes[i].SellTime, account.SellTimes[i].SellTimeMin);
                }
            }
        }
    }
}
