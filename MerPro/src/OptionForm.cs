using System.Windows.Forms;

namespace MerPro
{
    /// <summary>The waits of the listing and deletion runs, in seconds, and the resubmit interval in minutes.</summary>
    public class OptionForm : Form
    {
        private readonly NumericUpDown interval1 = new NumericUpDown() { Maximum = 86400 };
        private readonly NumericUpDown interval2 = new NumericUpDown() { Maximum = 86400 };
        private readonly NumericUpDown interval3 = new NumericUpDown() { Maximum = 86400 };
        private readonly NumericUpDown interval4 = new NumericUpDown() { Maximum = 86400 };
        private readonly NumericUpDown resubmitInterval = new NumericUpDown() { Maximum = 1440 };

        public OptionForm()
        {
            Text = "オプション設定";
            int y = 12;
            DialogLayout.Row(this, "出品間隔(秒)", interval1, ref y);
            DialogLayout.Row(this, "成功後の待機(秒)", interval2, ref y);
            DialogLayout.Row(this, "リトライ間隔(秒)", interval3, ref y);
            DialogLayout.Row(this, "削除間隔(秒)", interval4, ref y);
            DialogLayout.Row(this, "再出品間隔(分)", resubmitInterval, ref y);
            DialogLayout.OkCancel(this, y);
        }

        public Setting Setting
        {
            get
            {
                return new Setting()
                {
                    Interval1 = (int)interval1.Value,
                    Interval2 = (int)interval2.Value,
                    Interval3 = (int)interval3.Value,
                    Interval4 = (int)interval4.Value,
                    ResubmitInterval = (int)resubmitInterval.Value,
                };
            }
            set
            {
                interval1.Value = value.Interval1;
                interval2.Value = value.Interval2;
                interval3.Value = value.Interval3;
                interval4.Value = value.Interval4;
                resubmitInterval.Value = value.ResubmitInterval;
            }
        }
    }
}
