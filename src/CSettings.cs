/*
 * A fixed-size, top-most window without taskbar entry that shows pairs of strings as rows in a
 * details ListView with a zero-width first column and visible "항목" and "내용" columns. When loaded
 * it moves itself to the bottom-right corner of the working area. Callers append rows with SetData
 * and remove all of them with OnListItemClear. Closing it by the user only hides it, so one
 * instance and its rows can be shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElraRex
{
    public class CSettings : Form
    {
        private IContainer components;
        private ListView listView_Setting;
        /// <summary>
        /// Width 0 hides this first column, which every row fills with an empty string.
        /// </summary>
        private ColumnHeader none;
        private ColumnHeader 내용;
        private ColumnHeader 항목;

        public CSettings()
        {
            InitializeComponent();            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            listView_Setting = new ListView();
            none = new ColumnHeader();
            항목 = new ColumnHeader();
            내용 = new ColumnHeader();
            this.SuspendLayout();
            // 
            // listView_Setting
            // 
            listView_Setting.Columns.AddRange(new ColumnHeader[] { none, 항목, 내용 });
            listView_Setting.GridLines = true;
            listView_Setting.Location = new Point(12, 12);
            listView_Setting.Name = "listView_Setting";
            listView_Setting.Size = new Size(558, 468);
            listView_Setting.TabIndex = 0;
            listView_Setting.UseCompatibleStateImageBehavior = false;
            listView_Setting.View = View.Details;
            // 
            // none
            // 
            none.Text = "none";
            none.Width = 0;
            // 
            // 항목
            // 
            항목.Text = "항목";
            항목.TextAlign = HorizontalAlignment.Center;
            항목.Width = 204;
            // 
            // 내용
            // 
            내용.Text = "내용";
            내용.TextAlign = HorizontalAlignment.Center;
            내용.Width = 349;
            // 
            // CSettings
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(582, 492);
            this.Controls.Add(listView_Setting);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Settings";
            this.TopMost = true;
            this.Load += new EventHandler(Settings_Load);
            this.FormClosing += new FormClosingEventHandler(CSettings_FormClosing);
            this.ResumeLayout(false);
        }

        #region Load
        private void Settings_Load(object sender, EventArgs e)
        {
            MoveForm();
        }
        #endregion
                
        /// <summary>
        /// Screen을 우측하단임을 알 수 있게 함.
        /// </summary>
        private void MoveForm()
        {
            int height;
            int xWidth;
            int width;

            height = SystemInformation.WorkingArea.Bottom;
            xWidth = SystemInformation.WorkingArea.Left;
            width = SystemInformation.WorkingArea.Right;

            // The right edge of the working area minus the form width puts the form flush right;
            // with Right 1920 and width 600 the left edge is 1320.
            xWidth = width - this.Size.Width;

            // The bottom edge is handled the same way, so the form sits above the taskbar area
            // rather than under it.
            this.Location = new Point(xWidth, height - this.Size.Height);
        }
        #region ListView
        public void SetData(string strSubitem1, string strSubitem2)
        {
            ListViewItem lvi;
            // The leading empty string goes into the hidden first column, so the two values appear
            // under 항목 and 내용.
            string[] subitem = new string[] { "", strSubitem1, strSubitem2  };

            lvi = new ListViewItem(subitem);       

            listView_Setting.Items.Add(lvi);
        }
        #endregion

        public void OnListItemClear()
        {
            try
            {
                listView_Setting.Items.Clear();
            }
            catch (Exception e)
            {
                // A failure is only written to the console and the list keeps its rows.
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// 화면을 종료 할 경우 .
        /// </summary>
        private void CSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close by the user is cancelled, which keeps this instance and its rows alive, so it
            // can be shown again. Windows shutting down or the application exiting closes it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Hide();

                e.Cancel = true;
            }
        }
    }
}
