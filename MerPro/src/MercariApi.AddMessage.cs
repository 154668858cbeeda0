/*
 * Sends a transaction message about an item by POSTing the item ID, the current time from Now()
 * and the URL-escaped message body to the message endpoint, with the account's access token and
 * global access token in the query string. The JSON reply is parsed, and the method returns true
 * only when its result field equals "OK".
 */
using System;
using Codeplex.Data;

namespace MerPro
{
    /// <summary>
    /// メルカリ公式APIと同じ機能を持つメソッドを定義
    /// </summary>
    public static partial class MercariApi
    {

        /// <summary>
        /// メッセージ送信
        /// </summary>
        /// <param name="item_id">対象商品ID</param>
        /// <param name="message">送信メッセージ</param>
        public static bool AddMessage(Account account, string item_id, string message)
        {
            // 返り値初期化
            var ret = false;


            // POST送信用データ作成
            var data = new System.Collections.Generic.Dictionary<string, string>();
            // 対象商品ID
            data.Add("item_id", item_id);
            // 現在時刻
            data.Add("t", Now().ToString());
            // メッセージ本文
            data.Add("body", System.Uri.EscapeDataString(message));


            // URL指定
            // api.mercari.jp/transaction_messages/post?_access_token=XXXX&_global_access_token=XXXX&_app_version=XXXX&_platform=XXXX
            var url = string.Format("https://api.mercari.jp/transaction_messages/post?_access_token={0}&_global_access_token={1}&_app_version=2105&_platform=ios", account.AccessToken, account.GlobalAccessToken);


            // 返り値確認
            // 返り値がある場合
            var result = DynamicJson.Parse(post(url, data));
            // A null parse result skips the check, so ret stays false.
            if (result != null)
            {
                // 返り値のレスポンスが存在し、かつ、OKの場合はTrue
                if (result.result == "OK")
                {
                    // Any other result value leaves ret false, so callers only see success or
                    // failure and never the server's error detail.
                    ret = true;
                }
            }


            // 返り値
            return ret;
        }

    }
}
