using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MerPro
{
    /// <summary>
    /// The schedule of each account: whether it runs, its day interval, which listings deletion
    /// skips, and its slots. OK copies the edits into the accounts and saves them in DataPath.
    /// </summary>
    public class AutoForm : Form
    {
        private Account[] accounts = new Account[0];
        private readonly Dictionary<Account, Account> copies = new Dictionary<Account, Account>();
        private readonly ComboBox comboAccount = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox checkEnabled = new CheckBox() { Text = "自動実行する" };
        private readonly NumericUpDown numericDay = new NumericUpDown() { Maximum = 365 };
        private readonly CheckBox checkSkipComment = new CheckBox() { Text = "コメントありは削除しない", Width = 300 };
        private readonly CheckBox checkSkipLike = new CheckBox() { Text = "いいねありは削除しない", Width = 300 };
        private readonly ListBox listSlot = new ListBox() { Height = 80 };
        private readonly NumericUpDown numericHour = new NumericUpDown() { Maximum = 23 };
        private readonly NumericUpDown numericMinute = new NumericUpDown() { Maximum = 59 };
        private readonly ComboBox comboMode = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboFolder = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox textNickName = new TextBox();

        public AutoForm()
        {
            Text = "自動出品設定";
            int y = 12;
            DialogLayout.Row(this, "アカウント", comboAccount, ref y);
            DialogLayout.Row(this, "", checkEnabled, ref y);
            DialogLayout.Row(this, "間隔(日)", numericDay, ref y);
            DialogLayout.Row(this, "", checkSkipComment, ref y);
            DialogLayout.Row(this, "", checkSkipLike, ref y);
            DialogLayout.Row(this, "予約", listSlot, ref y);
            DialogLayout.Row(this, "時", numericHour, ref y);
            DialogLayout.Row(this, "分", numericMinute, ref y);
            DialogLayout.Row(this, "動作", comboMode, ref y);
            DialogLayout.Row(this, "フォルダ(出品)", comboFolder, ref y);
            DialogLayout.Row(this, "名前", textNickName, ref y);
            var buttonAdd = new Button() { Text = "予約追加", Location = new Point(128, y) };
            var buttonRemove = new Button() { Text = "予約削除", Location = new Point(210, y) };
            Controls.AddRange(new Control[] { buttonAdd, buttonRemove });
            DialogLayout.OkCancel(this, y + 36).Click += (s, e) => save();
            comboMode.Items.AddRange(Enum.GetValues(typeof(Selling.動作モード)).Cast<object>().ToArray());
            comboMode.SelectedIndex = 0;
            comboAccount.SelectedIndexChanged += (s, e) => showAccount();
            checkEnabled.CheckedChanged += (s, e) => { if (current != null) current.AutoEnabled = checkEnabled.Checked; };
            numericDay.ValueChanged += (s, e) => { if (current != null) current.IntervalDay = (int)numericDay.Value; };
            checkSkipComment.CheckedChanged += (s, e) => { if (current != null) current.DeleteSkipComment = checkSkipComment.Checked; };
            checkSkipLike.CheckedChanged += (s, e) => { if (current != null) current.DeleteSkipLike = checkSkipLike.Checked; };
            buttonAdd.Click += (s, e) => addSlot();
            buttonRemove.Click += (s, e) => removeSlot();
        }

        public Setting Setting { get; set; }
        public string DataPath { get; set; }
        public string[] Folders { set { comboFolder.Items.Clear(); comboFolder.Items.AddRange(value); } }

        public Account[] Accounts
        {
            get { return accounts; }
            set
            {
                accounts = value;
                copies.Clear();
                foreach (Account a in value)
                {
                    copies[a] = a.Copy();
                }
                comboAccount.Items.Clear();
                comboAccount.Items.AddRange(value);
                if (value.Length > 0) comboAccount.SelectedIndex = 0;
            }
        }

        private Account current
        {
            get { Account a = comboAccount.SelectedItem as Account; return a == null ? null : copies[a]; }
        }

        private void showAccount()
        {
            Account a = current;
            checkEnabled.Checked = a.AutoEnabled;
            numericDay.Value = a.IntervalDay;
            checkSkipComment.Checked = a.DeleteSkipComment;
            checkSkipLike.Checked = a.DeleteSkipLike;
            listSlot.Items.Clear();
            foreach (Selling s in a.SellTimes)
            {
                listSlot.Items.Add(string.Format("{0:00}:{1:00} {2} {3} {4}", s.SellTime, s.SellTimeMin, s.Mode, s.Folder, s.NickName));
            }
        }

        private void addSlot()
        {
            if (current == null) return;
            var mode = (Selling.動作モード)comboMode.SelectedItem;
            if (mode == Selling.動作モード.出品 && comboFolder.SelectedItem == null)
            {
                MessageBox.Show("出品するフォルダを選択してください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            current.SellTimes.Add(new Selling()
            {
                SellTime = (int)numericHour.Value,
                SellTimeMin = (int)numericMinute.Value,
                Mode = mode,
                Folder = mode == Selling.動作モード.出品 ? (string)comboFolder.SelectedItem : "",
                NickName = textNickName.Text.Length > 0 ? textNickName.Text : current.Email,
            });
            showAccount();
        }

        private void removeSlot()
        {
            if (current == null || listSlot.SelectedIndex < 0) return;
            current.SellTimes.RemoveAt(listSlot.SelectedIndex);
            showAccount();
        }

        private void save()
        {
            foreach (Account a in accounts)
            {
                Account copy = copies[a];
                a.AutoEnabled = copy.AutoEnabled;
                a.IntervalDay = copy.IntervalDay;
                a.DeleteSkipComment = copy.DeleteSkipComment;
                a.DeleteSkipLike = copy.DeleteSkipLike;
                a.SellTimes = copy.SellTimes;
            }
            Common.Save(Path.Combine(DataPath, Common.AccountFile), accounts.ToList());
        }
    }
}
