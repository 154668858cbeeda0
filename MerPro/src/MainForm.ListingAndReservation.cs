/*
 * Runs the item-list editing, immediate and scheduled listing, and scheduled deletion for
 * MainForm. Button handlers edit or remove the selected entries of listMercari and load a folder's
 * items into it; buttonSellNow_Click hands the current account to backgroundWorker1, while timer1
 * polls each enabled account's SellTimes and starts backgroundWorker1, backgroundWorker2 or
 * backgroundWorker5 for the first slot that is due. The workers log in, fetch the account's
 * on-sale items into account.Sells, then handle items one at a time with waits between them,
 * sending status to the UI through Invoke on setStatusLabel. The completion handlers either
 * restore the manual UI or, while a schedule runs, pass the account to scheduleAgain. The caption
 * of buttonSellReserve is the shared state that tells every handler whether a schedule is active.
 */
using MerPro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace MerPro
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Opens DetailForm only when exactly one item is selected. The dialog receives the lookup
        /// lists and the item. On OK the edited item is checked with checkMercari, stored by
        /// saveMercari and unticked. With zero or several rows selected, nothing happens.
        /// </summary>
        private void buttonItemEdit_Click(object sender, EventArgs e)
        {
            // This is the caption that buttonSellReserve_Click sets when a schedule starts, so
            // editing is refused for as long as a schedule is active.
            if (this.buttonSellReserve.Text == "予約中止")
            {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (this.listMercari.Count(i => i.Selected == true) == 1)
            {
                MercariItem mercari = this.listMercari.Where(i => i.Selected == true).FirstOrDefault();
                if (mercari != null)
                {
                    using (DetailForm f = new DetailForm())
                    {
                        // ToArray copies each list, so the dialog works on a snapshot of the
                        // lookup tables taken at this moment.
                        f.ItemSizes = this.listItemSize.ToArray();
                        f.Categories = this.listCategory.ToArray();
                        f.Brands = this.listBrand.ToArray();
                        f.Conditions = this.listCondition.ToArray();
                        f.ShippingMethods = this.listShippingMethod.ToArray();
                        f.ShippingPayers = this.listShippingPayer.ToArray();
                        f.ShippingAreas = this.listShippingArea.ToArray();
                        f.ShippingDurations = this.listShippingDuration.ToArray();
                        f.Mercari = mercari;
                        if (f.ShowDialog() == DialogResult.OK)
                        {
                            // The item is read back from the dialog instead of relying on the
                            // passed object. checkMercari takes it by ref, so the local variable
                            // can be reassigned once more before saveMercari runs.
                            mercari = f.Mercari;
                            this.checkMercari(ref mercari, false);
                            this.saveMercari();
                            mercari.Selected = false;
                        }
                    }
                    // Repaints the grid so changed fields and the cleared checkbox appear. This
                    // also runs when the dialog was cancelled.
                    dataGridView1.Refresh();
                }
            }
        }

        /// <summary>
        /// Removes every selected item from listMercari. Like editing, it is refused while a
        /// schedule is active.
        /// </summary>
        private void buttonItemDelete_Click(object sender, EventArgs e)
        {
            if (this.buttonSellReserve.Text == "予約中止")
            {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (this.listMercari.Any(i => i.Selected == true))
            {
                // The loop runs from the end so that RemoveAt never shifts an index not yet
                // visited. For example, with items 1 and 2 selected, removing 2 first leaves item
                // 1 at index 1.
                for (int i = listMercari.Count - 1; i >= 0; i--)
                {
                    if (listMercari[i].Selected)
                    {
                        this.listMercari.RemoveAt(i);
                        // saveMercari runs after each removal, so the stored list is rewritten
                        // once for every deleted item.
                        this.saveMercari();
                    }
                }
                // Unticks the select-all header checkbox, because the rows it covered may now be
                // gone.
                this.checkBoxAll1.Checked = false;
            }
        }

        /// <summary>
        /// Replaces the contents of listMercari with the items loadMercari reads for the folder
        /// named in comboFolder.Text. Clear and Add keep the same list object, which the grid is
        /// bound to on tabs 0 and 1. When noevent is set, the handler skips the reload.
        /// </summary>
        private void comboFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.noevent)
                return;
            this.listMercari.Clear();
            List<MercariItem> mercaries = this.loadMercari(comboFolder.Text);
            foreach (MercariItem m in mercaries)
            {
                this.listMercari.Add(m);
            }
        }

        /// <summary>
        /// Listing worker. Its argument is either an Account (log in, fetch the on-sale items, then
        /// list account.Items) or a List&lt;MercariItem&gt;. The success and failure counters are
        /// reset here and are shown in labelSuccess and labelError by every setStatusLabel call.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            this.出品OK = 0;
            this.出品NG = 0;
            List<MercariItem> items = new List<MercariItem>();
            Account account = e.Argument as Account;
            if (account != null)
            {
                // Invoke runs setStatusLabel on the UI thread and waits for it to finish, so the
                // labels are updated before the worker continues.
                this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { "ログイン:" + account.Email, "", 0, 0 }); //CancelAsyncの速度に問題があるので
                account.Logs.Add("ログイン");

                try
                {
                    // Login returns "OK" on success. Any other string is treated as failure and
                    // shown as the reason.
                    string login = MercariApi.Login(account);
                    if (login == "OK")
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { "ログイン成功", "", 0, 0 }); //CancelAsyncの速度に問題があるので
                    }
                    else
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { "ログイン失敗(" + login + ")", "", 0, 0 }); //CancelAsyncの速度に問題があるので
                        // Still handed back, so a scheduled run's cleared slots get their next time.
                        e.Result = account;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex.Message);
                    // An exception during login is logged and handled like a failed login. The
                    // account is still returned, so RunWorkerCompleted can reschedule it.
                    e.Result = account;
                    return;
                }

                account.Logs.Add("出品一覧取得");

                this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { account.Email + "の出品一覧を取得", "", 0, 0 }); //CancelAsyncの速度に問題があるので
                // account.Sells holds the items currently on sale. The duplicate check further
                // down compares each item name against this list.
                account.Sells = this.getMercariItem(account, "on_sale");
                this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { account.Email + "の出品一覧を取得(" + account.Sells.Count.ToString() + "件)", "", 0, 0 }); //CancelAsyncの速度に問題があるので
                items = account.Items;
            }
            else
            {
                // On the list path a null argument ends the work at once, with no Result set.
                items = e.Argument as List<MercariItem>;
                if (items == null)
                    return;
            }

            if (items != null)
            {
                int no = 0;
                this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { account.Email + ":" + items.Count.ToString() + "件の出品", "", 0, 0 }); //CancelAsyncの速度に問題があるので
                foreach (MercariItem m in items)
                {
                    if (this.backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                    // Builds a fresh item for the API call. Lookup ids are resolved by the get…Id
                    // helpers from the source item's text fields, and SalesFee is computed by
                    // Common.getSalesFee when the source has 0. The source item m only receives
                    // Selected, Message and 出品結果 back.
                    MercariItem currentMercari = new MercariItem()
                    {
                        Name = m.Name,
                        Description = m.Description,
                        Category1 = m.Category1,
                        Category2 = m.Category2,
                        Category3 = m.Category3,
                        CategoryId = this.getCategoryId(m),
                        Size = m.Size,
                        ItemSizeId = this.getItemSizeId(m),
                        BrandId = this.getBrandId(m),
                        BrandName = m.BrandName,
                        ItemCondition = this.getConditionId(m),
                        ShippingPayer = this.getShippingPayerId(m),
                        ShippingMethod = this.getShippingMethodId(m),
                        ShippingFromArea = this.getShippingAreaId(m),
                        ShippingDuration = this.getShippingDurationId(m),
                        Price = m.Price,
                        SalesFee = m.SalesFee == 0 ? Common.getSalesFee(m, true) : m.SalesFee,
                        Image1 = m.Image1,
                        Image2 = m.Image2,
                        Image3 = m.Image3,
                        Image4 = m.Image4
                    };
                    // The source item is unticked before any checks, whatever the result turns out
                    // to be.
                    m.Selected = false;

                    // result stays "NG" when validation fails or every attempt throws. It becomes
                    // "OK" on success, or the API's message when the call returns false.
                    string result = "NG";
                    bool ok = true;
                    this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { currentMercari.Name + "の出品開始", "", no + 1, items.Count }); //CancelAsyncの速度に問題があるので

                    //必須チェック
                    if (string.IsNullOrEmpty(currentMercari.CategoryId))
                    {
                        // Each failed check only logs and clears ok. This way all problems with
                        // one item are logged before the item is skipped.
                        Log.Logger.Error("カテゴリIDが見つからない。");
                        ok = false;
                    }
                    Category c = getCategory(currentMercari.CategoryId);
                    // A size is required only when the category has a size group, meaning
                    // ItemSizeGroupId is neither "0" nor "NULL". When the category is not found (c
                    // is null), this check is skipped.
                    if (c != null && c.ItemSizeGroupId != "0" && c.ItemSizeGroupId != "NULL")
                    {
                        if (string.IsNullOrEmpty(m.ItemSizeId))
                        {
                            Log.Logger.Error("サイズが設定されていません。");
                            ok = false;
                        }
                    }

                    // Only the first image must be set and exist on disk. Image2 to Image4 are
                    // passed on unchecked.
                    if (string.IsNullOrEmpty(currentMercari.Image1) || !File.Exists(currentMercari.Image1))
                    {
                        Log.Logger.Error("画像が見つからない。");
                        ok = false;
                    }
                    // These 40- and 1000-character limits match the red highlighting in
                    // dataGridView1_CellPainting.
                    if (currentMercari.Name.Length > 40)
                    {
                        Log.Logger.Error("商品名は40文字以内です。");
                        ok = false;
                    }
                    if (currentMercari.Description.Length > 1000)
                    {
                        Log.Logger.Error("商品説明は1,000文字以内です。");
                        ok = false;
                    }

                    // A duplicate is an exact Name match in the fetched on-sale list. The reason
                    // is stored in result so that it appears in the item's Message.
                    if (account.Sells.Any(i => i.Name == currentMercari.Name))
                    {
                        result = "既に出品中です。";
                        Log.Logger.Error("既に出品中です。");
                        ok = false;
                    }

                    if (ok)
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { currentMercari.Name + "を出品中", "", no + 1, items.Count }); //CancelAsyncの速度に問題があるので

                        // Allows up to three attempts. An exception leaves result as "NG", so the
                        // loop tries again. A false return replaces result with the API message,
                        // which ends the loop unless that message is itself "NG". Example: two
                        // exceptions followed by success takes retry from 3 to 2 to 1, and the
                        // third attempt sets "OK".
                        int retry = 3;
                        do
                        {
                            // Cancelling between attempts keeps the current result, so the item is
                            // counted as a failure.
                            if (this.backgroundWorker1.CancellationPending)
                            {
                                break;
                            }

                            try
                            {
                                string message = "";
                                if (MercariApi.Exhibition(account, currentMercari, out message))
                                {
                                    result = "OK";
                                    break;
                                }
                                result = message;
                                Log.Logger.Info("出品失敗(" + result + ")");
                            }
                            catch (WebException ex)
                            {
                                Log.Logger.Info(ex.Message);
                            }
                            catch (Exception ex)
                            {
                                Log.Logger.Info(ex.Message);
                            }

                            retry--;
                            if (retry > 0)
                            {
                                this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { string.Format("{0}を出品中(リトライあと{1:0}回)", currentMercari.Name, retry), "", no + 1, items.Count }); //CancelAsyncの速度に問題があるので
                            }
                            // Waits Interval3 after every unsuccessful attempt, including the last
                            // one. The cancel flag returned by waitSeconds is ignored here,
                            // because the loop checks CancellationPending at its top.
                            this.waitSeconds(this.setting.Interval3);
                        }
                        while (retry > 0 && result == "NG");
                    }

                    if (account != null)
                    {
                        account.Logs.Add(string.Format("{0}を出品:{1}", m.Name, result));
                    }

                    // Only a successful listing adds the Interval2 wait. A failure goes straight
                    // on to the summary and the Interval1 wait.
                    if (result == "OK")
                    {
                        m.Message += "出品成功\r\n";
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { currentMercari.Name + "の出品成功", "", no + 1, items.Count }); //CancelAsyncの速度に問題があるので
                        this.出品OK++;
                        this.waitSeconds(this.setting.Interval2);
                    }
                    else
                    {
                        m.Message += "出品失敗(" + result + ")\r\n";
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { currentMercari.Name + "の出品失敗", "", no + 1, items.Count }); //CancelAsyncの速度に問題があるので
                        this.出品NG++;
                    }
                    m.出品結果 = result;
                    // The running totals go into the second status label, which setStatusLabel
                    // only overwrites when given non-empty text.
                    string message1 = string.Format("成功:{0:0}件 失敗:{1:0}件", this.出品OK, this.出品NG);
                    this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { currentMercari.Name + "の出品終了", message1, no + 1, items.Count }); //CancelAsyncの速度に問題があるので
                    no++;
                    // Breaks after the last item, so no Interval1 wait follows the final item.
                    if (no >= items.Count)
                    {
                        break;
                    }
                    // Passing max 0 leaves the progress bar's Maximum unchanged, while its Value
                    // is set to the count of items done.
                    this.Invoke(new SetStatusLabelProp(setStatusLabel), new Object[] { "待機中", "", no, 0 }); //CancelAsyncの速度に問題があるので
                    this.waitSeconds(this.setting.Interval1);
                }
            }

            // The account, or null on the list path, goes to RunWorkerCompleted, which passes it
            // to scheduleAgain during a schedule.
            e.Result = account;

        }

        /// <summary>
        /// Polls until the deadline and returns true as soon as backgroundWorker1 has a pending
        /// cancel, or false when the time has run out. A value of 0 is turned into 60 seconds,
        /// while a negative value returns at once because the deadline is already past.
        /// Thread.Sleep(0) only yields the thread. Only backgroundWorker1 is watched, which is why
        /// backgroundWorker2 has its own wait loop.
        /// </summary>
        private bool waitSeconds(int sec)
        {
            if (sec == 0)
            {
                sec = 60;
            }
            DateTime 待機終了時刻 = DateTime.Now.AddSeconds(sec);
            while (待機終了時刻 > DateTime.Now)
            {
                if (this.backgroundWorker1.CancellationPending)
                {
                    return true;
                }
                Thread.Sleep(0);
            }
            return false;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. An empty message keeps the current label text, a
        /// max of 0 or less keeps the bar's Maximum, and progress is applied only inside
        /// Minimum..Maximum. Example: progress 3 with max 0 and Maximum 5 sets Value to 3, while
        /// progress 6 would be ignored. The counter labels are refreshed on every call.
        /// </summary>
        private void setStatusLabel(string msg1, string msg2, int progress, int max)
        {
            if (!string.IsNullOrEmpty(msg1))
            {
                this.toolStripStatusLabel1.Text = msg1;
            }
            if (!string.IsNullOrEmpty(msg2))
            {
                this.toolStripStatusLabel2.Text = msg2;
            }
            if (max > 0)
            {
                this.toolStripProgressBar1.Maximum = max;
            }
            if (progress >= 0 && progress >= this.toolStripProgressBar1.Minimum && progress <= this.toolStripProgressBar1.Maximum)
            {
                this.toolStripProgressBar1.Value = progress;
            }
            this.labelSuccess.Text = this.出品OK.ToString();
            this.labelError.Text = this.出品NG.ToString();
        }
        /// <summary>
        /// Empty handler, because backgroundWorker1 reports its progress through setStatusLabel,
        /// not ReportProgress.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Resets the status bar, then builds either the cancel message or the success and failure
        /// summary.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.toolStripStatusLabel1.Text = "全ての出品を終了しました。";
            this.toolStripStatusLabel2.Text = "";
            this.toolStripProgressBar1.Value = 0;
            Account account = null;
            string message = "";
            if (e.Cancelled)
            {
                message = "出品を中止しました。";
            }
            else
            {
                // Result is read only when not cancelled and without an error, because
                // RunWorkerCompletedEventArgs.Result throws in either case.
                account = e.Error == null ? (e.Result as Account) : null;
                message = string.Format("全ての出品を終了しました。\r\n成功:{0:0}件 失敗:{1:0}件", this.出品OK, this.出品NG);
                Log.Logger.Info(message.Replace("\r\n", ""));
            }
            // A worker exception is logged whether or not the run was cancelled.
            if (e.Error != null)
            {
                Log.Logger.Error(e.Error.Message);
            }
            // In a manual run, this shows the summary, restores the sell button and reloads the
            // on-sale list. During a schedule, the account is passed to scheduleAgain instead; it
            // is null after a cancel or an error.
            if (this.buttonSellReserve.Text != "予約中止")
            {
                MessageBox.Show(message, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.dataGridView1.ClearSelection();
                this.buttonSellNow.Enabled = true;
                this.buttonSellNow.Text = "今すぐ出品";
                this.buttonSellingList_Click(sender, e);
            }
            else
            {
                this.scheduleAgain(account);
            }
        }


        /// <summary>
        /// Deletion worker. It uses the same login and fetch steps as the listing worker, then
        /// removes each on-sale item with MercariApi.Cancel. Items with comments or likes are
        /// skipped when the account's DeleteSkipComment or DeleteSkipLike flag is set. With a list
        /// argument it acts for currentAccount, and both skip flags stay false.
        /// </summary>
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            bool skipCommented = false;
            bool skipLiked = false;
            List<MercariItem> list = new List<MercariItem>();
            Account account = e.Argument as Account;
            if (account != null)
            {
                this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                {
                    "ログイン:" + account.Email,
                    "",
                    0,
                    0
                });
                account.Logs.Add("ログイン");
                try
                {
                    string login = MercariApi.Login(account);
                    if (login == "OK")
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                        {
                            "ログイン成功",
                            "",
                            0,
                            0
                        });
                    }
                    else
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                        {
                            "ログイン失敗(" + login + ")",
                            "",
                            0,
                            0
                        });
                        e.Result = account;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex.Message);
                    e.Result = account;
                    return;
                }
                account.Logs.Add("出品一覧取得");
                this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                {
                    account.Email + "の出品一覧を取得",
                    "",
                    0,
                    0
                });
                // account.Sells is read right after this call and becomes the list processed
                // below.
                this.getMercariItem(account);
                this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                {
                    account.Email + "の出品一覧を取得(" + account.Sells.Count.ToString() + "件)",
                    "",
                    0,
                    0
                });
                list = account.Sells;
                skipCommented = account.DeleteSkipComment;
                skipLiked = account.DeleteSkipLike;
            }
            else
            {
                account = this.currentAccount;
                list = (e.Argument as List<MercariItem>);
                if (list == null)
                {
                    return;
                }
            }
            if (list != null)
            {
                int id = 0;
                foreach (MercariItem current in list)
                {
                    // A skipped item still advances id, so the progress position stays in step
                    // with the list, but it gets no Interval4 wait.
                    if (skipCommented && current.num_comments > 0)
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                        {
                            current.Name + ":コメントあり",
                            "",
                            id + 1,
                            list.Count
                        });
                        id++;
                    }
                    else if (skipLiked && current.num_likes > 0)
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                        {
                            current.Name + ":いいねあり",
                            "",
                            id + 1,
                            list.Count
                        });
                        id++;
                    }
                    else
                    {
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                        {
                            current.Name + "の出品削除",
                            "",
                            id + 1,
                            list.Count
                        });
                        string result = "";
                        // Cancels the item by its Id. The boolean result only selects the word
                        // logged and shown.
                        if (MercariApi.Cancel(account, current.Id))
                        {
                            result = "成功";
                        }
                        else
                        {
                            result = "失敗";
                        }
                        if (account != null)
                        {
                            account.Logs.Add(string.Format("{0}を削除:{1}", current.Name, result));
                        }
                        this.Invoke(new SetStatusLabelProp(setStatusLabel), new object[]
                        {
                            current.Name + "の削除完了(" + result + ")",
                            "",
                            id + 1,
                            list.Count
                        });
                        // Reports the count of handled items, not a percentage.
                        // backgroundWorker2_ProgressChanged shows it in labelComplete.
                        this.backgroundWorker2.ReportProgress(id + 1);
                        // Waits Interval4 but leaves early on cancellation. Unlike waitSeconds, a
                        // value of 0 means no wait at all.
                        DateTime t = DateTime.Now.AddSeconds(this.setting.Interval4);
                        while (t > DateTime.Now && !this.backgroundWorker2.CancellationPending)
                        {
                            Thread.Sleep(0);
                        }
                        id++;
                    }
                }
            }
            e.Result = account;
        }

        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.labelComplete.Text = e.ProgressPercentage.ToString();
        }


        /// <summary>
        /// Resets the deletion UI. During a schedule, the account is rescheduled only when there
        /// was no error and no cancel, because reading Result in either of those cases throws.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.checkBoxAll1.Checked = false;
            this.buttonDeleteItem.Enabled = true;
            this.toolStripStatusLabel1.Text = "全ての削除を終了しました。";
            this.toolStripStatusLabel2.Text = "";
            this.toolStripProgressBar1.Value = 0;
            if (this.buttonSellReserve.Text != "予約中止")
            {
                this.buttonSellingList.PerformClick();
            }
            else if (e.Error == null && !e.Cancelled)
            {
                this.scheduleAgain(e.Result as Account);
            }
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            this.buttonEnabled();
        }

        /// <summary>
        /// Tabs 0 and 1 share listMercari, tab 2 shows listSelling, tab 3 listTrading and tab 4
        /// listSold; any other index keeps the current source. Columns 2 to 4 show only on the item
        /// tabs, column 9 on tabs 2 and up, and column 10 only on tab 3.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.tabControl1.SelectedIndex)
            {
                case 0:
                    this.dataGridView1.DataSource = this.listMercari;
                    break;
                case 1:
                    this.dataGridView1.DataSource = this.listMercari;
                    break;
                case 2:
                    this.dataGridView1.DataSource = this.listSelling;
                    break;
                case 3:
                    this.dataGridView1.DataSource = this.listTrading;
                    break;
                case 4:
                    this.dataGridView1.DataSource = this.listSold;
                    break;
            }
            this.dataGridView1.Columns[2].Visible = (this.tabControl1.SelectedIndex < 2);
            this.dataGridView1.Columns[3].Visible = (this.tabControl1.SelectedIndex < 2);
            this.dataGridView1.Columns[4].Visible = (this.tabControl1.SelectedIndex < 2);
            this.dataGridView1.Columns[9].Visible = (this.tabControl1.SelectedIndex >= 2);
            this.dataGridView1.Columns[10].Visible = (this.tabControl1.SelectedIndex == 3);
            this.buttonEnabled();
        }

        /// <summary>
        /// Acts as a toggle. With the start caption it queues the selected items and starts
        /// backgroundWorker1; otherwise it cancels a running worker. Starting needs both access
        /// tokens, and it asks for confirmation when Interval1 is under 60 or Interval2 is under 5.
        /// </summary>
        private void buttonSellNow_Click(object sender, EventArgs e)
        {
            if (this.buttonSellReserve.Text == "予約中止")
            {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (this.buttonSellNow.Text == "今すぐ出品")
            {
                if (this.currentAccount != null && !string.IsNullOrEmpty(this.currentAccount.AccessToken) && !string.IsNullOrEmpty(this.currentAccount.GlobalAccessToken))
                {
                    if (this.setting.Interval1 < 60 || this.setting.Interval2 < 5)
                    {
                        DialogResult result = MessageBox.Show("出品間隔が短い場合通信エラーになる可能性があります。" + "\r\n" + "よろしいですか？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                        if (result == DialogResult.No)
                        {
                            return;
                        }
                    }
                    // Rebuilds currentAccount.Items from the selected rows, leaving out names
                    // already in listSelling. Example: with three selected and one already on
                    // sale, two are queued, and no duplicate warning is shown because the queue is
                    // not empty.
                    this.currentAccount.Items.Clear();
                    bool alreadySelling = false;
                    foreach (MercariItem mercari in listMercari)
                    {
                        if (mercari.Selected)
                        {
                            if (!this.listSelling.Any(i => i.Name == mercari.Name))
                            {
                                this.currentAccount.Items.Add(mercari);
                            }
                            else
                            {
                                alreadySelling = true;
                            }
                        }
                    }
                    if (this.currentAccount.Items.Count > 0)
                    {
                        this.toolStripStatusLabel1.Text = string.Format("{0:0}件の出品を開始", this.currentAccount.Items.Count);
                        // The changed caption sends the next click to the cancel branch below.
                        // RunWorkerCompleted restores it.
                        this.buttonSellNow.Text = "中止";
                        this.toolStripProgressBar1.Maximum = this.currentAccount.Items.Count;
                        this.backgroundWorker1.RunWorkerAsync(this.currentAccount);
                        return;
                    }
                    if (alreadySelling)
                    {
                        MessageBox.Show("既に出品中の商品があります。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    MessageBox.Show("出品する商品を選択してください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else
                {
                    MessageBox.Show("ログインしてください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else if (this.backgroundWorker1.IsBusy)
            {
                // The button stays disabled until RunWorkerCompleted re-enables it after a manual
                // run.
                this.buttonSellNow.Enabled = false;
                this.backgroundWorker1.CancelAsync();
                this.toolStripStatusLabel1.Text = "中止します。";
            }
        }

        /// <summary>
        /// Toggles the schedule. Stopping turns off timer1 and clears listBox1. Starting gives each
        /// slot of every auto-enabled account its next AutoSellTime from Common.GetNextTime, lists
        /// the slots sorted by time, and turns on timer1.
        /// </summary>
        private void buttonSellReserve_Click(object sender, EventArgs e)
        {
            if (this.buttonSellReserve.Text == "予約中止")
            {
                this.timer1.Enabled = false;
                this.buttonSellNow.Enabled = true;
                this.buttonSellReserve.Text = "予約開始";
                this.toolStripStatusLabel1.Text = "予約を中止しました。";
                this.listBox1.Items.Clear();
                return;
            }

            this.listBox1.Items.Clear();
            List<Selling> slots = new List<Selling>();
            for (int i = 0; i < listAccount.Count; i++)
            {
                if (this.listAccount[i].AutoEnabled)
                {
                    for (int j = 0; j < this.listAccount[i].SellTimes.Count; j++)
                    {
                        this.listAccount[i].SellTimes[j].AutoSellTime = Common.GetNextTime(0, this.listAccount[i].SellTimes[j].SellTime, this.listAccount[i].SellTimes[j].SellTimeMin);
                        slots.Add(this.listAccount[i].SellTimes[j]);
                    }
                }
            }
            // listBox1 is only a display. timer1_Tick reads the SellTimes entries directly.
            foreach (Selling item in slots.OrderBy(i => i.AutoSellTime))
            {
                this.listBox1.Items.Add(string.Format("{0} {1} {2}", item.NickName, item.Mode, item.str動作時刻));
            }
            this.timer1.Enabled = true;

            this.buttonSellNow.Enabled = false;
            this.buttonSellReserve.Text = "予約中止";
            this.toolStripStatusLabel1.Text = "予約を開始しました。";
        }

        /// <summary>
        /// While any worker is busy the tick does nothing, so only one job runs at a time. timer1
        /// is disabled during the scan, and finally re-enables it even after the early return.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.backgroundWorker1.IsBusy || this.backgroundWorker2.IsBusy || this.backgroundWorker5.IsBusy)
            {
                return;
            }
            this.timer1.Enabled = false;
            DateTime now = DateTime.Now;
            try
            {
                foreach (Account current in this.listAccount)
                {
                    if (current.AutoEnabled)
                    {
                        for (int i = 0; i < current.SellTimes.Count; i++)
                        {
                            // A slot is due when its time is set (not MinValue) and has passed.
                            // Setting it to MinValue marks it as started, so later ticks skip it.
                            if (current.SellTimes[i].AutoSellTime != DateTime.MinValue && current.SellTimes[i].AutoSellTime <= now)
                            {
                                current.SellTimes[i].AutoSellTime = DateTime.MinValue;

                                if (current.SellTimes[i].Mode == Selling.動作モード.出品)
                                {
                                    // The slot's folder is loaded into current.Items, and
                                    // backgroundWorker1 lists those items after logging in.
                                    current.Items = this.loadMercari(current.SellTimes[i].Folder);
                                    this.toolStripProgressBar1.Maximum = current.Items.Count;
                                    this.toolStripStatusLabel1.Text = string.Format("{0}の自動出品を実行", current.Email);
                                    this.backgroundWorker1.RunWorkerAsync(current);
                                }
                                else if (current.SellTimes[i].Mode == Selling.動作モード.削除)
                                {
                                    this.toolStripStatusLabel1.Text = string.Format("{0}の自動削除を実行", current.Email);
                                    this.backgroundWorker2.RunWorkerAsync(current);
                                }
                                else if (current.SellTimes[i].Mode == Selling.動作モード.停止)
                                {
                                    this.toolStripStatusLabel1.Text = string.Format("{0}の自動停止を実行", current.Email);
                                    this.backgroundWorker5.RunWorkerAsync(current);
                                }
                                // Only one slot is started per tick; the other due slots, of
                                // any account, wait for a later tick.
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex.Message);
            }
            finally
            {
                this.timer1.Enabled = true;
            }
        }

        /// <summary>
        /// For the header cell of column 0, checkBoxAll1 is drawn into a 100x100 bitmap, which is
        /// centred in the cell after default painting. Example: a 15x14 checkbox lands at (42,43).
        /// For a 30x25 cell, x is -35 and y is -37, so the middle of the bitmap lines up with the
        /// middle of the cell. Handled keeps the default painting from drawing over it.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex == -1)
            {
                using (Bitmap bitmap = new Bitmap(100, 100))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(Color.Transparent);
                    }
                    Point location = new Point((bitmap.Width - this.checkBoxAll1.Width) / 2, (bitmap.Height - this.checkBoxAll1.Height) / 2);
                    if (location.X < 0)
                    {
                        location.X = 0;
                    }
                    if (location.Y < 0)
                    {
                        location.Y = 0;
                    }
                    this.checkBoxAll1.DrawToBitmap(bitmap, new Rectangle(location.X, location.Y, bitmap.Width, bitmap.Height));
                    int x = (e.CellBounds.Width - bitmap.Width) / 2;
                    int y = (e.CellBounds.Height - bitmap.Height) / 2;
                    Point point = new Point(e.CellBounds.Left + x, e.CellBounds.Top + y);
                    e.Paint(e.ClipBounds, e.PaintParts);
                    e.Graphics.DrawImage(bitmap, point);
                    e.Handled = true;
                }
            }
            // On tab 0, the name, description and price cells turn red when the name is over 40
            // characters, the description over 1000, or the price under 300. The row index reads
            // listMercari directly, so grid rows are assumed to be in list order.
            if (this.tabControl1.SelectedIndex == 0 && e.RowIndex >= 0)
            {
                MercariItem mercariItem = this.listMercari[e.RowIndex];
                switch (e.ColumnIndex)
                {
                    case 5:
                        if (mercariItem.Name.Length > 40)
                        {
                            e.CellStyle.ForeColor = Color.Red;
                        }
                        else
                        {
                            e.CellStyle.ForeColor = Color.Black;
                        }
                        break;
                    case 6:
                        if (mercariItem.Description.Length > 1000)
                        {
                            e.CellStyle.ForeColor = Color.Red;
                        }
                        else
                        {
                            e.CellStyle.ForeColor = Color.Black;
                        }
                        break;
                    case 7:
                        if (mercariItem.Price < 300)
                        {
                            e.CellStyle.ForeColor = Color.Red;
                        }
                        else
                        {
                            e.CellStyle.ForeColor = Color.Black;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Fetches the on-sale list on the UI thread. It is refused during a schedule and needs
        /// both tokens. If getMercariItem returns false or throws, listSelling stays empty.
        /// SellCount and the Export button then follow the row count.
        /// </summary>
        private void buttonSellingList_Click(object sender, EventArgs e)
        {
            if (this.buttonSellReserve.Text == "予約中止")
            {
                MessageBox.Show("予約実行中です。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (this.currentAccount != null && !string.IsNullOrEmpty(this.currentAccount.AccessToken) && !string.IsNullOrEmpty(this.currentAccount.GlobalAccessToken))
            {
                this.listSelling.Clear();
                this.toolStripStatusLabel1.Text = "出品一覧取得";
                try
                {
                    if (this.getMercariItem(this.currentAccount))
                    {
                        foreach (MercariItem current in this.currentAccount.Sells)
                        {
                            this.listSelling.Add(current);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex.Message);
                }
                this.currentAccount.SellCount = this.listSelling.Count;
                if (this.tabControl1.SelectedIndex == 2)
                {
                    this.dataGridView1.ClearSelection();
                }
                this.toolStripStatusLabel1.Text = "出品一覧取得完了";
                this.buttonExport.Enabled = (this.listSelling.Count > 0);
                return;
            }
            MessageBox.Show("ログインしてください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
