/*
 * Wraps two authenticated calls to the Mercari API: deleting a comment as seller, and fetching an
 * item's transaction messages. Each builds a form dictionary, puts the account's access token and
 * global access token in the query string, posts it, and parses the JSON reply. Any reply whose
 * result is not "OK" counts as failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Codeplex.Data;

using log4net;
using log4net.Layout;
using log4net.Core;

namespace MerPro
{
    public static partial class MercariApi
    {
        public static bool DeleteComment(Account account, string comment_id)
        {
            // Stays false unless the reply parses to a non-null object whose result equals "OK".
            bool result = false;
            var dic = new Dictionary<string, string>();
            dic.Add("comment_id", comment_id);
            string url = string.Format("https://api.mercari.jp/comments/seller_delete?_access_token={0}&_global_access_token={1}"
                ,account.AccessToken
                ,account.GlobalAccessToken
            );
            dynamic jsonobj = DynamicJson.Parse(post(url, dic));
            if (jsonobj != null)
            {
                if (jsonobj.result == "OK")
                {
                    result = true;
                }
            }
            return result;
        }

        public static List<Message> GetMessages(Account account, string item_id)
        {
            // Returned empty, not null, when the reply is missing or its result is not "OK".
            List<Message> messages = new List<Message>();
            var dic = new Dictionary<string, string>();
            dic.Add("item_id", item_id);
            dic.Add("t", Now().ToString());
            string url = string.Format("https://api.mercari.jp/transaction_messages/get_messages?_access_token={0}&_global_access_token={1}&_use_ssl=1&_app_version=2105&_platform=ios"
                ,account.AccessToken
                ,account.GlobalAccessToken
            );
            dynamic jsonobj = DynamicJson.Parse(post(url, dic));
            if (jsonobj != null)
            {
                if (jsonobj.result == "OK")
                {
                    foreach (var data in jsonobj.data)
                    {
                        // Numeric ids become strings, and created is cast to long before
                        // FromUnixTime converts it.
                        messages.Add(new Message() { Id = data.id.ToString(), UserId = data.user.id.ToString(), UserName = data.user.name, Body = data.body, Created = FromUnixTime((long)data.created) });
                    }
                }
            }
            return messages;
        }
    }
}
