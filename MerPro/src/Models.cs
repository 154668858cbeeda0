using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace MerPro
{
    /// <summary>A Mercari seller account; the tokens come from MercariApi.Login and are not saved.</summary>
    public class Account
    {
        public string Email { get; set; } = "";
        public string Password { get; set; } = "";
        [XmlIgnore] public string AccessToken { get; set; } = "";
        [XmlIgnore] public string GlobalAccessToken { get; set; } = "";
        [XmlIgnore] public DateTime ExpirationDate { get; set; }
        [XmlIgnore] public string SellerId { get; set; } = "";
        [XmlIgnore] public string SellerName { get; set; } = "";
        [XmlIgnore] public List<string> Logs { get; set; } = new List<string>();
        [XmlIgnore] public List<MercariItem> Sells { get; set; } = new List<MercariItem>();
        [XmlIgnore] public List<MercariItem> Items { get; set; } = new List<MercariItem>();
        [XmlIgnore] public int SellCount { get; set; }
        public bool AutoEnabled { get; set; }
        public int IntervalDay { get; set; }
        public bool DeleteSkipComment { get; set; }
        public bool DeleteSkipLike { get; set; }
        public List<Selling> SellTimes { get; set; } = new List<Selling>();

        /// <summary>A copy of what is saved, with a list of slots of its own, for a dialog to edit.</summary>
        public Account Copy()
        {
            return new Account()
            {
                Email = Email,
                Password = Password,
                AutoEnabled = AutoEnabled,
                IntervalDay = IntervalDay,
                DeleteSkipComment = DeleteSkipComment,
                DeleteSkipLike = DeleteSkipLike,
                SellTimes = new List<Selling>(SellTimes),
            };
        }

        public override string ToString()
        {
            return Email;
        }
    }

    /// <summary>One scheduled job of an account.</summary>
    public class Selling
    {
        public enum 動作モード { 出品, 削除, 停止 }
        public string NickName { get; set; } = "";
        public 動作モード Mode { get; set; }
        public int SellTime { get; set; }
        public int SellTimeMin { get; set; }
        public string Folder { get; set; } = "";
        [XmlIgnore] public DateTime AutoSellTime { get; set; }
        public string str動作時刻 { get { return AutoSellTime.ToString("yyyy/MM/dd HH:mm"); } }
    }

    public class Setting
    {
        public int Interval1 { get; set; } = 60;
        public int Interval2 { get; set; } = 5;
        public int Interval3 { get; set; } = 10;
        public int Interval4 { get; set; } = 5;
        public int ResubmitInterval { get; set; } = 5;
    }

    /// <summary>A prepared item or a listing; the master fields hold names, or ids in the copy sent to Exhibition.</summary>
    public class MercariItem
    {
        [XmlIgnore] public bool Selected { get; set; }
        public string 在庫 { get; set; } = "";
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string Category1 { get; set; } = "";
        public string Category2 { get; set; } = "";
        public string Category3 { get; set; } = "";
        public string CategoryId { get; set; } = "";
        public string Size { get; set; } = "";
        public string ItemSizeId { get; set; }
        public string BrandId { get; set; } = "";
        public string BrandName { get; set; } = "";
        public string ItemCondition { get; set; } = "";
        public string ShippingPayer { get; set; } = "";
        public string ShippingMethod { get; set; } = "";
        public string ShippingFromArea { get; set; } = "";
        public string ShippingDuration { get; set; } = "";
        public int Price { get; set; }
        public int SalesFee { get; set; }
        public string Image1 { get; set; } = "";
        public string Image2 { get; set; } = "";
        public string Image3 { get; set; } = "";
        public string Image4 { get; set; } = "";
        [XmlIgnore] public Image Image { get; set; }
        public string Message { get; set; } = "";
        public string 出品結果 { get; set; } = "";
        public string Status { get; set; } = "";
        public int num_likes { get; set; }
        public int num_comments { get; set; }
        public string checksum { get; set; } = "";
        public string transaction_evidence { get; set; } = "";
        public string buyer_id { get; set; } = "";
        public string buyer_name { get; set; } = "";
        public string ImageUrl { get; set; } = "";
        public string Url { get; set; } = "";
    }

    public class Category
    {
        public int Id { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public string Name { get; set; }
        public string DisplayOrder { get; set; }
        public string Level { get; set; }
        public string ParentId { get; set; }
        public string ItemSizeGroupId { get; set; }
        public string ItemBrandGroupId { get; set; }
        public string TabOrder { get; set; }
        public string IsDeleted { get; set; }
        public override string ToString() { return Name; }
    }

    public class Brand
    {
        public int Id { get; set; }
        public string NameJa { get; set; }
        public string NameEn { get; set; }
        public string IsDeleted { get; set; }
        public override string ToString() { return NameJa; }
    }

    public class Condition
    {
        public int Id { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public string Name { get; set; }
        public override string ToString() { return Name; }
    }

    /// <summary>A size of the category whose id is ParentId.</summary>
    public class ItemSize
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public override string ToString() { return Name; }
    }

    public class ShippingPayer
    {
        public int Id { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string DisplayOrder { get; set; }
        public override string ToString() { return Name; }
    }

    public class ShippingMethod
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShippingPayerId { get; set; }
        public override string ToString() { return Name; }
    }

    public class ShippingArea
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int AreaGroupId { get; set; }
        public override string ToString() { return Name; }
    }

    public class ShippingDuration
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public override string ToString() { return Name; }
    }

    public class Comment
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Message { get; set; }
        public DateTime Created { get; set; }
    }

    public class Message
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Body { get; set; }
        public DateTime Created { get; set; }
    }

    public class Transaction
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string Zip { get; set; }
        public string FamilyName { get; set; }
        public string FirstName { get; set; }
        public string Prefecture { get; set; }
        public string City { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Telephone { get; set; }
    }
}
