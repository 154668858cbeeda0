// Stand-in for Mercari's servers (api.mercari.jp and the www.mercari.com masters), which can't be
// reached here. It serves the master JSON files in data/masters and does the work of each API call
// MercariApi makes, keeping its state in memory, seeded from data/seed.json at start.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class MercariServer : StandInServer
    {
        public const int PageSize = 5;
        private readonly string masters;
        private readonly JObject seller;
        private readonly List<JObject> listings;
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly Dictionary<string, byte[]> photos = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, JToken> loaded = new Dictionary<string, JToken>();
        private readonly object gate = new object();
        private int nextId = 1;

        public MercariServer(int port) : base(port)
        {
            string data = Path.Combine(Path.GetDirectoryName(typeof(MercariServer).Assembly.Location), "data");
            masters = Path.Combine(data, "masters");
            JObject seed = JObject.Parse(File.ReadAllText(Path.Combine(data, "seed.json")));
            seller = (JObject)seed["seller"];
            listings = seed["listings"].Cast<JObject>().ToList();
            foreach (JObject listing in listings)
            {
                listing["seller_id"] = seller["id"];
                listing["pager_id"] = nextId++;
                listing["checksum"] = Guid.NewGuid().ToString("N");
                listing["photos"] = new JArray();
            }
        }

        /// <summary>The listings as the stand-in holds them now.</summary>
        public List<JObject> Listings
        {
            get { lock (gate) return listings.Select(l => (JObject)l.DeepClone()).ToList(); }
        }

        protected override void handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            NameValueCollection query = context.Request.QueryString;
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(), Encoding.UTF8);
            byte[] body;
            string type = "application/json; charset=utf-8";
            int status = 200;
            lock (gate)
            {
                if (path.StartsWith("/jp/masters/"))
                {
                    string file = Path.Combine(masters, path.Split('/')[3] + ".json");
                    body = File.Exists(file) ? File.ReadAllBytes(file) : null;
                }
                else if (photos.ContainsKey(path))
                {
                    body = photos[path];
                    type = "image/jpeg";
                }
                else
                {
                    JObject json;
                    try
                    {
                        json = api(path, query, form);
                    }
                    catch (Refusal refusal)
                    {
                        status = refusal.Status;
                        json = error(refusal.Message);
                    }
                    body = json == null ? null : Encoding.UTF8.GetBytes(json.ToString());
                }
            }
            if (body == null)
            {
                status = 404;
                body = Encoding.UTF8.GetBytes(error("not found").ToString());
            }
            reply(context, status, type, body);
        }

        private class Refusal : Exception
        {
            public readonly int Status;
            public Refusal(string message, int status = 200) : base(message) { Status = status; }
        }

        private static JObject error(string message)
        {
            return new JObject(new JProperty("result", "error"), new JProperty("errors", new JArray(new JObject(new JProperty("message", message)))));
        }

        private static JObject ok(JToken data)
        {
            return new JObject(new JProperty("result", "OK"), new JProperty("data", data));
        }

        private static long now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private JObject api(string path, NameValueCollection query, NameValueCollection form)
        {
            string access = query["_access_token"] ?? "";
            string global = query["_global_access_token"] ?? "";
            switch (path)
            {
                case "/auth/create_token":
                    access = Guid.NewGuid().ToString("N");
                    tokens[access] = "";
                    return ok(new JObject(new JProperty("access_token", access), new JProperty("expiration_date", now() + 3600)));
                case "/global_token/get":
                    if (!tokens.ContainsKey(access)) throw new Refusal("invalid access token", 401);
                    tokens[access] = Guid.NewGuid().ToString("N");
                    return ok(new JObject(new JProperty("global_access_token", tokens[access])));
                case "/users/login":
                    if (!issued(access, global)) throw new Refusal("invalid access token", 401);
                    if (form["email"] != (string)seller["email"] || form["password"] != (string)seller["password"])
                    {
                        throw new Refusal("メールアドレスまたはパスワードが正しくありません。");
                    }
                    sessions.Add(access + global);
                    return ok(new JObject(new JProperty("id", seller["id"]), new JProperty("name", seller["name"])));
            }
            if (!issued(access, global) || !sessions.Contains(access + global)) throw new Refusal("invalid access token", 401);
            switch (path)
            {
                case "/items/get_items": return getItems(query);
                case "/items/get": return ok(detail(find(form["id"]), true));
                case "/transactions/get_init":
                    JObject item = find(form["item_id"]);
                    if ((string)item["checksum"] != form["_checksum"]) throw new Refusal("checksum mismatch");
                    return ok(new JObject(new JProperty("item", detail(item, false))));
                case "/comments/gets": return ok(find(form["item_id"])["comments"]);
                case "/comments/add":
                    add(find(form["item_id"]), "comments", "message", form["message"]);
                    return ok(new JObject());
                case "/comments/seller_delete":
                    JToken comment = own().SelectMany(l => l["comments"]).FirstOrDefault(c => (string)c["id"] == form["comment_id"]);
                    if (comment == null) throw new Refusal("comment not found");
                    comment.Remove();
                    return ok(new JObject());
                case "/transaction_messages/get_messages": return ok(find(form["item_id"])["messages"] ?? new JArray());
                case "/transaction_messages/post":
                    add(find(form["item_id"]), "messages", "body", form["body"]);
                    return ok(new JObject());
                case "/transaction_evidences/get":
                    JToken evidence = find(form["item_id"])["transaction_evidence"];
                    if (evidence == null) throw new Refusal("no transaction");
                    return ok(evidence);
                case "/transaction_evidences/shipped":
                    return ok(advance(form["transaction_evidence_id"], "wait_shipping", "wait_review")["transaction_evidence"]);
                case "/reviews/post":
                    JObject reviewed = find(form["item_id"]);
                    if ((string)reviewed["buyer"]?["id"] != form["to_user_id"] || form["fame"] == null) throw new Refusal("invalid review");
                    advance((string)reviewed["transaction_evidence"]["id"], "wait_review", "done")["status"] = "sold_out";
                    return ok(new JObject());
                case "/items/update_status": return updateStatus(form["item_id"], form["status"]);
                case "/sellers/sell": return sell(form);
            }
            return null;
        }

        private bool issued(string access, string global)
        {
            string issuedGlobal;
            return tokens.TryGetValue(access, out issuedGlobal) && issuedGlobal.Length > 0 && issuedGlobal == global;
        }

        private IEnumerable<JObject> own()
        {
            return listings.Where(l => l["seller_id"].ToString() == seller["id"].ToString());
        }

        private JObject find(string id)
        {
            JObject listing = listings.FirstOrDefault(l => (string)l["id"] == id);
            if (listing == null) throw new Refusal("item not found");
            return listing;
        }

        private void add(JObject listing, string list, string field, string text)
        {
            if (listing[list] == null) listing[list] = new JArray();
            var entry = new JObject(new JProperty("id", (nextId++).ToString()),
                new JProperty("user", new JObject(new JProperty("id", seller["id"]), new JProperty("name", seller["name"]))),
                new JProperty(field, text), new JProperty("created", now()));
            ((JArray)listing[list]).Add(entry);
        }

        private JObject advance(string evidenceId, string from, string to)
        {
            JObject listing = own().FirstOrDefault(l => (string)l["transaction_evidence"]?["id"] == evidenceId);
            if (listing == null || (string)listing["transaction_evidence"]["status"] != from) throw new Refusal("invalid transaction status");
            listing["transaction_evidence"]["status"] = to;
            return listing;
        }

        private JObject getItems(NameValueCollection query)
        {
            long max;
            bool paged = long.TryParse(query["max_pager_id"], out max);
            string status = query["status"] ?? "";
            List<JObject> matching = listings.Where(l => l["seller_id"].ToString() == query["seller_id"])
                .Where(l => status.Length == 0 || (string)l["status"] == status)
                .Where(l => !paged || (long)l["pager_id"] < max)
                .OrderByDescending(l => (long)l["pager_id"]).ToList();
            var data = new JArray();
            foreach (JObject l in matching.Take(PageSize))
            {
                var item = new JObject();
                foreach (string name in new[] { "id", "status", "name", "price", "description", "num_likes", "checksum", "pager_id", "buyer" })
                {
                    if (l[name] != null) item[name] = l[name];
                }
                item["num_comments"] = l["comments"].Count();
                item["thumbnails"] = new JArray(l["photos"].Take(1));
                if (l["transaction_evidence"] != null) item["transaction_evidence"] = new JObject(new JProperty("status", l["transaction_evidence"]["status"]));
                data.Add(item);
            }
            JObject reply = ok(data);
            reply["meta"] = new JObject(new JProperty("has_next", matching.Count > PageSize));
            return reply;
        }

        private JToken master(string name, string id)
        {
            JToken all;
            if (!loaded.TryGetValue(name, out all))
            {
                loaded[name] = all = JToken.Parse(File.ReadAllText(Path.Combine(masters, name + ".json")));
            }
            IEnumerable<JToken> entries = all is JObject ? ((JObject)all).Properties().Select(p => p.Value) : all.Children();
            return entries.FirstOrDefault(e => e["id"].ToString() == id);
        }

        private JObject named(string name, string id)
        {
            return new JObject(new JProperty("id", int.Parse(id)), new JProperty("name", master(name, id)["name"]));
        }

        /// <summary>A listing in full, its master ids with their names; photos as {id, url} or as urls.</summary>
        private JObject detail(JObject l, bool photoIds)
        {
            JToken category = master("categories", (string)l["category_id"]);
            JToken parent = master("categories", (string)category["parent_id"]);
            JToken root = master("categories", (string)parent["parent_id"]);
            var item = new JObject(new JProperty("id", l["id"]), new JProperty("name", l["name"]), new JProperty("price", l["price"]), new JProperty("description", l["description"]),
                new JProperty("status", l["status"]),
                new JProperty("item_category", new JObject(new JProperty("id", category["id"]), new JProperty("name", category["name"]),
                    new JProperty("parent_category_name", parent["name"]), new JProperty("root_category_name", root["name"]))),
                new JProperty("item_condition", named("item_conditions", (string)l["item_condition_id"])),
                new JProperty("shipping_payer", named("shipping_payers", (string)l["shipping_payer_id"])),
                new JProperty("shipping_method", named("shipping_methods", (string)l["shipping_method_id"])),
                new JProperty("shipping_from_area", named("areas", (string)l["shipping_from_area_id"])),
                new JProperty("shipping_duration", named("shipping_durations", (string)l["shipping_duration_id"])));
            if ((string)l["size_id"] != "") item["item_size"] = named("item_sizes", (string)l["size_id"]);
            item["photos"] = photoIds
                ? new JArray(l["photos"].Select((url, i) => new JObject(new JProperty("id", i + 1), new JProperty("url", url))))
                : l["photos"].DeepClone();
            return item;
        }

        private JObject updateStatus(string id, string status)
        {
            JObject listing = find(id);
            if (listing["seller_id"].ToString() != seller["id"].ToString() || (string)listing["status"] != "on_sale") throw new Refusal("item is not on sale");
            if (status == "cancel") listings.Remove(listing);
            else if (status == "stop") listing["status"] = "stop";
            else throw new Refusal("invalid status");
            return ok(new JObject());
        }

        /// <summary>Checks a new listing against the masters and stores it on sale.</summary>
        private JObject sell(NameValueCollection form)
        {
            JToken category = master("categories", form["category_id"] ?? "");
            if (category == null) throw new Refusal("カテゴリが正しくありません。");
            bool sized = (string)category["item_size_group_id"] != "0" && (string)category["item_size_group_id"] != "NULL";
            JToken size = master("item_sizes", form["size_id"] ?? "");
            if (sized ? size == null || (int)size["parent_id"] != (int)category["id"] : form["size_id"] != "") throw new Refusal("サイズが正しくありません。");
            if (master("item_conditions", form["item_condition_id"] ?? "") == null) throw new Refusal("商品の状態が正しくありません。");
            if (master("shipping_payers", form["shipping_payer_id"] ?? "") == null) throw new Refusal("配送料の負担が正しくありません。");
            JToken method = master("shipping_methods", form["shipping_method_id"] ?? "");
            if (method == null || (string)method["shipping_payer_id"] != form["shipping_payer_id"]) throw new Refusal("配送の方法が正しくありません。");
            if (master("areas", form["shipping_from_area_id"] ?? "") == null) throw new Refusal("発送元の地域が正しくありません。");
            if (master("shipping_durations", form["shipping_duration_id"] ?? "") == null) throw new Refusal("発送までの日数が正しくありません。");
            int price;
            if (!int.TryParse(form["price"], out price) || price < 300) throw new Refusal("価格は300円以上にしてください。");
            if (string.IsNullOrEmpty(form["name"]) || string.IsNullOrEmpty(form["description"])) throw new Refusal("商品名と商品説明を入力してください。");
            string id = "m" + (200000000 + nextId);
            var urls = new JArray();
            for (int no = 1; form["photo_" + no] != null; no++)
            {
                byte[] jpeg = Convert.FromBase64String(form["photo_" + no]);
                if (jpeg.Length < 3 || jpeg[0] != 0xFF || jpeg[1] != 0xD8) throw new Refusal("画像はJPEGにしてください。");
                string photo = string.Format("/photos/{0}_{1}.jpg", id, no);
                photos[photo] = jpeg;
                urls.Add(Url.TrimEnd('/') + photo);
            }
            if (urls.Count == 0) throw new Refusal("画像を1枚以上登録してください。");
            var listing = new JObject(new JProperty("id", id), new JProperty("status", "on_sale"), new JProperty("name", form["name"]), new JProperty("price", price),
                new JProperty("description", form["description"]), new JProperty("num_likes", 0), new JProperty("comments", new JArray()),
                new JProperty("seller_id", seller["id"]), new JProperty("pager_id", nextId++), new JProperty("checksum", Guid.NewGuid().ToString("N")), new JProperty("photos", urls));
            foreach (string field in new[] { "category_id", "item_condition_id", "size_id", "brand_id", "shipping_payer_id", "shipping_method_id", "shipping_from_area_id", "shipping_duration_id", "sales_fee" })
            {
                listing[field] = form[field] ?? "";
            }
            listings.Add(listing);
            return ok(new JObject(new JProperty("id", id)));
        }
    }
}
