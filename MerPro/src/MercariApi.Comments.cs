/*
 * Reads and adds Mercari item comments for an account. Both calls send a form keyed by item_id
 * through post to a URL carrying the account's access and global access tokens, parse the reply
 * with DynamicJson and act only when its result field is "OK".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Codeplex.Data;

namespace MerPro
{
	public static partial class MercariApi
	{
		/// <summary>
		/// Returns an empty list, never null, when the reply parses to null or its result is not
		/// "OK".
		/// </summary>
		public static List<Comment> GetComments(Account account, string item_id)
		{
			var ret = new List<Comment>();
			var param = new Dictionary<string, string>();
			param.Add("item_id", item_id);
			
			string url = string.Format("https://api.mercari.jp/comments/gets?_access_token={0}&_global_access_token={1}",
		                                 account.AccessToken,
		                                 account.GlobalAccessToken);
			var json = DynamicJson.Parse(post(url, param));
			if (json != null)
			{
				if (json.result == "OK")
				{
					foreach (var i in json.data)
					{
						var data = new Comment();
						data.Id = i.id.ToString();
						data.UserId = i.user.id.ToString();
						data.UserName = i.user.name;
						data.Message = i.message;
						data.Created = FromUnixTime((long)i.created);
						ret.Add(data);
					}
				}
			}
			
			return ret;
		}
		
		public static bool AddComment(Account account, string item_id, string message)
		{
			bool ret = false;
			var param = new Dictionary<string, string>();
			param.Add("item_id", item_id);
			param.Add("user_id", account.SellerId);
			// The message is percent-escaped before it reaches post, so a space is sent as %20.
			param.Add("message", Uri.EscapeDataString(message));
			param.Add("status", "1");
			
			string url = string.Format("https://api.mercari.jp/comments/add?_access_token={0}&_global_access_token={1}",
		                                 account.AccessToken,
		                                 account.GlobalAccessToken);
			var json = DynamicJson.Parse(post(url, param));
			if (json != null)
			{
				if (json.result == "OK")
				{
					ret = true;
				}
			}
			// False covers a null parse and any result other than "OK".
			return ret;
		}
	}
}
