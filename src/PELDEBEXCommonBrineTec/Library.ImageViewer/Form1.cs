/*
 * A Windows Forms test form that puts a ctrlImageViewer inside a panel, loads an image from the
 * path typed in a text box or unloads it, and after startup, each load and each reset shows the
 * process's private memory size. The constructor builds the designer controls first, and
 * InitControls then fills them, so that order is required.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using PELDEBEX.Library.CommonLibrary;
    
namespace PELDEBEX.Library.ImageViewer.Test
{
    public class Form1 : DevExpress.XtraEditors.XtraForm
    {
        private ctrlImageViewer m_ctrlImageViewer;
        private DevExpress.XtraEditors.PanelControl m_pnlImage;
        private DevExpress.XtraEditors.SimpleButton m_cmdLoad;
        private DevExpress.XtraEditors.TextEdit m_txtImagePath;
        private DevExpress.XtraEditors.LabelControl m_lblImagePath;
        private DevExpress.XtraEditors.SimpleButton m_cmdReset;
        private DevExpress.XtraEditors.LabelControl m_lblTotalMemory;
        private DevExpress.XtraEditors.TextEdit m_txtTotalMemory;
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
            // InitControls adds the viewer to m_pnlImage and writes to both text boxes, so it must
            // run after InitializeComponent has created them.
            InitControls();
        }

        private void InitControls()
        {
            SuspendLayout();

            m_ctrlImageViewer                   = new ctrlImageViewer();
            m_ctrlImageViewer.Dock              = DockStyle.Fill;
            m_pnlImage.Controls.Add(m_ctrlImageViewer);

            // A path is filled in so Load works without typing, but Load still checks that the
            // file exists.
            m_txtImagePath.Text                 = "C:\\Users\\Jane Doe\\AppData\\Roaming\\InfoFlo\\scanserver.example\\jane.doe@mail.example\\scanStation\\All\\IMG_7214.JPG";

            DisplayMemory();
            ResumeLayout(true);
        }

        private void DisplayMemory()
        {
            // The value is a snapshot taken at call time, so the box only changes at startup,
            // after Load and after Reset.
            Process p = Process.GetCurrentProcess();
            long bytes = p.PrivateMemorySize64; 
            p.Dispose();
            m_txtTotalMemory.Text               = Format.FormatSize(bytes);
        }

        private void m_cmdLoad_Click(object sender, EventArgs e)
        {
            // A missing file shows a message and returns before the viewer or the memory figure is
            // touched.
            if(!System.IO.File.Exists(m_txtImagePath.Text))
            {
                MessageBox.Show("Image file does not exist!");
                return;
            }
            
            m_ctrlImageViewer.load(m_txtImagePath.Text);
            
            DisplayMemory();
        }

      
        private void m_cmdReset_Click(object sender, EventArgs e)
        {
            m_ctrlImageViewer.unload();
            // Reading memory again after unload lets the figure be compared with the one shown
            // after Load.
            DisplayMemory();
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs and
        /// COM-based controls.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Form1 form1 = new Form1();
            Application.Run(form1);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel is anchored on all four sides, so it grows with the form, and the viewer
        /// docked to Fill inside it follows.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_pnlImage = new DevExpress.XtraEditors.PanelControl();
            this.m_cmdLoad = new DevExpress.XtraEditors.SimpleButton();
            this.m_txtImagePath = new DevExpress.XtraEditors.TextEdit();
            this.m_lblImagePath = new DevExpress.XtraEditors.LabelControl();
            this.m_cmdReset = new DevExpress.XtraEditors.SimpleButton();
            this.m_lblTotalMemory = new DevExpress.XtraEditors.LabelControl();
            this.m_txtTotalMemory = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtImagePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtTotalMemory.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pnlImage
            // 
            this.m_pnlImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pnlImage.Location = new System.Drawing.Point(287, 12);
            this.m_pnlImage.Name = "m_pnlImage";
            this.m_pnlImage.Size = new System.Drawing.Size(547, 536);
            this.m_pnlImage.TabIndex = 4;
            // 
            // m_cmdLoad
            // 
            this.m_cmdLoad.Location = new System.Drawing.Point(12, 89);
            this.m_cmdLoad.Name = "m_cmdLoad";
            this.m_cmdLoad.Size = new System.Drawing.Size(75, 23);
            this.m_cmdLoad.TabIndex = 2;
            this.m_cmdLoad.Text = "&Load";
            this.m_cmdLoad.Click += new System.EventHandler(this.m_cmdLoad_Click);
            // 
            // m_txtImagePath
            // 
            this.m_txtImagePath.Location = new System.Drawing.Point(12, 63);
            this.m_txtImagePath.Name = "m_txtImagePath";
            this.m_txtImagePath.Size = new System.Drawing.Size(239, 20);
            this.m_txtImagePath.TabIndex = 1;
            // 
            // m_lblImagePath
            // 
            this.m_lblImagePath.Location = new System.Drawing.Point(12, 44);
            this.m_lblImagePath.Name = "m_lblImagePath";
            this.m_lblImagePath.Size = new System.Drawing.Size(59, 13);
            this.m_lblImagePath.TabIndex = 0;
            this.m_lblImagePath.Text = "Image path:";
            // 
            // m_cmdReset
            // 
            this.m_cmdReset.Location = new System.Drawing.Point(93, 89);
            this.m_cmdReset.Name = "m_cmdReset";
            this.m_cmdReset.Size = new System.Drawing.Size(75, 23);
            this.m_cmdReset.TabIndex = 3;
            this.m_cmdReset.Text = "&Reset";
            this.m_cmdReset.Click += new System.EventHandler(this.m_cmdReset_Click);
            // 
            // m_lblTotalMemory
            // 
            this.m_lblTotalMemory.Location = new System.Drawing.Point(12, 275);
            this.m_lblTotalMemory.Name = "m_lblTotalMemory";
            this.m_lblTotalMemory.Size = new System.Drawing.Size(69, 13);
            this.m_lblTotalMemory.TabIndex = 5;
            this.m_lblTotalMemory.Text = "Total memory:";
            // 
            // m_txtTotalMemory
            // 
            this.m_txtTotalMemory.Location = new System.Drawing.Point(12, 294);
            this.m_txtTotalMemory.Name = "m_txtTotalMemory";
            this.m_txtTotalMemory.Properties.ReadOnly = true;
            this.m_txtTotalMemory.Size = new System.Drawing.Size(239, 20);
            this.m_txtTotalMemory.TabIndex = 6;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(846, 560);
            this.Controls.Add(this.m_txtTotalMemory);
            this.Controls.Add(this.m_lblTotalMemory);
            this.Controls.Add(this.m_cmdReset);
            this.Controls.Add(this.m_lblImagePath);
            this.Controls.Add(this.m_txtImagePath);
            this.Controls.Add(this.m_cmdLoad);
            this.Controls.Add(this.m_pnlImage);
            this.Name = "Form1";
            this.Text = "ImageViewer Test";
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtImagePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtTotalMemory.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
