using System.IO;
using System.Linq;
using MerPro;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

namespace Tests
{
    public class MercariApiTests
    {
        /// <summary>
        /// Every API test starts from a login that must succeed; Login fills in the account's
        /// seller fields and tokens.
        /// </summary>
        private static Account LoggedIn()
        {
            Account account = Stand.Seller();
            Assert.Equal("OK", MercariApi.Login(account));
            return account;
        }

        private static MercariItem Item(string image)
        {
            return new MercariItem()
            {
                Name = "ワンピース 花柄", Description = "春物です。", CategoryId = "111", ItemSizeId = "2", BrandId = "1", ItemCondition = "1",
                ShippingPayer = "1", ShippingMethod = "2", ShippingFromArea = "13", ShippingDuration = "1", Price = 2000, SalesFee = 200, Image1 = image,
            };
        }

        [Fact]
        public void LoginChecksThePasswordEachTimeUntilItSucceeds()
        {
            MercariServer server = Stand.Mercari();
            Account account = LoggedIn();
            Assert.Equal("100001", account.SellerId);
            Assert.Equal("出品テスト", account.SellerName);
            Account wrong = Stand.Seller();
            wrong.Password = "wrong";
            // The wrong password fails the same way on a repeat call, and SellerId stays empty
            // after a failed login.
            Assert.Equal("メールアドレスまたはパスワードが正しくありません。", MercariApi.Login(wrong));
            Assert.Equal("メールアドレスまたはパスワードが正しくありません。", MercariApi.Login(wrong));
            Assert.Equal("", wrong.SellerId);
            // +, &, % and = carry meaning in form-encoded bodies. The login succeeds only if the
            // password reaches the server intact.
            server.Get<JObject>("seller")["password"] = "p+ss&w%rd=1";
            Account odd = Stand.Seller();
            odd.Password = "p+ss&w%rd=1";
            Assert.Equal("OK", MercariApi.Login(odd));
        }

        [Fact]
        public void CallsWithATokenPairTheStandInDidNotIssueAreRefused()
        {
            Stand.Mercari();
            // These tokens were never issued by the server. Every call must come back empty, null
            // or false rather than throw.
            var forged = new Account() { AccessToken = "a", GlobalAccessToken = "b", SellerId = "100001" };
            long pager = 0;
            bool next;
            Assert.Empty(MercariApi.GetItems(forged, ref pager, out next, ""));
            Assert.Null(MercariApi.GetItem(forged, "m100000001"));
            Assert.False(MercariApi.AddComment(forged, "m100000001", "こんにちは"));
            Assert.False(MercariApi.Cancel(forged, "m100000001"));
        }

        [Fact]
        public void ExhibitionListsAnItemThatGetItemsAndGetItemShowUntilStopOrCancel()
        {
            Stand.Mercari();
            Account account = LoggedIn();
            string folder = Stand.TempFolder();
            string jpeg = MercariApi.getExhibitionImage(Stand.Picture(folder, "a.png"), folder);
            // Every JPEG starts with the bytes FF D8, so the converted file is a real JPEG
            // whatever its name.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpeg).Take(2));
            File.WriteAllText(Path.Combine(folder, "b.png"), "no picture");
            // A picture that cannot be decoded yields a path with no file behind it rather than an
            // exception.
            Assert.False(File.Exists(MercariApi.getExhibitionImage(Path.Combine(folder, "b.png"), folder)));

            string message;
            MercariItem item = Item(jpeg);
            Assert.True(MercariApi.Exhibition(account, item, out message));
            long pager = 0;
            bool next;
            MercariItem listed = MercariApi.GetItems(account, ref pager, out next, "on_sale").First();
            Assert.Equal("ワンピース 花柄", listed.Name);
            Assert.Equal(2000, listed.Price);

            // Both GetItem overloads must resolve the ids set in Item into display names and a
            // .jpg picture.
            foreach (MercariItem full in new[] { MercariApi.GetItem(account, listed.Id), MercariApi.GetItem(account, listed.Id, listed.checksum) })
            {
                Assert.Equal(new[] { "レディース", "トップス", "Tシャツ/カットソー(半袖/袖なし)" }, new[] { full.Category1, full.Category2, full.Category3 });
                Assert.Equal(new[] { "新品、未使用", "送料込み(出品者負担)", "らくらくメルカリ便", "東京都", "1~2日で発送" },
                    new[] { full.ItemCondition, full.ShippingPayer, full.ShippingMethod, full.ShippingFromArea, full.ShippingDuration });
                Assert.EndsWith(".jpg", full.Image1);
            }
            Assert.Equal("M", MercariApi.GetItem(account, listed.Id).Size);

            // Stop applies to the new listing and Cancel to a preloaded one. Both must leave the
            // on_sale list.
            Assert.True(MercariApi.Stop(account, listed.Id));
            Assert.True(MercariApi.Cancel(account, "m100000002"));
            pager = 0;
            var onSale = MercariApi.GetItems(account, ref pager, out next, "on_sale").Select(i => i.Id).ToList();
            Assert.DoesNotContain(listed.Id, onSale);
            Assert.DoesNotContain("m100000002", onSale);
            // Cancelling an item that is no longer on sale is refused.
            Assert.False(MercariApi.Cancel(account, listed.Id));
        }

        [Fact]
        public void ExhibitionReturnsTheStandInsReasonForARefusedListing()
        {
            Stand.Mercari();
            Account account = LoggedIn();
            string folder = Stand.TempFolder();
            MercariItem item = Item(MercariApi.getExhibitionImage(Stand.Picture(folder, "a.png"), folder));
            string message;
            // The server's refusal text is passed back unchanged in message.
            item.CategoryId = "";
            Assert.False(MercariApi.Exhibition(account, item, out message));
            Assert.Equal("カテゴリが正しくありません。", message);
            // An empty image path is still sent, and the server's reason for it comes back.
            item = Item("");
            Assert.False(MercariApi.Exhibition(account, item, out message));
            Assert.Equal("画像を1枚以上登録してください。", message);
        }

        [Fact]
        public void CommentsAddedAndDeletedShowInGetComments()
        {
            Stand.Mercari();
            Account account = LoggedIn();
            Assert.Equal("値下げは可能ですか？", MercariApi.GetComments(account, "m100000001").Single().Message);
            // The & must survive encoding, and the server records the comment under the logged-in
            // seller's id.
            Assert.True(MercariApi.AddComment(account, "m100000001", "300円までなら可能です & 送料込み"));
            Comment added = MercariApi.GetComments(account, "m100000001").Last();
            Assert.Equal("300円までなら可能です & 送料込み", added.Message);
            Assert.Equal("100001", added.UserId);
            Assert.True(MercariApi.DeleteComment(account, added.Id));
            Assert.Single(MercariApi.GetComments(account, "m100000001"));
            // Deleting the same comment twice fails the second time.
            Assert.False(MercariApi.DeleteComment(account, added.Id));
        }

        [Fact]
        public void MessagesShippingAndReviewChangeTheTransaction()
        {
            Stand.Mercari();
            Account account = LoggedIn();
            var trading = new MercariItem() { Id = "m100000004", Name = "Tシャツ 黒" };
            Assert.True(MercariApi.AddMessage(account, trading.Id, "本日発送します。"));
            Assert.Equal(new[] { "よろしくお願いします。", "本日発送します。" }, MercariApi.GetMessages(account, trading.Id).Select(m => m.Body));

            Transaction transaction = MercariApi.GetTransaction(account, trading);
            Assert.Equal("wait_shipping", transaction.Status);
            Assert.Equal("150-0001", transaction.Zip);
            Assert.Equal("神宮前1-1-1", transaction.Address1);
            // A review is refused while the transaction waits for shipping. Shipped moves it on to
            // wait_review.
            Assert.False(MercariApi.Review(account, trading.Id, "200001", "good", "ありがとうございました"));
            Assert.True(MercariApi.Shipped(account, trading.Id, transaction.Id));
            Assert.Equal("wait_review", MercariApi.GetTransaction(account, trading).Status);
            Assert.True(MercariApi.Review(account, trading.Id, "200001", "good", "ありがとうございました"));
            Assert.Equal("done", MercariApi.GetTransaction(account, trading).Status);
            long pager = 0;
            bool next;
            // A finished transaction must list its item under sold_out.
            Assert.Contains(MercariApi.GetItems(account, ref pager, out next, "sold_out"), i => i.Id == trading.Id);
        }
    }
}
