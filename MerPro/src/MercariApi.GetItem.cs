/*
 * Fetches one listing's details by id and maps the JSON reply onto a new MercariItem. GetItem
 * checks that the account's tokens, seller id and the id are all non-empty. It then sends the id
 * with fixed form fields through post, with both access tokens in the query string, and parses the
 * reply with DynamicJson. From that it fills the name, price, categories, condition, size,
 * shipping fields and up to four image URLs. A failed check, an empty reply or a non-OK result
 * gives null.
 */
using Codeplex.Data;
using System.Collections.Generic;

namespace MerPro
{
    public static partial class MercariApi
    {
        public static MercariItem GetItem(Account account, string id)
        {
            MercariItem item = null;
            // All four strings must be non-empty; SellerId is only checked here and is not sent
            // with the request.
            if (account.AccessToken.Length > 0 && account.GlobalAccessToken.Length > 0 && account.SellerId.Length > 0 && id.Length > 0)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("tr_profile_source", "other");
                dic.Add("tr_source", "profile");
                dic.Add("_item_photo_format", "detail");
                dic.Add("id", id);
                string url = string.Format("https://api.mercari.jp/items/get?_access_token={0}&_global_access_token={1}", account.AccessToken, account.GlobalAccessToken);

                var response = post(url, dic);
                // An empty or null reply skips parsing, so the method returns null.
                if (!string.IsNullOrEmpty(response))
                {
                    dynamic res_json = DynamicJson.Parse(response);
                    if (res_json != null)
                    {
                        // Only a result of "OK" builds an item; any other result leaves item null.
                        if (res_json.result == "OK")
                        {
                            item = new MercariItem();
                            item.Name = res_json.data.name;
                            // The price is cast to int.
                            item.Price = (int)res_json.data.price;
                            item.Description = res_json.data.description;
                            var item_category = res_json.data.item_category;
                            item.Category3 = item_category.name;
                            // Category2 defaults to an empty string when the parent name is
                            // absent, while Category1 stays unset when the root name is absent.
                            item.Category2 = "";
                            if (item_category.IsDefined("parent_category_name"))
                            {
                                item.Category2 = item_category.parent_category_name;
                            }

                            if (item_category.IsDefined("root_category_name"))
                            {
                                item.Category1 = item_category.root_category_name;
                            }
                            var item_condition = res_json.data.item_condition;
                            item.ItemCondition = item_condition.name;

                            // Size is assigned only when the reply contains item_size; otherwise
                            // it keeps its default.
                            if (res_json.data.IsDefined("item_size"))
                            {
                                item.Size = res_json.data.item_size.name;
                            }

                            item.ShippingPayer = res_json.data.shipping_payer.name;
                            item.ShippingMethod = res_json.data.shipping_method.name;
                            item.ShippingFromArea = res_json.data.shipping_from_area.name;
                            item.ShippingDuration = res_json.data.shipping_duration.name;
                            foreach (var photo in res_json.data.photos)
                            {
                                // The photo id picks the slot, so id 3 fills Image3. Ids outside 1
                                // to 4 are ignored, and a repeated id overwrites the earlier URL.
                                switch ((int)photo.id)
                                {
                                    case 1:
                                        item.Image1 = photo.url;
                                        break;
                                    case 2:
                                        item.Image2 = photo.url;
                                        break;
                                    case 3:
                                        item.Image3 = photo.url;
                                        break;
                                    case 4:
                                        item.Image4 = photo.url;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // Null when a check failed or no OK reply came back; otherwise the filled item.
            return item;
        }
    }
}
