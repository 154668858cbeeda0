/*
 * Fetches one item's details from the Mercari transactions endpoint and copies the JSON reply into
 * a new MercariItem. GetItem sends the item id and checksum along with the account's two tokens,
 * parses the reply with DynamicJson, and maps the name, price, categories, condition, shipping
 * fields and up to four photos. It returns null when any input is empty, the reply is empty or
 * result is not "OK".
 */
using System;
using System.Collections.Generic;

namespace MerPro
{
    public static partial class MercariApi
    {
        public static MercariItem GetItem(Account account, String id, String checksum)
        {
            MercariItem item = null;

            // All five strings must be non-empty; none may be null, since Length is read directly.
            if ( account.AccessToken.Length > 0
                && account.GlobalAccessToken.Length > 0
                && account.SellerId.Length > 0
                && id.Length > 0
                && checksum.Length > 0
                )
            {
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("item_id", id);
                d.Add("_checksum", checksum);
                // The tokens travel in the query string, while the id and checksum go in the
                // dictionary handed to post.
                string url = String.Format("https://api.mercari.jp/transactions/get_init?_access_token={0}&_global_access_token={1}",
                    account.AccessToken,
                    account.GlobalAccessToken);

                string res = post(url, d);
                if (String.IsNullOrEmpty(res)) return null;


                var json = Codeplex.Data.DynamicJson.Parse(res);
                if (json != null && json.result == "OK")
                {
                    item = new MercariItem();
                    item.Name = json.data.item.name;
                    item.Price = (int)json.data.item.price;
                    item.Description = json.data.item.description;


                    // The category's own name is the deepest level, so it fills Category3, its
                    // parent fills Category2 and its root fills Category1.
                    var ic = json.data.item.item_category;
                    item.Category3 = ic.name;
                    item.Category2 = ic.parent_category_name;
                    item.Category1 = ic.root_category_name;

                    item.ItemCondition = json.data.item.item_condition.name;

                    item.ShippingPayer = json.data.item.shipping_payer.name;
                    item.ShippingMethod = json.data.item.shipping_method.name;
                    item.ShippingFromArea = json.data.item.shipping_from_area.name;
                    item.ShippingDuration = json.data.item.shipping_duration.name;

                    // i counts photos: the first four fill Image1 to Image4 in order, and any
                    // later photos are ignored.
                    int i = 0;
                    foreach (var it in json.data.item.photos)
                    {
                        switch (i)
                        {
                            case 0:
                                item.Image1 = it;
                                break;
                            case 1:
                                item.Image2 = it;
                                break;
                            case 2:
                                item.Image3 = it;
                                break;
                            case 3:
                                item.Image4 = it;
                                break;
                        }
                        i++;
                    }
                }
            }

            return item;
        }
    }
}
