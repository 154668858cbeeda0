using System.Reflection;
using System.Windows.Forms;

namespace MerPro
{
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "バージョン情報";
            int y = 12;
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            DialogLayout.Row(this, "製品名", new Label() { Text = name.Name }, ref y);
            DialogLayout.Row(this, "バージョン", new Label() { Text = name.Version.ToString() }, ref y);
            DialogLayout.OkCancel(this, y);
        }
    }
}
