/*
 * Downloads master JSON lists over HTTP and turns them into the form's brand and shipping-area
 * lists. Each method fetches its URL with WebClient, decodes the bytes as UTF-8 and logs the URL.
 * A download error is logged and leaves the text empty, which ends the method before any list is
 * touched. Parsing goes through DynamicJson, and each entry is converted inside its own try, so
 * one bad entry is logged and skipped while the rest still load. The lists must exist before these
 * methods run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace MerPro {
    public partial class MainForm : Form {
        /// <summary>
        /// Replaced by each getShippingArea call whose download and parse succeed.
        /// </summary>
        List<ShippingArea> listShippingArea;
        /// <summary>
        /// getBrand adds to it without clearing it first, so its entries accumulate across calls.
        /// </summary>
        List<Brand> listBrand;
        private void getBrand() {
            string url = @"https://www.mercari.com/jp/masters/brands/ja_JP.json";
            string result = "";
            try {
                using (WebClient webClient = new WebClient()) {
                    byte[] downloadData = webClient.DownloadData(url);
                    result = Encoding.UTF8.GetString(downloadData);
                }
                Log.Logger.Info(url);
            } catch (Exception ex) {
                Log.Logger.Error(ex.Message);
            }

            // A failed download leaves result empty, so the list stays unchanged.
            if (string.IsNullOrEmpty(result)) return;
            var brandsJson = Codeplex.Data.DynamicJson.Parse(result, Encoding.UTF8);
            if (brandsJson == null) return;
            // The brands JSON is enumerated as key/value pairs, and each brand object is the
            // pair's Value; a failed cast throws inside the try and drops just that brand.
            foreach (var entry in brandsJson) {
                try {
                    var brand = entry.Value;
                    listBrand.Add(new Brand() {
                        Id = (int)brand.id,
                        NameJa = (string)brand.name_ja,
                        NameEn = (string)brand.name_en,
                        IsDeleted = (string)brand.is_deleted,
                    });
                }
                catch (Exception ex) {
                    Log.Logger.Error(ex.Message);
                }
            }

        }
        private void getBrandGroups() {
            string url = @"https://www.mercari.com/jp/masters/brands_brand_groups_relation/ja_JP.json";
            string result = "";
            try {
                using (WebClient webClient = new WebClient()) {
                    byte[] downloadData = webClient.DownloadData(url);
                    result = Encoding.UTF8.GetString(downloadData);
                }
                Log.Logger.Info(url);
            } catch (Exception ex) {
                Log.Logger.Error(ex.Message);
            }

            if (string.IsNullOrEmpty(result)) return;
            var groupsJson = Codeplex.Data.DynamicJson.Parse(result, Encoding.UTF8);
            if (groupsJson == null) return;
            foreach (var entry in groupsJson) {
                try {
                    var relation = entry.Value;
                } catch (Exception ex) {
                    Log.Logger.Error(ex.Message);
                }
            }
        }
        private void getShippingArea() {
            string url = @"https://www.mercari.com/jp/masters/areas/ja_JP.json";
            string result = "";
            try {
                using (WebClient webClient = new WebClient()) {
                    byte[] downloadData = webClient.DownloadData(url);
                    result = Encoding.UTF8.GetString(downloadData);
                }
                Log.Logger.Info(url);
            } catch (Exception ex) {
                Log.Logger.Error(ex.Message);
            }

            if (string.IsNullOrEmpty(result)) return;
            var areasJson = Codeplex.Data.DynamicJson.Parse(result, Encoding.UTF8);
            if (areasJson == null) return;
            // Cleared only after a successful parse, so a failed download keeps the previous
            // areas.
            listShippingArea.Clear();
            // Here the JSON is enumerated directly, each element being an area object, unlike the
            // keyed brands list.
            foreach (var area in areasJson) {
                try {
                    listShippingArea.Add(new ShippingArea() {
                        Id = (int)area.id,
                        Name = (string)area.name,
                        AreaGroupId = (int)area.area_group_id,
                    });
                } catch (Exception ex) {
                    Log.Logger.Error(ex.Message);
                }
            }

        }
    }
}
