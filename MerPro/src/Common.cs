using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using NPOI.SS.UserModel;

namespace MerPro
{
    public static class Common
    {
        public const string AccountFile = "accounts.xml";
        public const string SettingFile = "setting.xml";
        public const string ItemFile = "items.xml";

        /// <summary>Writes data as XML, creating the folder.</summary>
        public static void Save<T>(string file, T data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var writer = new StreamWriter(file, false, Encoding.UTF8))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, data);
            }
        }

        /// <summary>Reads what Save wrote; a new T when there is no file.</summary>
        public static T Load<T>(string file) where T : new()
        {
            if (!File.Exists(file)) return new T();
            using (var reader = new StreamReader(file, Encoding.UTF8))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Reads one sheet of the item template: a header row, then one item a row in the columns
        /// 在庫, name, description, category 1-3, size, brand, condition, shipping payer, method,
        /// area, duration, price, pictures 1-4 and an optional fee. Relative picture paths are
        /// taken from the sheet's folder.
        /// </summary>
        public static List<MercariItem> openExcel(string file, int sheetIndex)
        {
            var list = new List<MercariItem>();
            var formatter = new DataFormatter();
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                ISheet sheet = WorkbookFactory.Create(stream).GetSheetAt(sheetIndex);
                for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    Func<int, string> cell = c => formatter.FormatCellValue(row.GetCell(c)).Trim();
                    Func<int, string> picture = c => cell(c).Length == 0 ? "" : Path.Combine(folder, cell(c));
                    if (cell(1).Length == 0) continue;
                    int price, fee;
                    int.TryParse(cell(13).Replace(",", ""), out price);
                    int.TryParse(cell(18).Replace(",", ""), out fee);
                    list.Add(new MercariItem()
                    {
                        在庫 = cell(0),
                        Name = cell(1),
                        Description = cell(2),
                        Category1 = cell(3),
                        Category2 = cell(4),
                        Category3 = cell(5),
                        Size = cell(6),
                        BrandName = cell(7),
                        ItemCondition = cell(8),
                        ShippingPayer = cell(9),
                        ShippingMethod = cell(10),
                        ShippingFromArea = cell(11),
                        ShippingDuration = cell(12),
                        Price = price,
                        Image1 = picture(14),
                        Image2 = picture(15),
                        Image3 = picture(16),
                        Image4 = picture(17),
                        SalesFee = fee,
                    });
                }
            }
            return list;
        }

        /// <summary>Mercari's fee, 10% of the price rounded down, when calculate is set or the item has none.</summary>
        public static int getSalesFee(MercariItem item, bool calculate)
        {
            if (calculate || item.SalesFee == 0)
            {
                return item.Price / 10;
            }
            return item.SalesFee;
        }

        /// <summary>hour:minute of today plus days, moved a day on when that time has passed.</summary>
        public static DateTime GetNextTime(int days, int hour, int minute)
        {
            DateTime next = DateTime.Today.AddDays(days).AddHours(hour).AddMinutes(minute);
            if (next <= DateTime.Now)
            {
                next = next.AddDays(1);
            }
            return next;
        }
    }
}
