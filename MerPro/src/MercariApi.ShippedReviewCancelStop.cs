/*
 * Sends status changes for marketplace transactions and listings to a remote JSON API: marking a
 * transaction shipped, posting a review, and cancelling or stopping a listing. Each method builds
 * a form-field dictionary, puts the account's two access tokens in the query string, sends it
 * through post, parses the reply with DynamicJson and returns true only when the reply's result
 * field equals "OK". The methods share no state, so calls can come in any order. Cancel and Stop
 * first require non-empty tokens, seller id and item id, while Shipped and Review send without
 * that check.
 */
namespace MerPro {
    using System.Collections.Generic;
    using Codeplex.Data;

    public static partial class MercariApi {
        public static bool Shipped(Account account, string item_id, string transaction_evidence_id) {
            var isSuccess = false;
            var postData = new Dictionary<string, string>();
            postData.Add("transaction_evidence_id", transaction_evidence_id);
            // The t field carries the value from Now() as a string, sent alongside the transaction
            // id.
            postData.Add("t", Now().ToString());

            // Besides the tokens, this query string fixes the client version and platform, which
            // the Cancel and Stop URLs leave out.
            var url = $"https://api.mercari.jp/transaction_evidences/shipped?_access_token={account.AccessToken}&_global_access_token={account.GlobalAccessToken}&_app_version=2105&_platform=ios";
            var result = DynamicJson.Parse(post(url, postData));
            if (result != null) {
                // result is dynamic, so this comparison resolves at run time against the parsed
                // reply's result member.
                if (result.result == "OK") {
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        public static bool Review(Account account, string item_id, string user_id, string fame, string message) {
            var isSuccess = false;
            var postData = new Dictionary<string, string>();
            postData.Add("item_id", item_id);
            // subject is fixed to "buyer", while fame and message are passed through unchanged.
            postData.Add("subject", "buyer");
            postData.Add("to_user_id", user_id);
            postData.Add("fame", fame);
            postData.Add("message", message);
            postData.Add("t", Now().ToString());

            var url = $"https://api.mercari.jp/reviews/post?_access_token={account.AccessToken}&_global_access_token={account.GlobalAccessToken}&_app_version=2105&_platform=ios";
            var result = DynamicJson.Parse(post(url, postData));
            if (result != null) {
                if (result.result == "OK") {
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        public static bool Cancel(Account account, string id) {
            var isSuccess = false;
            // If any of these values is empty, the method returns false without sending a request;
            // each must be non-null, since Length is read on it.
            if (account.AccessToken.Length > 0 && account.GlobalAccessToken.Length > 0 && account.SellerId.Length > 0 && id.Length > 0) {

                var postData = new Dictionary<string, string>();
                postData.Add("item_id", id);
                postData.Add("status", "cancel");

                var url = $"https://api.mercari.jp/items/update_status?_access_token={account.AccessToken}&_global_access_token={account.GlobalAccessToken}";
                var result = post(url, postData);
                // An empty reply skips parsing and leaves the result false.
                if (!string.IsNullOrEmpty(result)) {
                    var json = DynamicJson.Parse(result);
                    if (json != null) {
                        if (json.result == "OK") {
                            isSuccess = true;
                        }
                    }
                }
            }

            return isSuccess;
        }

        public static bool Stop(Account account, string id) {
            var isSuccess = false;
            if (account.AccessToken.Length > 0 && account.GlobalAccessToken.Length > 0 && account.SellerId.Length > 0 && id.Length > 0) {

                var postData = new Dictionary<string, string>();
                postData.Add("item_id", id);
                // Apart from the status value "stop", this request matches the one in Cancel.
                postData.Add("status", "stop");

                var url = $"https://api.mercari.jp/items/update_status?_access_token={account.AccessToken}&_global_access_token={account.GlobalAccessToken}";
                var result = post(url, postData);
                if (!string.IsNullOrEmpty(result)) {
                    var json = DynamicJson.Parse(result);
                    if (json != null) {
                        if (json.result == "OK") {
                            isSuccess = true;
                        }
                    }
                }
            }

            return isSuccess;
        }
    }
}
