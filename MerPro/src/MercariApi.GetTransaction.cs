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
            Transaction trans = null;
            // リクエストを作成
            var body = new Dictionary<string, string>
                {
                    {"item_id", item.Id},
                    {"t", Now().ToString()}
                };
            var url = string.Format(
                    "https://api.mercari.jp/transaction_evidences/get?" +
                    "_access_token={0}" +
                    "&_global_access_token={1}" +
                    "&_datetime_format=U" +
                    "&_app_version=2105" +
                    "&_platform=ios",
                    account.AccessToken, account.GlobalAccessToken);
            var json = post(url, body);
            var result = DynamicJson.Parse(json);
            if (result != null)
            {
                // Only an "OK" result builds a Transaction. Any other result leaves trans null, so
                // callers must handle a null return.
                if (result.result == "OK")
                {
                    // The id is converted to a string. The remaining fields are assigned as the
                    // dynamic values taken from the response.
                    var id = result.data.id.ToString();
                    var status = result.data.status;
                    var zipCode1 = result.data.zip_code1;
                    var zipCode2 = result.data.zip_code2;
                    // Joins the two postal code parts with a hyphen, so "123" and "4567" become
                    // "123-4567".
                    var zip = zipCode1 + "-" + zipCode2;
                    var familyName = result.data.family_name;
                    var firstName = result.data.first_name;
                    var prefecture = result.data.prefecture;
                    var city = result.data.city;
                    var address1 = result.data.address1;
                    var address2 = result.data.address2;
                    var telephonenNumber = result.data.telephone;
                    // Name is copied from the item passed in, not read from the response.
                    trans = new Transaction
                    {
                        Id = id,
                        Name = item.Name,
                        Status = status,
                        Zip = zip,
                        FamilyName = familyName,
                        FirstName = firstName,
                        Prefecture = prefecture,
                        City = city,
                        Address1 = address1,
                        Address2 = address2,
                        Telephone = telephonenNumber
                    };
                }
            }
            return trans;
        }
    }
}
