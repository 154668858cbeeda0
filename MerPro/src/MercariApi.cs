/*
 * Logs an account into the Mercari API through three chained requests and stores the results on
 * the Account object. First a token is created from a fresh uuid, then it is exchanged for a
 * global token, and then both tokens are sent with the email and password to the login endpoint.
 * Each step runs only when the step before it left a non-empty token on the account. The method
 * returns "OK" on success, the server's error messages joined by commas on an error reply, and
 * "NG" otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Codeplex.Data;

namespace MerPro
{
    public static partial class MercariApi
    {
        public static string Login(Account account)
        {
            // res stays "NG" unless the final login reply is OK or error, so a failure in either
            // token step also ends with "NG".
            string res = "NG";
            // Cached tokens are reused only after a login that succeeded, while both are set and
            // the stored expiry has not passed.
            if (! string.IsNullOrEmpty(account.AccessToken)
                && ! string.IsNullOrEmpty(account.GlobalAccessToken)
                && ! string.IsNullOrEmpty(account.SellerId)
                && account.ExpirationDate >= DateTime.Now)
            {
                return "OK";
            }
            string url = "";
            string body = "";
            // The 36-character GUID string loses its four dashes and is upper-cased, which leaves
            // 32 hex digits to send as the uuid query value.
            string uuid = Guid.NewGuid().ToString();
            uuid = uuid.Replace("-", "");
            uuid = uuid.ToUpperInvariant();
            try
            {
                // アクセストークンを取得
                body = get("https://api.mercari.jp/auth/create_token?uuid=" + uuid);
                dynamic json;
                if (! string.IsNullOrEmpty(body))
                {
                    json = DynamicJson.Parse(body);
                    if (json != null)
                    {
                        if (json.result == "OK")
                        {
                            account.AccessToken = (string)json.data.access_token;
                            // expiration_date is read as Unix time, and FromUnixTime converts it
                            // into the value that the cache check at the top compares with
                            // DateTime.Now.
                            account.ExpirationDate = MercariApi.FromUnixTime((long)json.data.expiration_date);
                        }
                    }
                }

                // This checks whatever AccessToken the account holds, which may be a value left
                // from an earlier call if create_token did not answer OK.
                if (account.AccessToken.Length > 0)
                {
                    // グローバルアクセストークンを取得
                    body = get("https://api.mercari.jp/global_token/get?_access_token=" + account.AccessToken);
                    if (! string.IsNullOrEmpty(body))
                    {
                        json = DynamicJson.Parse(body);
                        if (json != null)
                        {
                            if (json.result == "OK")
                            {
                                account.GlobalAccessToken = (string)json.data.global_access_token;
                            }
                        }
                    }
                }

                if (account.GlobalAccessToken.Length > 0)
                {
                    // ユーザー認証
                    Dictionary<string, string> params1 = new Dictionary<string, string>();
                    // Only a '+' in the email is changed to %2B here, while the password is fully
                    // escaped with Uri.EscapeDataString.
                    params1.Add("email", account.Email.Replace("+", "%2B"));
                    // iv_cert is a new 32-character string from randomString on every login
                    // attempt.
                    string iv_cert = MercariApi.randomString(32);
                    params1.Add("iv_cert", iv_cert);
                    params1.Add("password", Uri.EscapeDataString(account.Password));
                    params1.Add("revert", "check");
                    url = string.Format("https://api.mercari.jp/users/login?_access_token={0}&_global_access_token={1}", account.AccessToken, account.GlobalAccessToken);
                    body = post(url, params1);
                    if (! string.IsNullOrEmpty(body))
                    {
                        json = DynamicJson.Parse(body);
                        if (json != null)
                        {
                            if (json.result == "OK")
                            {
                                // SellerId is set only in this branch, so the cached-token
                                // shortcut can apply only after a login that reached it.
                                account.SellerId = json.data.id.ToString();
                                account.SellerName = json.data.name;
                                res = "OK";
                            }
                            else if (json.result == "error")
                            {
                                List<string> errMessageList = new List<string>();
                                // Each entry in errors adds its message, so two errors give a
                                // result such as "first,second".
                                foreach (var err in json.errors)
                                {
                                    errMessageList.Add(err.message);
                                }
                                res = String.Join(",", errMessageList);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
            }
            return res;
        }
    }
}
