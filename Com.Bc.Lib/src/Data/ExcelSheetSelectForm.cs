/*
 * Modal dialog that lists the given workbook sheet names and returns the user's pick.
 * Double-clicking a name stores it in SelectedSheetName, sets IsSelected and closes with OK, while
 * the button closes with Cancel. The caller reads IsSelected and SelectedSheetName after
 * ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Bc.Lib.Data
{
    public class ExcelSheetSelectForm : Form
    {
        private string[] m_ExcelSheetNames;
        private bool m_IsSelected;
        private string m_SelectedSheetName;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.uiListBoxExcelSheet = new System.Windows.Forms.ListBox();
            this.uiButtonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(255, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "엑셀 시트 항목 : ( 엑셀 시트를 선택해 주세요)";            
            // 
            // uiListBoxExcelSheet
            // 
            this.uiListBoxExcelSheet.FormattingEnabled = true;
            this.uiListBoxExcelSheet.ItemHeight = 12;
            this.uiListBoxExcelSheet.Location = new System.Drawing.Point(12, 24);
            this.uiListBoxExcelSheet.Name = "uiListBoxExcelSheet";
            this.uiListBoxExcelSheet.Size = new System.Drawing.Size(260, 208);
            this.uiListBoxExcelSheet.TabIndex = 1;
            this.uiListBoxExcelSheet.DoubleClick += new System.EventHandler(this.uiListBoxExcelSheet_DoubleClick);
            // 
            // uiButtonClose
            // 
            this.uiButtonClose.Location = new System.Drawing.Point(197, 238);
            this.uiButtonClose.Name = "uiButtonClose";
            this.uiButtonClose.Size = new System.Drawing.Size(75, 23);
            this.uiButtonClose.TabIndex = 2;
            this.uiButtonClose.Text = "취소";
            this.uiButtonClose.UseVisualStyleBackColor = true;
            this.uiButtonClose.Click += new System.EventHandler(this.uiButtonClose_Click);
            // 
            // ExcelSheetSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 267);
            this.Controls.Add(this.uiButtonClose);
            this.Controls.Add(this.uiListBoxExcelSheet);
            this.Controls.Add(this.label1);
            this.Name = "ExcelSheetSelectForm";
            this.Text = "엑셀 시트 선택";
            this.Load += new System.EventHandler(this.ExcelSheetSelectForm_Load);            
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; }
        }

        public string SelectedSheetName
        {
            get { return m_SelectedSheetName; }
            set { m_SelectedSheetName = value; }
        }        
    
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox uiListBoxExcelSheet;
        private System.Windows.Forms.Button uiButtonClose;
        
        /// <summary>
        /// The names are only stored here; the list box is filled in the Load handler, so a null
        /// array gives an empty list.
        /// </summary>
        public ExcelSheetSelectForm(string[] excelSheetNames)
        {
            InitializeComponent();
            this.m_ExcelSheetNames = excelSheetNames;
        }

        private void ExcelSheetSelectForm_Load(object sender, EventArgs e)
        {
            if (m_ExcelSheetNames != null)
            {
                foreach (string sheetName in m_ExcelSheetNames)
                {
                    uiListBoxExcelSheet.Items.Add(sheetName);
                }
            }
        }

        private void uiButtonClose_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog with OK even when nothing is selected, in
        /// which case IsSelected stays false and SelectedSheetName keeps its prior value.
        /// </summary>
        private void uiListBoxExcelSheet_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ListBox listBox = (ListBox)sender;
                if (listBox.SelectedItem != null)
                {
                    IsSelected = true;
                    SelectedSheetName = (string)listBox.SelectedItem;
                }

                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch { }
        }
    }
}
