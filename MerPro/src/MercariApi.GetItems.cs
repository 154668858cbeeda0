/*
 * Fetches one page of a seller's listings from the Mercari items endpoint and turns the JSON into
 * MercariItem objects. The caller passes a pager cursor by ref. The method sends it as
 * max_pager_id, moves it to the last returned item's pager_id, and reports through has_next
 * whether another page exists, so repeated calls walk the list page by page. Missing credentials,
 * an empty response or a non-OK result give an empty list with has_next false.
 */
using Codeplex.Data;
using System.Collections.Generic;

namespace MerPro
{
    public static partial class MercariApi
    {
        public static List<MercariItem> GetItems(Account account, ref long pager_id, out bool has_next, string status)
        {
            var items = new List<MercariItem>();
            has_next = false;

            // All three values go into the query string, so if any is missing no request is sent.
            if (string.IsNullOrEmpty(account.AccessToken) || string.IsNullOrEmpty(account.GlobalAccessToken) || string.IsNullOrEmpty(account.SellerId))
            {
                return items;
            }

            var url = string.Format("https://api.mercari.jp/items/get_items?_access_token={0}&_global_access_token={1}&seller_id={2}", account.AccessToken, account.GlobalAccessToken, account.SellerId);
            if (status.Length > 0)
            {
                url += "&status=" + status;
            }
            // A cursor of zero or less requests the first page.
            if (pager_id > 0)
            {
                url += "&max_pager_id=" + pager_id.ToString();
            }

            var response = get(url);
            if (string.IsNullOrEmpty(response))
            {
                return items;
            }

            var json = DynamicJson.Parse(response);
            if (json != null)
            {
                if (json.result == "OK")
                {
                    foreach (var data in json.data)
                    {
                        var item = new MercariItem()
                        {
                            Id = data.id,
                            Status = data.status,
                            Name = data.name,
                            Price = (int)data.price,
                            Description = data.description,
                            num_likes = (int)data.num_likes,
                            num_comments = (int)data.num_comments,
                            checksum = data.checksum
                        };
                        // For example, 3 likes and 0 comments gives "いいね 3件 コメント 0件".
                        item.Message = string.Format("いいね {0:0}件 コメント {1:0}件", item.num_likes, item.num_comments);

                        if (data.IsDefined("transaction_evidence"))
                        {
                            item.transaction_evidence = data.transaction_evidence.status;
                        }

                        if (data.IsDefined("buyer"))
                        {
                            item.buyer_id = data.buyer.id.ToString();
                            item.buyer_name = data.buyer.name;
                        }
                        // Overwritten for each item, so the cursor ends at the last item's
                        // pager_id. If the page ends at 812, the next call sends max_pager_id=812.
                        // An empty page leaves the cursor unchanged.
                        pager_id = (long)data.pager_id;

                        // Keeps only the first thumbnail. With no thumbnails, ImageUrl stays
                        // unset.
                        foreach (var thumb in data.thumbnails)
                        {
                            item.ImageUrl = thumb;
                            break;
                        }

                        item.Url = string.Format("https://item.mercari.com/jp/{0}/", item.Id);
                        items.Add(item);
                    }

                    // Read only when the result is OK; otherwise has_next stays false.
                    has_next = json.meta.has_next;
                }
            }

            return items;
        }
    }
}
