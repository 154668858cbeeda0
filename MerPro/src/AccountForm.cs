using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MerPro
{
    /// <summary>Adds, edits and removes accounts on copies; OK hands the copies back in Accounts.</summary>
    public class AccountForm : Form
    {
        private readonly BindingList<Account> accounts = new BindingList<Account>();
        private readonly ListBox listBoxAccount = new ListBox() { Height = 100 };
        private readonly TextBox textEmail = new TextBox();
        private readonly TextBox textPassword = new TextBox() { UseSystemPasswordChar = true };

        public AccountForm()
        {
            Text = "ID管理";
            int y = 12;
            DialogLayout.Row(this, "アカウント", listBoxAccount, ref y);
            DialogLayout.Row(this, "メールアドレス", textEmail, ref y);
            DialogLayout.Row(this, "パスワード", textPassword, ref y);
            var buttonAdd = new Button() { Text = "追加", Location = new Point(128, y) };
            var buttonUpdate = new Button() { Text = "変更", Location = new Point(210, y) };
            var buttonRemove = new Button() { Text = "削除", Location = new Point(292, y) };
            Controls.AddRange(new Control[] { buttonAdd, buttonUpdate, buttonRemove });
            DialogLayout.OkCancel(this, y + 36);
            listBoxAccount.DataSource = accounts;
            listBoxAccount.SelectedIndexChanged += (s, e) => showAccount();
            buttonAdd.Click += (s, e) => addAccount();
            buttonUpdate.Click += (s, e) => updateAccount();
            buttonRemove.Click += (s, e) => removeAccount();
        }

        public Account[] Accounts
        {
            get { return accounts.ToArray(); }
            set
            {
                accounts.Clear();
                foreach (Account a in value)
                {
                    accounts.Add(a.Copy());
                }
            }
        }

        private void showAccount()
        {
            Account account = listBoxAccount.SelectedItem as Account;
            textEmail.Text = account == null ? "" : account.Email;
            textPassword.Text = account == null ? "" : account.Password;
        }

        private void addAccount()
        {
            if (textEmail.Text.Trim().Length == 0) return;
            accounts.Add(new Account() { Email = textEmail.Text.Trim(), Password = textPassword.Text });
            listBoxAccount.SelectedIndex = accounts.Count - 1;
        }

        private void updateAccount()
        {
            Account account = listBoxAccount.SelectedItem as Account;
            if (account == null || textEmail.Text.Trim().Length == 0) return;
            account.Email = textEmail.Text.Trim();
            account.Password = textPassword.Text;
            accounts.ResetItem(listBoxAccount.SelectedIndex);
        }

        private void removeAccount()
        {
            if (listBoxAccount.SelectedIndex >= 0)
            {
                accounts.RemoveAt(listBoxAccount.SelectedIndex);
            }
        }
    }
}
