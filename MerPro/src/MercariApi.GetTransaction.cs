/*
 * Posts the item's id and a timestamp, with the account's two tokens in the query string, to the
 * transaction evidences endpoint, then turns a JSON reply whose result is "OK" into a Transaction
 * holding the buyer's shipping details. Any other reply gives null.
 */
using Codeplex.Data;
using log4net;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MerPro
{
    public static partial class MercariApi
    {
        /// <summary>
        /// 取引情報を取得する
        /// </summary>
        /// <param name="account"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Transaction GetTransaction(Account account, MercariItem item)
        {
            // Stays null unless the parsed reply reports OK, so callers must check the result for
            // null.
            Transaction trans = null;
            // リクエストを作成
            var body = new Dictionary<string, string>
                {
                    {"item_id", item.Id},
                    {"t", Now().ToString()}
                };
            // The body carries only item_id and t, while both tokens travel in the query string.
            var url = string.Format(
                    "https://api.mercari.jp/transaction_evidences/get?" +
                    "_access_token={0}" +
                    "&_global_access_token={1}" +
                    "&_datetime_format=U" +
                    "&_app_version=2105" +
                    "&_platform=ios",
                    account.AccessToken, account.GlobalAccessToken);
            var json = post(url, body);
            // The text returned by post is parsed as dynamic JSON, so its fields are read by name
            // below.
            var result = DynamicJson.Parse(json);
            if (result != null)
            {
                // Zip joins the two postal code parts with a hyphen, e.g. "123" and "4567" give
                // "123-4567".
                if (result.result == "OK")
                {
                    // The id is converted to a string. The remaining fields are assigned as the
                    // dynamic values taken from the response. Name is copied from the item passed
                    // in, not read from the response.
                    trans = new Transaction
                    {
                        Id = result.data.id.ToString(),
                        Name = item.Name,
                        Status = result.data.status,
                        Zip = result.data.zip_code1 + "-" + result.data.zip_code2,
                        FamilyName = result.data.family_name,
                        FirstName = result.data.first_name,
                        Prefecture = result.data.prefecture,
                        City = result.data.city,
                        Address1 = result.data.address1,
                        Address2 = result.data.address2,
                        Telephone = result.data.telephone
                    };
                }
            }
            // Null here means the reply was null or its result was not OK.
            return trans;
        }
    }
}
