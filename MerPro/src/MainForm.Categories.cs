/*
 * Downloads a category master as JSON over HTTP, parses it dynamically and rebuilds the form's
 * category list from it. Download errors are logged rather than thrown. Each top-level entry
 * becomes one Category, and an entry whose fields fail to convert is logged and skipped.
 */
using Codeplex.Data;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.Crypt.Dsig;
using NPOI.SS.Formula.Functions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace MerPro
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Must already be non-null when getCategory runs, because it is cleared and appended to
        /// without a check.
        /// </summary>
        private List<Category> listCategory;

        private void getCategory()
        {
            string url = "https://www.mercari.com/jp/masters/categories/ja_JP.json";
            //categories.jsonをダウンロードしてStringに変換
            string jsonText = "";
            try
            {
                using (var wc = new WebClient())
                {
                    var bytes = wc.DownloadData(url);
                    jsonText = Encoding.UTF8.GetString(bytes);
                }
                Log.Logger.Info(url);
            }
            catch (Exception e)
            {
                Log.Logger.Error(e.Message);
            }

            // A failed download leaves jsonText empty, so the list stays unchanged.
            if (string.IsNullOrEmpty(jsonText))
            {
                return;
            }

            //Dynamic Jsonに変換
            dynamic json = DynamicJson.Parse(jsonText, Encoding.UTF8);

            //正しいjsonか
            if (json != null)
            {
                // Clearing waits until the text has parsed to a non-null value, so an empty
                // download leaves the previous categories in place.
                listCategory.Clear();

                //全カテゴリを解析
                foreach (dynamic entry in json)
                {
                    // The per-entry catch means one bad entry, such as a missing or unparsable
                    // created date, is logged and dropped while the rest still load.
                    try
                    {
                        // idごとの値を取り出し
                        dynamic category = entry.Value;
                        Category data = new Category();
                        data.Id = (int)category.id;
                        // DateTime.Parse applies the current culture's formatting rules to the
                        // date text.
                        data.Created = DateTime.Parse(category.created);
                        data.Updated = DateTime.Parse(category.updated);
                        data.Name = (string)category.name;
                        // Only Id and the two timestamps are converted; the remaining fields are
                        // kept as strings.
                        data.DisplayOrder = (string)category.display_order;
                        data.Level = (string)category.level;
                        data.ParentId = (string)category.parent_id;
                        data.ItemSizeGroupId = (string)category.item_size_group_id;
                        data.ItemBrandGroupId = (string)category.item_brand_group_id;
                        data.TabOrder = (string)category.tab_order;
                        data.IsDeleted = (string)category.is_deleted;
                        listCategory.Add(data);
                    }
                    catch (Exception e)
                    {
                        Log.Logger.Error(e.Message);
                    }
                }
            }
        }
    }
}
