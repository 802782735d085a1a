using System.Reflection;
using System.Windows.Forms;
using Com.Bc.Lib.Data;
using Xunit;

namespace ScreenRecord.Tests
{
    public class ExcelSheetSelectFormTest
    {
        [Fact]
        public void ReturnsTheDoubleClickedSheet()
        {
            ExcelSheetSelectForm form = new ExcelSheetSelectForm(new string[] { "Sheet1$", "Sheet2$" });
            int count = -1;
            form.Shown += (s, e) =>
            {
                ListBox list = (ListBox)form.Controls["uiListBoxExcelSheet"];
                count = list.Items.Count;
                list.SelectedIndex = 1;
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { System.EventArgs.Empty });
            };

            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Equal(2, count);
            Assert.True(form.IsSelected);
            Assert.Equal("Sheet2$", form.SelectedSheetName);
        }
    }
}
