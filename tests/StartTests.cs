using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using MerPro;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormLoadsEveryMasterFromTheStandIn()
        {
            Stand.Mercari();
            using (MainForm form = Stand.Form(Stand.TempFolder()))
            {
                // Each expected count has to match the data set up by the Stand calls above, so
                // changing that data means updating these numbers.
                Assert.Equal(8, form.Get<List<Category>>("listCategory").Count);
                Assert.Equal(2, form.Get<List<Brand>>("listBrand").Count);
                Assert.Equal(4, form.Get<List<Condition>>("listCondition").Count);
                Assert.Equal(3, form.Get<List<ItemSize>>("listItemSize").Count);
                Assert.Equal(2, form.Get<List<ShippingPayer>>("listShippingPayer").Count);
                Assert.Equal(5, form.Get<List<ShippingMethod>>("listShippingMethod").Count);
                Assert.Equal(3, form.Get<List<ShippingArea>>("listShippingArea").Count);
                Assert.Equal(3, form.Get<List<ShippingDuration>>("listShippingDuration").Count);
                // The tab and grid column counts also check the form's layout, not just the loaded
                // lists.
                Assert.Equal(5, form.Get<TabControl>("tabControl1").TabPages.Count);
                Assert.Equal(11, form.Get<DataGridView>("dataGridView1").Columns.Count);
            }
        }
    }
}
