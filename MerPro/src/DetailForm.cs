using System.Linq;
using System.Windows.Forms;

namespace MerPro
{
    /// <summary>Edits one prepared item; the masters it is handed are the choices. OK writes the fields, with the chosen category's and size's ids, back to Mercari.</summary>
    public class DetailForm : Form
    {
        private MercariItem mercari;
        private readonly TextBox textName = new TextBox();
        private readonly TextBox textDescription = new TextBox() { Multiline = true, Height = 80, ScrollBars = ScrollBars.Vertical };
        private readonly ComboBox comboCategory1 = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboCategory2 = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboCategory3 = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboSize = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboBrand = new ComboBox();
        private readonly ComboBox comboCondition = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboShippingPayer = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboShippingMethod = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboShippingArea = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboShippingDuration = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown numericPrice = new NumericUpDown() { Maximum = 9999999 };
        private readonly TextBox[] textImages = { new TextBox(), new TextBox(), new TextBox(), new TextBox() };

        public DetailForm()
        {
            Text = "商品編集";
            int y = 12;
            DialogLayout.Row(this, "商品名", textName, ref y);
            DialogLayout.Row(this, "商品説明", textDescription, ref y);
            DialogLayout.Row(this, "カテゴリ1", comboCategory1, ref y);
            DialogLayout.Row(this, "カテゴリ2", comboCategory2, ref y);
            DialogLayout.Row(this, "カテゴリ3", comboCategory3, ref y);
            DialogLayout.Row(this, "サイズ", comboSize, ref y);
            DialogLayout.Row(this, "ブランド", comboBrand, ref y);
            DialogLayout.Row(this, "商品の状態", comboCondition, ref y);
            DialogLayout.Row(this, "配送料の負担", comboShippingPayer, ref y);
            DialogLayout.Row(this, "配送の方法", comboShippingMethod, ref y);
            DialogLayout.Row(this, "発送元の地域", comboShippingArea, ref y);
            DialogLayout.Row(this, "発送までの日数", comboShippingDuration, ref y);
            DialogLayout.Row(this, "価格", numericPrice, ref y);
            for (int i = 0; i < textImages.Length; i++)
            {
                DialogLayout.Row(this, "画像" + (i + 1), textImages[i], ref y);
            }
            DialogLayout.OkCancel(this, y).Click += (s, e) => store();
            comboCategory1.SelectedIndexChanged += (s, e) => fillChildren(comboCategory1, comboCategory2, mercari.Category2);
            comboCategory2.SelectedIndexChanged += (s, e) => fillChildren(comboCategory2, comboCategory3, mercari.Category3);
            comboCategory3.SelectedIndexChanged += (s, e) => fill(comboSize, ItemSizes.Where(i => i.ParentId == ((comboCategory3.SelectedItem as Category)?.Id ?? -1)).ToArray(), mercari.Size);
            comboShippingPayer.SelectedIndexChanged += (s, e) => fill(comboShippingMethod, ShippingMethods.Where(m => m.ShippingPayerId == ((comboShippingPayer.SelectedItem as ShippingPayer)?.Id.ToString())).ToArray(), mercari.ShippingMethod);
        }

        public ItemSize[] ItemSizes { get; set; }
        public Category[] Categories { get; set; }
        public Brand[] Brands { get; set; }
        public Condition[] Conditions { get; set; }
        public ShippingMethod[] ShippingMethods { get; set; }
        public ShippingPayer[] ShippingPayers { get; set; }
        public ShippingArea[] ShippingAreas { get; set; }
        public ShippingDuration[] ShippingDurations { get; set; }

        public MercariItem Mercari
        {
            get { return mercari; }
            set
            {
                mercari = value;
                textName.Text = value.Name;
                textDescription.Text = value.Description;
                numericPrice.Value = value.Price;
                comboBrand.Items.AddRange(Brands);
                comboBrand.Text = value.BrandName;
                fill(comboCategory1, Categories.Where(c => c.ParentId == "0").ToArray(), value.Category1);
                fill(comboCondition, Conditions, value.ItemCondition);
                fill(comboShippingPayer, ShippingPayers, value.ShippingPayer);
                fill(comboShippingArea, ShippingAreas, value.ShippingFromArea);
                fill(comboShippingDuration, ShippingDurations, value.ShippingDuration);
                string[] images = { value.Image1, value.Image2, value.Image3, value.Image4 };
                for (int i = 0; i < images.Length; i++)
                {
                    textImages[i].Text = images[i];
                }
            }
        }

        /// <summary>The choices of a combo box, with the one named selected.</summary>
        private static void fill(ComboBox combo, object[] items, string selected)
        {
            combo.Items.Clear();
            combo.Items.AddRange(items);
            combo.SelectedItem = items.FirstOrDefault(i => i.ToString() == selected);
            if (combo.SelectedItem == null)
            {
                combo.SelectedIndex = -1;
            }
        }

        private void fillChildren(ComboBox parent, ComboBox child, string selected)
        {
            string id = (parent.SelectedItem as Category)?.Id.ToString();
            fill(child, Categories.Where(c => c.ParentId == id).ToArray(), selected);
        }

        private void store()
        {
            mercari.Name = textName.Text;
            mercari.Description = textDescription.Text;
            mercari.Category1 = comboCategory1.Text;
            mercari.Category2 = comboCategory2.Text;
            mercari.Category3 = comboCategory3.Text;
            mercari.CategoryId = (comboCategory3.SelectedItem as Category)?.Id.ToString() ?? "";
            mercari.Size = comboSize.Text;
            mercari.ItemSizeId = (comboSize.SelectedItem as ItemSize)?.Id.ToString();
            mercari.BrandName = comboBrand.Text;
            mercari.ItemCondition = comboCondition.Text;
            mercari.ShippingPayer = comboShippingPayer.Text;
            mercari.ShippingMethod = comboShippingMethod.Text;
            mercari.ShippingFromArea = comboShippingArea.Text;
            mercari.ShippingDuration = comboShippingDuration.Text;
            mercari.Price = (int)numericPrice.Value;
            mercari.Image1 = textImages[0].Text;
            mercari.Image2 = textImages[1].Text;
            mercari.Image3 = textImages[2].Text;
            mercari.Image4 = textImages[3].Text;
        }
    }
}
