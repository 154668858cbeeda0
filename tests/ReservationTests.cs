using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MerPro;
using Stubs;
using Xunit;

namespace Tests
{
    public class ReservationTests
    {
        /// <summary>
        /// Drops seconds and sub-seconds so results compare equal with GetNextTime, which works to
        /// the minute.
        /// </summary>
        private static DateTime Minute(DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
        }

        [Fact]
        public void GetNextTimeIsTheComingHourAndMinuteAfterTheDayInterval()
        {
            DateTime ahead = Minute(DateTime.Now.AddMinutes(5));
            DateTime past = Minute(DateTime.Now.AddMinutes(-5));
            Assert.Equal(ahead, Common.GetNextTime(0, ahead.Hour, ahead.Minute));
            // A time already past today moves to tomorrow when the interval is 0.
            Assert.Equal(past.AddDays(1), Common.GetNextTime(0, past.Hour, past.Minute));
            // With interval 2, the passed time lands two days from today, not three.
            Assert.Equal(DateTime.Today.AddDays(2).Add(past.TimeOfDay), Common.GetNextTime(2, past.Hour, past.Minute));
        }

        [Fact]
        public void DueSlotsOfEveryAccountRunOneATimeAndAreScheduledAgainEvenWhenTheLoginIsRefused()
        {
            MercariServer server = Stand.Mercari();
            string data = Stand.TempFolder();
            using (MainForm form = ListingTests.LoggedIn(data))
            {
                ListingTests.Prepared(form, "本");
                Account account = form.Get<BindingList<Account>>("listAccount").Single();
                account.AutoEnabled = true;
                account.IntervalDay = 1;
                DateTime now = DateTime.Now;
                account.SellTimes.Add(new Selling() { Mode = Selling.動作モード.停止, SellTime = now.Hour, SellTimeMin = now.Minute, NickName = "停止" });
                account.SellTimes.Add(new Selling() { Mode = Selling.動作モード.出品, Folder = "本", SellTime = now.Hour, SellTimeMin = now.Minute, NickName = "出品" });
                Account second = Stand.Seller();
                second.AutoEnabled = true;
                second.IntervalDay = 1;
                second.SellTimes.Add(new Selling() { Mode = Selling.動作モード.停止, SellTime = now.Hour, SellTimeMin = now.Minute, NickName = "停止2" });
                form.Get<BindingList<Account>>("listAccount").Add(second);
                Account refused = Stand.Seller();
                refused.Password = "wrong";
                refused.AutoEnabled = true;
                refused.IntervalDay = 1;
                refused.SellTimes.Add(new Selling() { Mode = Selling.動作モード.出品, Folder = "本", SellTime = now.Hour, SellTimeMin = now.Minute, NickName = "出品3" });
                refused.SellTimes.Add(new Selling() { Mode = Selling.動作モード.削除, SellTime = now.Hour, SellTimeMin = now.Minute, NickName = "削除3" });
                form.Get<BindingList<Account>>("listAccount").Add(refused);
                // Five slots over three accounts: two on the logged-in account, one on a second
                // account with the same seller, two on an account whose login is refused.
                Selling[] slots = account.SellTimes.Concat(second.SellTimes).Concat(refused.SellTimes).ToArray();
                form.Call("buttonSellReserve_Click", null, EventArgs.Empty);
                Assert.Equal(5, form.Get<ListBox>("listBox1").Items.Count);
                Assert.Equal("予約中止", form.Get<Button>("buttonSellReserve").Text);
                var seen = new System.Collections.Generic.List<string>();
                using (Timer answer = Stand.AnswerMessageBoxes(seen))
                {
                    // While reservations run, opening ID management and closing the tool must each
                    // be refused with a message, and the form must stay open.
                    form.Call("iD管理ToolStripMenuItem_Click", null, EventArgs.Empty);
                    form.Call("ツールの終了ToolStripMenuItem_Click", null, EventArgs.Empty);
                }
                Assert.Equal(new[] { "予約実行中です。", "予約実行中です。" }, seen);
                Assert.False(form.IsDisposed);

                // Makes every slot due at once.
                slots.ToList().ForEach(s => s.AutoSellTime = DateTime.Now.AddSeconds(-1));
                form.Call("timer1_Tick", null, EventArgs.Empty);
                // One tick starts only one slot. The running slot's time is held at
                // DateTime.MinValue until it finishes.
                Assert.Single(slots, s => s.AutoSellTime == DateTime.MinValue);
                // Done once every slot has a future time and all three workers are idle.
                Stand.Until(() => slots.All(s => s.AutoSellTime > DateTime.Now)
                    && new[] { "backgroundWorker1", "backgroundWorker2", "backgroundWorker5" }.All(w => !form.Get<BackgroundWorker>(w).IsBusy));
                Assert.Equal("stop", (string)server.Listings.Single(l => (string)l["name"] == "新しい文庫本")["status"]);
                // After the stop and delete slots have run, nothing remains on sale.
                Assert.DoesNotContain(server.Listings, l => (string)l["status"] == "on_sale");
                // Every slot, the refused login's included, is rescheduled a day ahead at its own
                // hour and minute.
                Assert.All(slots, s => Assert.Equal(Common.GetNextTime(1, now.Hour, now.Minute), s.AutoSellTime));

                // A second click ends the reservation run and stops the timer.
                form.Call("buttonSellReserve_Click", null, EventArgs.Empty);
                Assert.Equal("予約開始", form.Get<Button>("buttonSellReserve").Text);
                Assert.False(form.Get<Timer>("timer1").Enabled);
            }
        }

        [Fact]
        public void AutoFormSavesEachAccountsScheduleOnOk()
        {
            Stand.Mercari();
            string data = Stand.TempFolder();
            using (MainForm form = ListingTests.LoggedIn(data))
            {
                ListingTests.Prepared(form, "本");
                Stand.WhenShown<AutoForm>(f =>
                {
                    f.Get<CheckBox>("checkEnabled").Checked = true;
                    f.Get<NumericUpDown>("numericDay").Value = 2;
                    f.Get<NumericUpDown>("numericHour").Value = 9;
                    f.Get<ComboBox>("comboFolder").SelectedItem = "本";
                    f.Call("addSlot");
                    // The second slot is made in delete mode; the folder chosen for the first slot
                    // is not saved with it.
                    f.Get<ComboBox>("comboMode").SelectedItem = Selling.動作モード.削除;
                    f.Call("addSlot");
                });
                form.Call("自動出品設定AToolStripMenuItem_Click", null, EventArgs.Empty);
                // The removal made in this second showing is not kept, as the restart below still
                // finds both slots.
                Stand.WhenShown<AutoForm>(f => f.Call("removeSlot"), false);
                form.Call("自動出品設定AToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            using (MainForm form = Stand.Form(data))
            {
                Account account = form.Get<BindingList<Account>>("listAccount").Single();
                Assert.True(account.AutoEnabled);
                Assert.Equal(2, account.IntervalDay);
                Assert.Equal(new[] { Selling.動作モード.出品, Selling.動作モード.削除 }, account.SellTimes.Select(s => s.Mode).ToArray());
                Assert.Equal(new[] { "本", "" }, account.SellTimes.Select(s => s.Folder));
                Assert.Equal(9, account.SellTimes[0].SellTime);
            }
        }
    }
}
