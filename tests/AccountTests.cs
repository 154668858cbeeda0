using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MerPro;
using Xunit;

namespace Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Queued before the menu click because a dialog shown modally keeps the click from
        /// returning until it closes. The timer then acts from inside the dialog's message loop.
        /// </summary>
        private static void AddAccount(MainForm form, string email, string password)
        {
            Stand.WhenShown<AccountForm>(f =>
            {
                f.Get<TextBox>("textEmail").Text = email;
                f.Get<TextBox>("textPassword").Text = password;
                f.Call("addAccount");
            });
            form.Call("iD管理ToolStripMenuItem_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void AccountsAddedInAccountFormAreThereAfterARestartAndCancelKeepsThem()
        {
            Stand.Mercari();
            string data = Stand.TempFolder();
            using (MainForm form = Stand.Form(data))
            {
                AddAccount(form, "seller@example.com", "password");
                // Removing and then pressing Cancel must leave the account in place. The next form
                // on the same folder checks that it was kept and saved.
                Stand.WhenShown<AccountForm>(f => f.Call("removeAccount"), false);
                form.Call("iD管理ToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            // A new MainForm on the same data folder stands for a restart.
            using (MainForm form = Stand.Form(data))
            {
                Account account = Assert.Single(form.Get<BindingList<Account>>("listAccount"));
                Assert.Equal("password", account.Password);
                // This time the removal is confirmed with OK, so the third start must find no
                // account.
                Stand.WhenShown<AccountForm>(f => f.Call("removeAccount"));
                form.Call("iD管理ToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            using (MainForm form = Stand.Form(data))
            {
                Assert.Empty(form.Get<BindingList<Account>>("listAccount"));
            }
        }

        [Fact]
        public void LoginSetsTheCurrentAccountOnlyWithTheRightPassword()
        {
            Stand.Mercari();
            using (MainForm form = Stand.Form(Stand.TempFolder()))
            {
                AddAccount(form, "seller@example.com", "wrong");
                form.Call("buttonLogin_Click", null, EventArgs.Empty);
                Assert.Null(form.Get<Account>("currentAccount"));
                Assert.Equal("ログイン失敗(メールアドレスまたはパスワードが正しくありません。)", form.Get<Label>("labelAccount").Text);

                AddAccount(form, "seller@example.com", "password");
                // The first account, with the wrong password, stays at index 0, so the one just
                // added is at 1.
                form.Get<ComboBox>("comboAccount").SelectedIndex = 1;
                form.Call("buttonLogin_Click", null, EventArgs.Empty);
                Assert.Equal("100001", form.Get<Account>("currentAccount").SellerId);
                Assert.StartsWith("seller@example.com", form.Get<Label>("labelAccount").Text);
            }
        }

        [Fact]
        public void OptionsAreKeptOnOkOnlyAndThereAfterARestart()
        {
            Stand.Mercari();
            string data = Stand.TempFolder();
            using (MainForm form = Stand.Form(data))
            {
                Stand.WhenShown<OptionForm>(f => f.Get<NumericUpDown>("interval1").Value = 90);
                form.Call("オプション設定OToolStripMenuItem_Click", null, EventArgs.Empty);
                // Cancel must throw away the 10 and keep the 90 that was accepted with OK.
                Stand.WhenShown<OptionForm>(f => f.Get<NumericUpDown>("interval1").Value = 10, false);
                form.Call("オプション設定OToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(90, form.Get<Setting>("setting").Interval1);
            }
            using (MainForm form = Stand.Form(data))
            {
                Assert.Equal(90, form.Get<Setting>("setting").Interval1);
            }
        }

        [Fact]
        public void AboutBoxNamesTheProgramAndItsVersionAndExitCloses()
        {
            Stand.Mercari();
            using (MainForm form = Stand.Form(Stand.TempFolder()))
            {
                string[] texts = null;
                Stand.WhenShown<AboutBox>(f => texts = f.Controls.OfType<Label>().Select(l => l.Text).ToArray());
                form.Call("バージョン情報AToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Contains("MerPro", texts);
                Assert.Contains("1.0.0.0", texts);
                form.Call("ツールの終了ToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void TheDataFolderMenuItemHandsTheFolderToXdgOpenAndMerProStaysOpen()
        {
            Stand.Mercari();
            string bin = Stand.TempFolder();
            string opened = Path.Combine(bin, "opened");
            // The script writes to a side file and then renames it. Until polls for the file's
            // existence, so it can never read a half-written file.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + ".new && mv " + opened + ".new " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Put first on PATH so this script is found before any real xdg-open. PATH is set back
            // after the form is disposed.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            string data = Stand.TempFolder();
            using (MainForm form = Stand.Form(data))
            {
                form.Get<ToolStripMenuItem>("商品データフォルダを開くToolStripMenuItem").PerformClick();
                Stand.Until(() => File.Exists(opened));
                // echo ends its output with a newline, hence the trailing "\n".
                Assert.Equal(data + "\n", File.ReadAllText(opened));
                Assert.False(form.IsDisposed);
            }
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
