using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MerPro;
using NPOI.SS.UserModel;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

namespace Tests
{
    public class ListingTests
    {
        /// <summary>A MainForm logged in as the stand-in's seller, with one-second waits.</summary>
        public static MainForm LoggedIn(string data)
        {
            MainForm form = Stand.Form(data);
            // The server accepts the seller from Stand.Seller(), so the login click leaves a
            // current account for the tests.
            form.Get<BindingList<Account>>("listAccount").Add(Stand.Seller());
            form.Call("buttonLogin_Click", null, EventArgs.Empty);
            // Replacing the setting after login makes the listing loop wait one unit between steps
            // instead of the configured intervals.
            form.Set("setting", new Setting() { Interval1 = 1, Interval2 = 1, Interval3 = 1, Interval4 = 1 });
            return form;
        }

        public static void Prepared(MainForm form, string folder)
        {
            string pictures = Stand.TempFolder();
            Stand.Picture(pictures, "a.png");
            // Imports two rows into folder; the picture folder is separate and is discarded.
            ImportTests.Import(form, ImportTests.Sheet(pictures,
                ImportTests.Row("○", "新しい文庫本", "文学/小説", "700", "a.png"),
                ImportTests.Row("○", "文庫本 3冊セット", "文学/小説", "500", "a.png")), folder);
        }

        [Fact]
        public void ListNowListsTheSelectedItemsButNotOnesAlreadyOnSale()
        {
            MercariServer server = Stand.Mercari();
            string data = Stand.TempFolder();
            using (MainForm form = LoggedIn(data))
            {
                Prepared(form, "本");
                var items = form.Get<BindingList<MercariItem>>("listMercari");
                items.ToList().ForEach(i => i.Selected = true);
                var seen = new List<string>();
                using (Timer answer = Stand.AnswerMessageBoxes(seen))
                {
                    form.Call("buttonSellNow_Click", null, EventArgs.Empty);
                    // Waiting for the worker as well as the message boxes makes sure the results
                    // and labels below are final.
                    Stand.Until(() => seen.Count == 2 && !form.Get<BackgroundWorker>("backgroundWorker1").IsBusy);
                }
                Assert.Equal("全ての出品を終了しました。\r\n成功:1件 失敗:1件", seen[1]);
                // "文庫本 3冊セット" is already listed on the server, so it fails and no second listing
                // is made for it.
                Assert.Equal(new[] { "OK", "既に出品中です。" }, items.Select(i => i.出品結果));
                Assert.Equal("1", form.Get<Label>("labelSuccess").Text);
                JToken listed = server.Listings.Single(l => (string)l["name"] == "新しい文庫本");
                Assert.Equal("211", (string)listed["category_id"]);
                // The fee sent is a tenth of the 700 price.
                Assert.Equal("70", (string)listed["sales_fee"]);
                Assert.Single(server.Listings, l => (string)l["name"] == "文庫本 3冊セット");
                Assert.Contains(form.Get<BindingList<MercariItem>>("listSelling"), i => i.Name == "新しい文庫本");

                items.ToList().ForEach(i => i.Selected = true);
                using (Timer answer = Stand.AnswerMessageBoxes(seen))
                {
                    form.Call("buttonSellNow_Click", null, EventArgs.Empty);
                    // Listing the same items again is refused at the start. The second message
                    // counted here carries the reason checked next.
                    Stand.Until(() => seen.Count == 4);
                }
                Assert.Equal("既に出品中の商品があります。", seen[3]);

                using (Timer answer = Stand.AnswerMessageBoxes(seen))
                {
                    // Puts the button in its running state, then delivers a completion with a
                    // network error. The handler must still restore the idle caption.
                    form.Get<Button>("buttonSellNow").Text = "中止";
                    form.Call("backgroundWorker1_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(null, new System.Net.WebException("切断"), false));
                }
                Assert.Equal("今すぐ出品", form.Get<Button>("buttonSellNow").Text);
            }
        }

        [Fact]
        public void TheSellingListFetchesEveryPageAndFillsTheTabsAndExports()
        {
            Stand.Mercari();
            string data = Stand.TempFolder();
            using (MainForm form = LoggedIn(data))
            {
                Account account = form.Get<Account>("currentAccount");
                string jpeg = MercariApi.getExhibitionImage(Stand.Picture(data, "a.png"), data);
                // Adding PageSize listings to the server's preloaded ones makes the selling list
                // span more than one page. A single-page fetch would miss some.
                for (int i = 0; i < MercariServer.PageSize; i++)
                {
                    string message;
                    Assert.True(MercariApi.Exhibition(account, new MercariItem() { Name = "本 " + i, Description = "説明", CategoryId = "212", ItemCondition = "3", ShippingPayer = "1", ShippingMethod = "3", ShippingFromArea = "13", ShippingDuration = "2", Price = 300, Image1 = jpeg }, out message));
                }
                form.Call("buttonSellingList_Click", null, EventArgs.Empty);
                Assert.Equal(3 + MercariServer.PageSize, form.Get<BindingList<MercariItem>>("listSelling").Count);
                Assert.Equal("Tシャツ 黒", form.Get<BindingList<MercariItem>>("listTrading").Single().Name);
                Assert.Equal("小説 単行本", form.Get<BindingList<MercariItem>>("listSold").Single().Name);
                Assert.True(form.Get<Button>("buttonExport").Enabled);

                string file = Path.Combine(data, "export.xlsx");
                form.Call("exportExcel", file);
                using (var stream = new FileStream(file, FileMode.Open))
                {
                    ISheet sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                    // LastRowNum is zero-based and row 0 is the header, so it equals the number of
                    // exported items.
                    Assert.Equal(3 + MercariServer.PageSize, sheet.LastRowNum);
                    Assert.Equal("本 4", sheet.GetRow(1).GetCell(1).StringCellValue);
                    // Column 1 holds the name and column 3 the price, written as a number.
                    Assert.Equal(300, sheet.GetRow(1).GetCell(3).NumericCellValue);
                }
            }
        }

        [Fact]
        public void DeletingASelectedListingCancelsItOnTheStandIn()
        {
            MercariServer server = Stand.Mercari();
            using (MainForm form = LoggedIn(Stand.TempFolder()))
            {
                form.Call("buttonSellingList_Click", null, EventArgs.Empty);
                var selling = form.Get<BindingList<MercariItem>>("listSelling");
                selling.First(i => i.Id == "m100000003").Selected = true;
                form.Call("buttonDeleteItem_Click", null, EventArgs.Empty);
                // The selling list starts with three items, so two are left once the cancel
                // finishes.
                Stand.Until(() => !form.Get<BackgroundWorker>("backgroundWorker2").IsBusy && selling.Count == 2);
                Assert.DoesNotContain(server.Listings, l => (string)l["id"] == "m100000003");
                Assert.Equal("1", form.Get<Label>("labelComplete").Text);
            }
        }
    }
}
