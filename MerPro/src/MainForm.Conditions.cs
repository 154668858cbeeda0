/*
 * Downloads the item-condition master data as JSON from a fixed web address, parses it with
 * DynamicJson and rebuilds listCondition from its entries. Download errors are logged and leave
 * the list untouched, while entries that fail to convert are logged and skipped one by one.
 */
#pragma warning disable 1591

namespace MerPro
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Windows.Forms;

    using Codeplex.Data;

    public partial class MainForm : Form
    {
        #region フィールド
        /// <summary>
        /// Filled by getCondition, which clears and refills it after each non-empty download.
        /// </summary>
        List<Condition> listCondition = new List<Condition>();

        private void getCondition()
        {            
            var apiUrl = "https://www.mercari.com/jp/masters/item_conditions/ja_JP.json";

            string jsonText = "";
            try
            {
                /* Webから読み込んだデータの取得 */
                using (WebClient client = new WebClient())
                {
                    byte[] array = client.DownloadData(apiUrl);
                    // The bytes are decoded explicitly as UTF-8 instead of relying on the client's
                    // default encoding.
                    jsonText = Encoding.UTF8.GetString(array);
                }
                Log.Logger.Info(apiUrl);
            }
            catch (Exception x)
            {
                Log.Logger.Error(x.Message);
            }

            // A failed download leaves jsonText empty, so the list stays unchanged.
            if (string.IsNullOrEmpty(jsonText))
            {
                return;
            }

            dynamic data = DynamicJson.Parse(jsonText, Encoding.UTF8);
            if (data != null)
            {
                // The list is cleared only once non-empty text has parsed, so earlier entries
                // survive a failed download.
                listCondition.Clear();

                foreach (var i in data)
                {
                    try
                    {
                        // Only the value of each iterated entry is read, and its key is ignored.
                        var condition = i.Value;

                        Condition added = new Condition
                        {
                            Id = (int)condition.id,
                            Created = DateTime.Parse(condition.created),
                            Updated = DateTime.Parse(condition.updated),
                            Name = condition.name,
                        };
                        this.listCondition.Add(added);

                    }
                    catch (Exception x)
                    {
                        // A missing field or an unparsable date skips only this entry, and the
                        // rest still load.
                        Log.Logger.Error(x.Message);
                    }
                }
            }
        }
        #endregion
    }
}
