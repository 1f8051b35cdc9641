/*
 * Hosts an image viewer with a zoom and page toolbar, a status footer and a download-progress
 * screen. Public calls (load, loading, reset) become RequestHelper objects that Navigate marshals
 * onto the UI thread, where _navigate sends them to _load, _loading or _reset. _load opens the
 * file into m_thbImgEdit, may rewrite the file on disk at the screen DPI, hands the image layer to
 * m_thbImgViewer and fills the footer. UnloadImage releases the image and sets m_thbImgEdit to
 * null, which the viewer handlers treat as "no image". Zoom and page handlers share two reentrancy
 * flags so that values written back into the editors are not applied again. Rotate rewrites the
 * file turned 180 degrees, replays the last request to reload it and raises ImageModified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using THB;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.Image;

namespace PELDEBEX.Library.ImageViewer
{
    public class ctrlImageViewer : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Logger shared by every instance; failures in loading, unloading, page or zoom parsing
        /// and rotation are written here before any message box is shown.
        /// </summary>
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Signature of ImageModified; path is the file that was rewritten on disk.
        /// </summary>
        public delegate void ImageModifiedDelegate(object sender, string path);
        /// <summary>
        /// Raised after a rotation has overwritten the current file and reloaded it, with the
        /// request's path; loading alone does not raise it.
        /// </summary>
        public event ImageModifiedDelegate ImageModified;

        private System.Windows.Forms.Panel m_pnlImage;
        private System.Windows.Forms.ImageList m_ilsMain;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager m_barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Bar m_barMain;
        private DevExpress.XtraBars.BarButtonItem m_mnuPgNext;
        private DevExpress.XtraBars.BarButtonItem m_mnuPgPrev;
        private DevExpress.XtraBars.BarButtonItem m_mnuPgFront;
        private DevExpress.XtraBars.BarButtonItem m_mnuPgLast;
        private DevExpress.XtraBars.BarButtonItem m_mnuZoomIn;
        private DevExpress.XtraBars.BarButtonItem m_mnuZoomOut;
        private DevExpress.XtraBars.BarButtonItem m_mnuPan;
        private DevExpress.XtraBars.BarButtonItem m_mnuRotate;
        private DevExpress.XtraBars.BarEditItem m_mnuPgCurrent;
        private DevExpress.XtraBars.BarEditItem m_mnuZoomCurrent;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit m_txtPgCurrent;
        private System.Windows.Forms.Label m_lblProgress;
        private DevExpress.XtraEditors.ProgressBarControl m_progressBar;
        private System.Windows.Forms.Panel m_pnlScanViewer;
        private System.Windows.Forms.Panel m_pnlBlank;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboZoomCurrent;
        private DevExpress.Utils.ToolTipController m_toolTipController;
        private DevExpress.XtraBars.Bar m_barStatus;
        private DevExpress.XtraBars.BarStaticItem m_statusKBytes;
        private DevExpress.XtraBars.BarStaticItem m_statusBPP;
        private DevExpress.XtraBars.BarStaticItem m_statusDPI;
        private DevExpress.XtraBars.BarStaticItem m_statusDimension;
        /// <summary>
        /// The viewer surface; it sits inside m_pnlScanViewer, which is swapped with m_pnlBlank to
        /// show either the image or the blank/progress screen.
        /// </summary>
        private THBView m_thbImgViewer;

        /// <summary>
        /// Holds the loaded frame; null means no image is loaded, and m_thbImg_Resize and
        /// SetPageControls check this before touching the image.
        /// </summary>
        private THBImageEdit m_thbImgEdit;
        /// <summary>
        /// Format chosen from the file extension by GetThbImgFormat; it decides whether frames are
        /// counted and which save path the DPI rewrite and rotation take.
        /// </summary>
        private thbImgFormat m_lastFormat;
        /// <summary>
        /// Path of the file last opened by _load; the DPI rewrite and rotation overwrite this file.
        /// </summary>
        private string m_lastPath = "";
        /// <summary>
        /// Frame count and zero-based current frame; the page buttons keep the index within 0 to
        /// m_totalFrames - 1 because SetPageControls disables them at either end.
        /// </summary>
        private int m_totalFrames, m_indexCurFrame;
        /// <summary>
        /// Raised while code writes the page box, so m_mnuPgCurrent_EditValueChanged ignores that
        /// write instead of parsing text such as "1 of 3".
        /// </summary>
        private bool m_isUpdatingPgCtrls;
        /// <summary>
        /// Raised while code writes the zoom combo, so m_mnuZoomCurrent_EditValueChanged does not
        /// apply a value that was just applied.
        /// </summary>
        private bool m_isUpdatingZoomCtrls;
        /// <summary>
        /// Screen DPI read in the Load handler; zero until the control has loaded.
        /// </summary>
        private int m_screenDpiX, m_screenDpiY;

        /// <summary>
        /// Signature used to marshal a request onto the UI thread.
        /// </summary>
        private delegate void NavigateDelegate(RequestHelper args);
        /// <summary>
        /// Last request dispatched; rotation replays it to reload the rotated file.
        /// </summary>
        private RequestHelper m_targetRequest = null;
        /// <summary>
        /// Created on the first cross-thread call and reused for later BeginInvoke calls.
        /// </summary>
        private NavigateDelegate m_navigate;

        /// <summary>
        /// Controls are built, then given defaults, then wired to handlers; because InitEvents runs
        /// last, the default zoom value and the initial _reset in InitControls fire no handler.
        /// </summary>
        public ctrlImageViewer()
        {            
            InitializeComponent();
            InitControls();
            InitEvents();
        }

        /// <summary>
        /// InitControls hides the footer, so callers must turn it on to see size, depth, DPI and
        /// dimension.
        /// </summary>
        public void setFooterVisible(bool ifVisible)
        {
            m_barStatus.Visible = ifVisible;
        }

        /// <summary>
        /// Toolbar icons go into m_ilsMain, which InitializeComponent made the bar manager's image
        /// list, so each returned index points into that list.
        /// </summary>
        private void InitControls()
        {
            m_barStatus.Visible = false;


            //page controls
            this.m_mnuPgFront.ImageIndex = loadIcon("pg_front.ico");
            this.m_mnuPgPrev.ImageIndex = loadIcon("pg_prev.ico");
            this.m_mnuPgNext.ImageIndex = loadIcon("pg_next.ico");
            this.m_mnuPgLast.ImageIndex = loadIcon("pg_end.ico");

            //zoom controls
            this.m_mnuZoomIn.ImageIndex = loadIcon("zoom_in.ico");
            this.m_mnuZoomOut.ImageIndex = loadIcon("zoom_out.ico");
            this.m_mnuPan.ImageIndex = loadIcon("pan.ico");
            this.m_mnuRotate.ImageIndex = loadIcon("rotate.ico");

            // Fixed percentages from 1600 down to 10, then the fit and actual-size modes, with
            // FitWidth as the starting value. changeUILanguage rebuilds the same list, so a change
            // here belongs there too.
            ZoomSetting zoomSet = new ZoomSetting(ZoomMethod.Manual, 1600);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 1200);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 800);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 600);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 400);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 200);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 150);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 120);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 100);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 85);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 75);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 60);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 50);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 33);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 25);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 10);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.FitPage);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.FitWidth);
            m_cboZoomCurrent.Items.Add(zoomSet);
            // Set before InitEvents attaches the change handler, so no zoom is applied now;
            // m_thbImg_Resize applies it once an image loads.
            m_mnuZoomCurrent.EditValue = zoomSet;
            zoomSet = new ZoomSetting(ZoomMethod.ActualSize);
            m_cboZoomCurrent.Items.Add(zoomSet);

            m_isUpdatingPgCtrls = false;
            m_isUpdatingZoomCtrls = false;

            // Licenses the viewer, turns on its scroll bars without live preview and turns off its
            // own popup menu and magnifier, leaving the toolbar and wheel as the controls.
            THBWrapper.SetTHBViewLicense(m_thbImgViewer);
            m_thbImgViewer.Scroll.Enabled = true;
            m_thbImgViewer.Style.ScrollBar.SetScrollWithPreview(false);
            m_thbImgViewer.PopupMenu.Enabled = false;
            m_thbImgViewer.MagnificationWindow.Enabled = false;

            // Starts on the blank screen with every image command disabled.
            _reset();
        }

        private void InitEvents()
        {
            // Load must fire before an image is opened, since it supplies the screen DPI that
            // _load compares against.
            this.Load += ctrlImageViewer_Load;

            this.m_mnuPgNext.ItemClick += m_mnuPgNext_ItemClick;
            this.m_mnuPgPrev.ItemClick += m_mnuPgPrev_ItemClick;
            this.m_mnuPgFront.ItemClick += m_mnuPgFront_ItemClick;
            this.m_mnuPgLast.ItemClick += m_mnuPgLast_ItemClick;
            this.m_mnuPgCurrent.EditValueChanged += m_mnuPgCurrent_EditValueChanged;

            this.m_mnuZoomCurrent.EditValueChanged += m_mnuZoomCurrent_EditValueChanged;
            this.m_mnuZoomIn.ItemClick += m_mnuZoomIn_ItemClick;
            this.m_mnuZoomOut.ItemClick += m_mnuZoomOut_ItemClick;

            this.m_mnuPan.ItemClick += m_mnuPan_ItemClick;
            this.m_mnuRotate.ItemClick += m_mnuRotate_ItemClick;

            this.m_thbImgViewer.MouseDown += m_thbImg_MouseDown;
            this.m_thbImgViewer.Resize += m_thbImg_Resize;
            this.m_thbImgViewer.MouseWheel += m_thbImg_MouseWheel;
            this.m_thbImgViewer.EventZoomFactorChanged += delegate { m_mnuZoomCurrent.EditValue = new ZoomSetting(ZoomMethod.Manual, m_thbImgViewer.Zoom.Factor); }; // the zoom rectangle's factor is a manual zoom
            LanguageService.OnLanguageChanged += LanguageService_OnLanguageChanged;
        }

        /// <summary>
        /// May be called from any thread, since Navigate marshals the request to the UI thread.
        /// </summary>
        public void load(string path)
        {
            Navigate(new RequestHelper(path));
        }

        /// <summary>
        /// Shows the download screen with progress currentSize of totalSize, the same units passed
        /// to the progress bar.
        /// </summary>
        public void loading(int totalSize, int currentSize)
        {
            Navigate(new RequestHelper(totalSize, currentSize));
        }

        /// <summary>
        /// Returns to the blank screen.
        /// </summary>
        public void reset()
        {
            Navigate(new RequestHelper());
        }

        /// <summary>
        /// Releases the image directly on the calling thread, without going through Navigate.
        /// </summary>
        public void unload()
        {
            UnloadImage();
        }

        /// <summary>
        /// From another thread the request is queued with BeginInvoke and the call returns at once,
        /// so the work runs later on the UI thread in call order; on the UI thread it runs
        /// synchronously.
        /// </summary>
        private void Navigate(RequestHelper args)
        {
            if (this.InvokeRequired)
            {
                if (m_navigate == null)
                    m_navigate = new NavigateDelegate(_navigate);

                this.BeginInvoke(m_navigate, new object[] { args });
            }
            else
                _navigate(args);
        }

        private void _navigate(RequestHelper args)
        {
            // Stored before dispatch so m_mnuRotate_ItemClick can replay the last load.
            m_targetRequest = args;

            if (m_targetRequest.Type == RequestHelper.RequestType.Reset)
                _reset();
            else if (m_targetRequest.Type == RequestHelper.RequestType.Loading)
                _loading(m_targetRequest.TotalSize, m_targetRequest.CurrentSize);
            else if (m_targetRequest.Type == RequestHelper.RequestType.Load)
                _load(m_targetRequest.Path);
        }

        private void _load(string path)
        {
            // The previous image is released first, so a missing file leaves the blank screen
            // rather than the old image.
            UnloadImage();

            // A null path or a path with no existing file ends on the blank screen without any
            // message.
            if (path == null || !File.Exists(path))
            {
                _reset();
                return;
            }

            m_lastPath = path;

            this.SuspendLayout();
            try
            {
                // Frame 0 is loaded first to read its DPI and the frame count.
                m_indexCurFrame = 0;
                LoadImage(m_lastPath, m_indexCurFrame);

                // When the image DPI differs from the screen DPI, the file at m_lastPath is
                // overwritten with the screen DPI and reopened, so the viewer and footer work from
                // the rewritten file. Example: a 300x300 DPI file on a 96x96 screen is saved again
                // with 96x96.
                if (m_thbImgEdit.GetDPI_X() != m_screenDpiX || m_thbImgEdit.GetDPI_Y() != m_screenDpiY)
                {
                    if (m_lastFormat == thbImgFormat.thbTiff) // tiff only converts first frame
                    {
                        // '----- convert the image to the screen DPI -----
                        THBImageEdit[] thbImages = new THBImageEdit[m_totalFrames];
                        try
                        {
                            // Each frame is loaded on its own by index, given the screen DPI and
                            // kept for one multi-page save.
                            for (int i = 0; i < thbImages.Length; i++)
                            {
                                THBImageEdit thbImg = THBWrapper.NewTHBImageEdit();
                                thbImg.SetFrameIndex(i);
                                thbImg.LoadPictureFromFile(m_lastPath, thbImgFormat.thbTiff);
                                thbImg.SetDPI_X(m_screenDpiX);
                                thbImg.SetDPI_Y(m_screenDpiY);
                                thbImages[i] = thbImg;
                            }

                            // All frames are gathered into one object array and written back to
                            // the same path in the original format.
                            using (THBImageEdit thbImgMulti = THBWrapper.NewTHBImageEdit())
                            {
                                using (THBArrayObject arrayObjs = new THBArrayObject())
                                {
                                    arrayObjs.SetSize(thbImages.Length);
                                    for (int i = 0; i < thbImages.Length; i++)
                                        arrayObjs.SetAt(i, thbImages[i].InterfaceITHBObject);

                                    thbImgMulti.SavePictureMultiToFile(arrayObjs, m_lastPath, m_lastFormat, false);
                                }
                            }
                        }
                        finally
                        {
                            // Runs even if a frame fails to load; slots that were never filled
                            // stay null and are skipped.
                            for (int i = 0; i < thbImages.Length; i++)
                            {
                                if (thbImages[i] != null)
                                {
                                    thbImages[i].InterfaceITHBObject.Dispose();
                                    thbImages[i].Dispose();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Formats other than TIFF are loaded as one image, given the screen DPI
                        // and saved over the same file in the same format.
                        THBImageEdit thbImg = THBWrapper.NewTHBImageEdit();
                        try
                        {
                            thbImg.LoadPictureFromFile(m_lastPath, thbImgFormat.thbLoadWithoutConversion);
                            if ((thbImg.GetBitsPerPixel() == thbBitsPerPixel.thb8BitsGrayScale) && (m_lastFormat == thbImgFormat.thbJpegJFIF)) // Necessary to allow saving JPEGs as grayscale
                                thbImg.FileFormatSettings.SetJPGGrayscale(true);
                            else
                                thbImg.FileFormatSettings.SetJPGGrayscale(false);
                            thbImg.SetDPI_X(m_screenDpiX);
                            thbImg.SetDPI_Y(m_screenDpiY);
                            thbImg.SavePictureToFile(m_lastPath, m_lastFormat);                            
                        }
                        finally
                        {
                            if (thbImg != null) thbImg.Dispose();
                        }
                    }

                    // The open image still reflects the old file, so it is released and frame 0 is
                    // loaded again from the rewritten one.
                    UnloadImage();
                    m_indexCurFrame = 0;
                    LoadImage(m_lastPath, m_indexCurFrame);
                }

                // Hands the image's layer, named "Image", to the viewer through ClearAndAdd; the
                // using block disposes the layer wrapper afterwards.
                using (THBViewLayer thbViewLayer = m_thbImgEdit.InterfaceITHBViewLayer)
                {
                    thbViewLayer.Name = "Image";
                    m_thbImgViewer.Layers.ClearAndAdd(thbViewLayer);
                }

                // '----- resolution -----
                m_statusKBytes.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                // File size on disk in bytes, formatted by Format.FormatSize.
                m_statusKBytes.Caption = string.Format("Size: {0}", Format.FormatSize(new FileInfo(m_lastPath).Length));

                m_statusDPI.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                // DPI and dimensions are read after any rewrite, so they describe the file as
                // reopened.
                m_statusDPI.Caption = string.Format("Resolution: {0}x{1}", m_thbImgEdit.GetDPI_X(), m_thbImgEdit.GetDPI_Y());

                m_statusDimension.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                m_statusDimension.Caption = string.Format("Dimension: {0}x{1}", m_thbImgEdit.GetWidth(), m_thbImgEdit.GetHeight());

                // '----- color -----
                m_statusBPP.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                // Bit depths other than these four leave the caption at its previous text.
                switch (m_thbImgEdit.GetBitsPerPixel())
                {
                    case thbBitsPerPixel.thb1BitBlackWhite:
                        m_statusBPP.Caption = "Bit Depth: 1";
                        break;
                    case thbBitsPerPixel.thb4Bits16Colors:
                        m_statusBPP.Caption = "Bit Depth: 4";
                        break;
                    case thbBitsPerPixel.thb24BitsColors:
                        m_statusBPP.Caption = "Bit Depth: 24";
                        break;
                    case thbBitsPerPixel.thb8BitsGrayScale:
                        m_statusBPP.Caption = "Bit Depth: 8";
                        break;
                }

                // '----- page -----
                SetPageControls();

                // fit the image to the viewer
                m_thbImg_Resize(this, null);
            }
            catch (Exception ex)
            {
                // Any failure, including one during the rewrite, is logged, the screen is blanked
                // and a localized error message is shown.
                m_logger.Error(ex);

                _reset();

                // nothing to show on the viewer, so at least tell user that viewing the image failed
                PELDEBEXMessageBox.Show(LanguageService.GetString("Message.ImageViewer.9"), LanguageService.GetString("Message.ImageViewer.10"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Pairs with the SuspendLayout above and runs on success and failure alike.
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Locks down the toolbar and footer as _reset does, but shows the progress bar and label
        /// on the blank panel. Example: totalSize 4000 and currentSize 1000 put the bar at one
        /// quarter. The page flag stops the clearing of the page box from being parsed.
        /// </summary>
        private void _loading(int totalSize, int currentSize)
        {
            this.SuspendLayout();
            m_isUpdatingPgCtrls = true;

            try
            {
                m_mnuPan.Enabled = false;
                m_mnuZoomOut.Enabled = false;
                m_mnuZoomCurrent.Enabled = false;
                m_mnuZoomIn.Enabled = false;
                m_mnuRotate.Enabled = false;

                m_statusKBytes.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                m_statusDPI.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                m_statusDimension.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                m_statusBPP.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

                m_mnuPgFront.Enabled = false;
                m_mnuPgNext.Enabled = false;
                m_mnuPgPrev.Enabled = false;
                m_mnuPgLast.Enabled = false;
                m_mnuPgCurrent.Enabled = false;
                m_mnuPgCurrent.EditValue = "";

                // Use blank screen
                m_pnlScanViewer.Visible = false;
                m_pnlBlank.Visible = true;
                m_progressBar.Visible = true;
                m_lblProgress.Visible = true;
                m_progressBar.Properties.Maximum = totalSize;
                m_progressBar.Properties.Minimum = 0;
                m_progressBar.EditValue = currentSize;
                m_lblProgress.Text = string.Format("Downloading {0} of {1}...", Format.FormatSize(currentSize), Format.FormatSize(totalSize));
            }
            finally
            {
                m_isUpdatingPgCtrls = false;
                this.ResumeLayout(true);
            }
        }        

        /// <summary>
        /// Switches the UI to the image panel, creates a fresh m_thbImgEdit and loads one frame.
        /// Callers release any previous m_thbImgEdit through UnloadImage first, since this
        /// overwrites the field.
        /// </summary>
        private void LoadImage(string imgPath, int frameIndex)
        {
            m_mnuPan.Enabled = true;
            m_mnuZoomOut.Enabled = true;
            m_mnuZoomCurrent.Enabled = true;
            m_mnuZoomIn.Enabled = true;
            m_mnuRotate.Enabled = true;

            m_lblProgress.Visible = false;
            m_progressBar.Visible = false;
            m_pnlBlank.Visible = false;
            m_pnlScanViewer.Visible = true;

            // The format comes only from the file extension.
            m_lastFormat = GetThbImgFormat(imgPath);

            m_thbImgEdit = THBWrapper.NewTHBImageEdit();

            // Path is built from the application's DllPath folder; the extra import library is
            // registered only when that file exists, and loading goes ahead without it otherwise.
            string thbMagDllPath = string.Format("{0}{1}{2}{3}{4}", PELDEBEX.Client.Global.Global.DllPath, Path.DirectorySeparatorChar, "THBMag", Path.DirectorySeparatorChar, "THBMag10.dll");
            if (File.Exists(thbMagDllPath)) m_thbImgEdit.ImportExportDllAdd(thbMagDllPath, "");

            // Only TIFF and PDF are asked for a frame count; every other format is treated as a
            // single page.
            if (m_lastFormat == thbImgFormat.thbTiff ||
                m_lastFormat == thbImgFormat.thbPdf)
            {
                m_totalFrames = m_thbImgEdit.GetFrameCount(imgPath);
            }
            else
            {
                m_totalFrames = 1;
            }

            // set the screen DPI for PDF files
            if (m_lastFormat == thbImgFormat.thbPdf)
                m_thbImgEdit.FileFormatSettings.SetMagDPI(m_screenDpiX);

            // The frame index is set before the load call, the same order used by the per-frame
            // loops in _load and in rotation.
            m_thbImgEdit.SetFrameIndex(frameIndex);
            m_thbImgEdit.LoadPictureFromFile(imgPath, thbImgFormat.thbLoadWithoutConversion);            
        }

        /// <summary>
        /// Disables every image command, hides the footer items and shows the blank panel without
        /// the progress bar. The page flag is raised because writing "" to the page box would
        /// otherwise reach m_mnuPgCurrent_EditValueChanged, where Convert.ToInt32("") throws and an
        /// error box appears.
        /// </summary>
        private void _reset()
        {
            this.SuspendLayout();
            m_isUpdatingPgCtrls = true;

            try
            {
                m_mnuPan.Enabled = false;
                m_mnuZoomOut.Enabled = false;
                m_mnuZoomCurrent.Enabled = false;
                m_mnuZoomIn.Enabled = false;
                m_mnuRotate.Enabled = false;

                m_statusKBytes.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                m_statusDPI.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                m_statusDimension.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                m_statusBPP.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

                m_mnuPgFront.Enabled = false;
                m_mnuPgNext.Enabled = false;
                m_mnuPgPrev.Enabled = false;
                m_mnuPgLast.Enabled = false;
                m_mnuPgCurrent.Enabled = false;
                m_mnuPgCurrent.EditValue = "";

                // Use blank screen
                m_pnlScanViewer.Visible = false;
                m_lblProgress.Visible = false;
                m_progressBar.Visible = false;
                m_pnlBlank.Visible = true;
            }
            finally
            {
                m_isUpdatingPgCtrls = false;
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Reads an embedded icon from this assembly's Icons resource folder and returns its index
        /// in m_ilsMain; the name must match an embedded resource exactly.
        /// </summary>
        private int loadIcon(string iconName)
        {
            return m_ilsMain.Images.Add(
                new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("PELDEBEX.Library.ImageViewer.Icons." + iconName)), Color.Transparent);
        }

        //---------------- viewer function ----------------
        private void SetPageControls()
        {
            // Page buttons follow the zero-based index. With 3 frames at index 0, First and Prev
            // are off, Next and Last are on, and the box reads "1 of 3"; at index 2 it reads "3 of
            // 3" with Next and Last off. A single frame disables all four. The flag keeps the "x
            // of y" text from being parsed as input.
            m_isUpdatingPgCtrls = true;

            if (m_thbImgEdit != null)
            {
                m_mnuPgPrev.Enabled = m_mnuPgFront.Enabled = (m_indexCurFrame > 0);
                m_mnuPgNext.Enabled = m_mnuPgLast.Enabled = (m_indexCurFrame < (m_totalFrames - 1));
                m_mnuPgCurrent.EditValue = string.Format("{0} of {1}", (m_indexCurFrame + 1), m_totalFrames);
                m_mnuPgCurrent.Enabled = true;
            }
            else
            {
                m_mnuPgPrev.Enabled = m_mnuPgFront.Enabled = false;
                m_mnuPgNext.Enabled = m_mnuPgLast.Enabled = false;
                m_mnuPgCurrent.EditValue = "";
                m_mnuPgCurrent.Enabled = false;
            }

            m_isUpdatingPgCtrls = false;
        }

        /// <summary>
        /// Matches the extension without regard to case through ToUpper. Only the nine listed
        /// extensions match, so ".tiff", ".jpeg" or no extension fall through to
        /// thbLoadWithoutConversion, and LoadImage then takes no frame count.
        /// </summary>
        private static thbImgFormat GetThbImgFormat(string path)
        {
            thbImgFormat thbImgFormat;

            //'Get the file extension
            string fileExtension = Path.GetExtension(path);

            //'Assign imgformat
            if (fileExtension.ToUpper() == ".BMP")
            {
                thbImgFormat = thbImgFormat.thbWindowsBitmap;
            }
            else if (fileExtension.ToUpper() == ".TIF")
            {
                thbImgFormat = thbImgFormat.thbTiff;
            }
            else if (fileExtension.ToUpper() == ".JPG")
            {
                thbImgFormat = thbImgFormat.thbJpegJFIF;
            }
            else if (fileExtension.ToUpper() == ".PNG")
            {
                thbImgFormat = thbImgFormat.thbPng;
            }
            else if (fileExtension.ToUpper() == ".TGA")
            {
                thbImgFormat = thbImgFormat.thbTarga;
            }
            else if (fileExtension.ToUpper() == ".PCX")
            {
                thbImgFormat = thbImgFormat.thbPcx;
            }
            else if (fileExtension.ToUpper() == ".PSD")
            {
                thbImgFormat = thbImgFormat.thbAdobePhotoShop;
            }
            else if (fileExtension.ToUpper() == ".GIF")
            {
                thbImgFormat = thbImgFormat.thbGif;
            }
            else if (fileExtension.ToUpper() == ".PDF")
            {
                thbImgFormat = thbImgFormat.thbPdf;
            }
            else
            {
                thbImgFormat = thbImgFormat.thbLoadWithoutConversion;
            }
            return thbImgFormat;
        }

        /// <summary>
        /// Does nothing when no image is loaded. Otherwise it blanks the UI, releases the viewer's
        /// object and the edit object, and clears m_thbImgEdit even if a release throws, so later
        /// calls see "no image".
        /// </summary>
        private void UnloadImage()
        {
            if (m_thbImgEdit != null)
            {
                try
                {
                    _reset();
                    m_thbImgViewer.InterfaceITHBObject.Dispose();
                    m_thbImgEdit.Dispose();
                }
                catch (Exception ex)
                {
                    m_logger.Error(ex);
                }
                finally
                {
                    m_thbImgEdit = null;
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the static language event first, so the service no longer calls into a
        /// disposed control or keeps it reachable. It then releases the image and clears and
        /// disposes the viewer, logging any failure.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.OnLanguageChanged -= LanguageService_OnLanguageChanged;

                if (components != null)
                {
                    components.Dispose();
                }

                UnloadImage();
                if (m_thbImgViewer != null)
                {
                    try
                    {
                        m_thbImgViewer.Layers.Clear();
                        m_thbImgViewer.Dispose();
                    }
                    catch (Exception ex)
                    {
                        m_logger.Error(ex);
                    }
                    finally
                    {
                        m_thbImgViewer = null;
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, footer, dock controls and stacked panels. m_pnlImage fills the
        /// control and holds m_pnlBlank and m_pnlScanViewer, both docked to fill, and their Visible
        /// flags decide which one shows. The footer captions set here are sample text that _load
        /// overwrites.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.m_barMain = new DevExpress.XtraBars.Bar();
            this.m_mnuPan = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuZoomCurrent = new DevExpress.XtraBars.BarEditItem();
            this.m_cboZoomCurrent = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.m_mnuZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuRotate = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuPgFront = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuPgPrev = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuPgCurrent = new DevExpress.XtraBars.BarEditItem();
            this.m_txtPgCurrent = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.m_mnuPgNext = new DevExpress.XtraBars.BarButtonItem();
            this.m_mnuPgLast = new DevExpress.XtraBars.BarButtonItem();
            this.m_barStatus = new DevExpress.XtraBars.Bar();
            this.m_statusKBytes = new DevExpress.XtraBars.BarStaticItem();
            this.m_statusBPP = new DevExpress.XtraBars.BarStaticItem();
            this.m_statusDPI = new DevExpress.XtraBars.BarStaticItem();
            this.m_statusDimension = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.m_ilsMain = new System.Windows.Forms.ImageList(this.components);
            this.m_toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.m_pnlImage = new System.Windows.Forms.Panel();
            this.m_pnlScanViewer = new System.Windows.Forms.Panel();
            this.m_thbImgViewer = new THB.THBView();
            this.m_pnlBlank = new System.Windows.Forms.Panel();
            this.m_progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.m_lblProgress = new System.Windows.Forms.Label();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboZoomCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPgCurrent)).BeginInit();
            this.m_pnlImage.SuspendLayout();
            this.m_pnlScanViewer.SuspendLayout();
            this.m_pnlBlank.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_barManager
            // 
            this.m_barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.m_barMain,
            this.m_barStatus});
            this.m_barManager.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("Browse", new System.Guid("41284268-947f-4b88-9733-12359ae33a97")),
            new DevExpress.XtraBars.BarManagerCategory("Zoom", new System.Guid("cef710a3-0a6c-461c-b87f-3f0722895940")),
            new DevExpress.XtraBars.BarManagerCategory("Comments", new System.Guid("d33b363a-f84f-4704-94d7-1de49c709d77")),
            new DevExpress.XtraBars.BarManagerCategory("Status", new System.Guid("c447a520-0c24-43a9-b852-a9c2b4b5958d")),
            new DevExpress.XtraBars.BarManagerCategory("Edit", new System.Guid("d8b378e7-9c59-4405-9d7f-ca4dd5eb4121"))});
            this.m_barManager.DockControls.Add(this.barDockControlTop);
            this.m_barManager.DockControls.Add(this.barDockControlBottom);
            this.m_barManager.DockControls.Add(this.barDockControlLeft);
            this.m_barManager.DockControls.Add(this.barDockControlRight);
            this.m_barManager.DockWindowTabFont = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_barManager.Form = this;
            this.m_barManager.Images = this.m_ilsMain;
            this.m_barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_mnuPgNext,
            this.m_mnuPgPrev,
            this.m_mnuPgCurrent,
            this.m_mnuPgFront,
            this.m_mnuPgLast,
            this.m_mnuZoomIn,
            this.m_mnuZoomOut,
            this.m_mnuZoomCurrent,
            this.m_mnuPan,
            this.m_mnuRotate,
            this.m_statusKBytes,
            this.m_statusBPP,
            this.m_statusDPI,
            this.m_statusDimension});
            this.m_barManager.MaxItemId = 17;
            this.m_barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_txtPgCurrent,
            this.m_cboZoomCurrent});
            this.m_barManager.StatusBar = this.m_barStatus;
            this.m_barManager.ToolTipController = this.m_toolTipController;
            // 
            // m_barMain
            // 
            this.m_barMain.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(174)))), ((int)(((byte)(202)))), ((int)(((byte)(240)))));
            this.m_barMain.Appearance.Options.UseBackColor = true;
            this.m_barMain.BarName = "Main";
            this.m_barMain.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.m_barMain.DockCol = 0;
            this.m_barMain.DockRow = 0;
            this.m_barMain.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.m_barMain.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuPan),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuZoomCurrent),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuRotate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuPgFront, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuPgPrev),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuPgCurrent),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuPgNext),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_mnuPgLast)});
            this.m_barMain.OptionsBar.UseWholeRow = true;
            this.m_barMain.Text = "Main";
            // 
            // m_mnuPan
            // 
            this.m_mnuPan.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.m_mnuPan.Caption = "&Pan";
            this.m_mnuPan.CategoryGuid = new System.Guid("cef710a3-0a6c-461c-b87f-3f0722895940");
            this.m_mnuPan.Hint = "Move image with mouse";
            this.m_mnuPan.Id = 8;
            this.m_mnuPan.Name = "m_mnuPan";
            // 
            // m_mnuZoomOut
            // 
            this.m_mnuZoomOut.Caption = "Zoom &Out";
            this.m_mnuZoomOut.CategoryGuid = new System.Guid("cef710a3-0a6c-461c-b87f-3f0722895940");
            this.m_mnuZoomOut.Hint = "Zoom out";
            this.m_mnuZoomOut.Id = 6;
            this.m_mnuZoomOut.Name = "m_mnuZoomOut";
            // 
            // m_mnuZoomCurrent
            // 
            this.m_mnuZoomCurrent.Caption = "Zoom &Current";
            this.m_mnuZoomCurrent.CategoryGuid = new System.Guid("cef710a3-0a6c-461c-b87f-3f0722895940");
            this.m_mnuZoomCurrent.Edit = this.m_cboZoomCurrent;
            this.m_mnuZoomCurrent.Hint = "Current zoom";
            this.m_mnuZoomCurrent.Id = 7;
            this.m_mnuZoomCurrent.Name = "m_mnuZoomCurrent";
            this.m_mnuZoomCurrent.Width = 100;
            // 
            // m_cboZoomCurrent
            // 
            this.m_cboZoomCurrent.AutoHeight = false;
            this.m_cboZoomCurrent.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboZoomCurrent.DropDownRows = 20;
            this.m_cboZoomCurrent.Name = "m_cboZoomCurrent";
            // 
            // m_mnuZoomIn
            // 
            this.m_mnuZoomIn.Caption = "Zoom &In";
            this.m_mnuZoomIn.CategoryGuid = new System.Guid("cef710a3-0a6c-461c-b87f-3f0722895940");
            this.m_mnuZoomIn.Hint = "Zoom in";
            this.m_mnuZoomIn.Id = 5;
            this.m_mnuZoomIn.Name = "m_mnuZoomIn";
            // 
            // m_mnuRotate
            // 
            this.m_mnuRotate.Caption = "Rotate";
            this.m_mnuRotate.CategoryGuid = new System.Guid("d8b378e7-9c59-4405-9d7f-ca4dd5eb4121");
            this.m_mnuRotate.Hint = "Rotate";
            this.m_mnuRotate.Id = 9;
            this.m_mnuRotate.Name = "m_mnuRotate";
            // 
            // m_mnuPgFront
            // 
            this.m_mnuPgFront.Caption = "&First Page";
            this.m_mnuPgFront.CategoryGuid = new System.Guid("41284268-947f-4b88-9733-12359ae33a97");
            this.m_mnuPgFront.Hint = "Jump to the first page";
            this.m_mnuPgFront.Id = 3;
            this.m_mnuPgFront.Name = "m_mnuPgFront";
            // 
            // m_mnuPgPrev
            // 
            this.m_mnuPgPrev.Caption = "&Prev Page";
            this.m_mnuPgPrev.CategoryGuid = new System.Guid("41284268-947f-4b88-9733-12359ae33a97");
            this.m_mnuPgPrev.Hint = "Move to the previous page";
            this.m_mnuPgPrev.Id = 1;
            this.m_mnuPgPrev.Name = "m_mnuPgPrev";
            // 
            // m_mnuPgCurrent
            // 
            this.m_mnuPgCurrent.Caption = "&Current Page";
            this.m_mnuPgCurrent.CategoryGuid = new System.Guid("41284268-947f-4b88-9733-12359ae33a97");
            this.m_mnuPgCurrent.Edit = this.m_txtPgCurrent;
            this.m_mnuPgCurrent.Hint = "Current page";
            this.m_mnuPgCurrent.Id = 2;
            this.m_mnuPgCurrent.Name = "m_mnuPgCurrent";
            this.m_mnuPgCurrent.Width = 75;
            // 
            // m_txtPgCurrent
            // 
            this.m_txtPgCurrent.AutoHeight = false;
            this.m_txtPgCurrent.Name = "m_txtPgCurrent";
            // 
            // m_mnuPgNext
            // 
            this.m_mnuPgNext.Caption = "&Next Page";
            this.m_mnuPgNext.CategoryGuid = new System.Guid("41284268-947f-4b88-9733-12359ae33a97");
            this.m_mnuPgNext.Hint = "Move to the next page";
            this.m_mnuPgNext.Id = 0;
            this.m_mnuPgNext.Name = "m_mnuPgNext";
            // 
            // m_mnuPgLast
            // 
            this.m_mnuPgLast.Caption = "&Last Page";
            this.m_mnuPgLast.CategoryGuid = new System.Guid("41284268-947f-4b88-9733-12359ae33a97");
            this.m_mnuPgLast.Hint = "Jump to the last page";
            this.m_mnuPgLast.Id = 4;
            this.m_mnuPgLast.Name = "m_mnuPgLast";
            // 
            // m_barStatus
            // 
            this.m_barStatus.BarName = "Status";
            this.m_barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.m_barStatus.DockCol = 0;
            this.m_barStatus.DockRow = 0;
            this.m_barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.m_barStatus.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_statusKBytes),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_statusBPP),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_statusDPI),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_statusDimension)});
            this.m_barStatus.OptionsBar.AllowQuickCustomization = false;
            this.m_barStatus.OptionsBar.DisableClose = true;
            this.m_barStatus.OptionsBar.DisableCustomization = true;
            this.m_barStatus.OptionsBar.DrawDragBorder = false;
            this.m_barStatus.OptionsBar.UseWholeRow = true;
            this.m_barStatus.Text = "Status";
            // 
            // m_statusKBytes
            // 
            this.m_statusKBytes.Caption = "Size: 1024 KB";
            this.m_statusKBytes.CategoryGuid = new System.Guid("c447a520-0c24-43a9-b852-a9c2b4b5958d");
            this.m_statusKBytes.Id = 11;
            this.m_statusKBytes.Name = "m_statusKBytes";
            this.m_statusKBytes.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // m_statusBPP
            // 
            this.m_statusBPP.Caption = "Bit Depth: 24";
            this.m_statusBPP.CategoryGuid = new System.Guid("c447a520-0c24-43a9-b852-a9c2b4b5958d");
            this.m_statusBPP.Id = 12;
            this.m_statusBPP.Name = "m_statusBPP";
            this.m_statusBPP.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // m_statusDPI
            // 
            this.m_statusDPI.Caption = "Resolution: 150x150";
            this.m_statusDPI.CategoryGuid = new System.Guid("c447a520-0c24-43a9-b852-a9c2b4b5958d");
            this.m_statusDPI.Id = 14;
            this.m_statusDPI.Name = "m_statusDPI";
            this.m_statusDPI.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // m_statusDimension
            // 
            this.m_statusDimension.Caption = "Dimension: 1600x1200";
            this.m_statusDimension.CategoryGuid = new System.Guid("c447a520-0c24-43a9-b852-a9c2b4b5958d");
            this.m_statusDimension.Id = 15;
            this.m_statusDimension.Name = "m_statusDimension";
            this.m_statusDimension.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(848, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 553);
            this.barDockControlBottom.Size = new System.Drawing.Size(848, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 529);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(848, 24);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 529);
            // 
            // m_ilsMain
            // 
            this.m_ilsMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_ilsMain.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ilsMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_pnlImage
            // 
            this.m_pnlImage.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnlImage.Controls.Add(this.m_pnlBlank);
            this.m_pnlImage.Controls.Add(this.m_pnlScanViewer);
            this.m_pnlImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlImage.Location = new System.Drawing.Point(0, 24);
            this.m_pnlImage.Name = "m_pnlImage";
            this.m_pnlImage.Size = new System.Drawing.Size(848, 529);
            this.m_pnlImage.TabIndex = 4;
            // 
            // m_pnlScanViewer
            // 
            this.m_pnlScanViewer.BackColor = System.Drawing.Color.White;
            this.m_pnlScanViewer.Controls.Add(this.m_thbImgViewer);
            this.m_pnlScanViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlScanViewer.Location = new System.Drawing.Point(0, 0);
            this.m_pnlScanViewer.Name = "m_pnlScanViewer";
            this.m_pnlScanViewer.Size = new System.Drawing.Size(848, 529);
            this.m_pnlScanViewer.TabIndex = 2;
            // 
            // m_thbImgViewer
            // 
            this.m_thbImgViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_thbImgViewer.BackColor = System.Drawing.SystemColors.Window;
            this.m_thbImgViewer.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_thbImgViewer.Location = new System.Drawing.Point(8, 4);
            this.m_thbImgViewer.Name = "m_thbImgViewer";
            this.m_thbImgViewer.Size = new System.Drawing.Size(832, 520);
            this.m_thbImgViewer.TabIndex = 0;
            // 
            // m_pnlBlank
            // 
            this.m_pnlBlank.Controls.Add(this.m_progressBar);
            this.m_pnlBlank.Controls.Add(this.m_lblProgress);
            this.m_pnlBlank.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlBlank.Location = new System.Drawing.Point(0, 0);
            this.m_pnlBlank.Name = "m_pnlBlank";
            this.m_pnlBlank.Size = new System.Drawing.Size(848, 529);
            this.m_pnlBlank.TabIndex = 3;
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new System.Drawing.Point(88, 104);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(232, 14);
            this.m_progressBar.TabIndex = 1;
            // 
            // m_lblProgress
            // 
            this.m_lblProgress.AutoSize = true;
            this.m_lblProgress.Location = new System.Drawing.Point(88, 88);
            this.m_lblProgress.Name = "m_lblProgress";
            this.m_lblProgress.Size = new System.Drawing.Size(79, 16);
            this.m_lblProgress.TabIndex = 0;
            this.m_lblProgress.Text = "Downloading...";
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // ctrlImageViewer
            // 
            this.Controls.Add(this.m_pnlImage);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ctrlImageViewer";
            this.Size = new System.Drawing.Size(848, 576);
            ((System.ComponentModel.ISupportInitialize)(this.m_barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboZoomCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPgCurrent)).EndInit();
            this.m_pnlImage.ResumeLayout(false);
            this.m_pnlScanViewer.ResumeLayout(false);
            this.m_pnlBlank.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #region events

        //---------------- thbImg events ----------------
        void m_thbImg_Resize(object sender, EventArgs e)
        {
            // Applies the current zoom mode again; it also runs directly after loading and from
            // the zoom combo. It does nothing without an image or when the combo holds typed text
            // rather than a ZoomSetting.
            if (m_thbImgEdit == null) return;
            if (m_mnuZoomCurrent.EditValue == null || m_mnuZoomCurrent.EditValue.GetType() != typeof(ZoomSetting)) return;

            ZoomSetting zoomSetting = (ZoomSetting)m_mnuZoomCurrent.EditValue;

            if (zoomSetting.Method == ZoomMethod.ActualSize)
                m_thbImgViewer.Zoom.Factor = 100;
            else if (zoomSetting.Method == ZoomMethod.Manual)
                m_thbImgViewer.Zoom.Factor = zoomSetting.Factor;
            else
            {
                // Percentages at which the image would exactly fill the viewer's width and height,
                // truncated to whole numbers. Example: a 832x520 viewer and a 1600x1200 image give
                // 52 and 43.
                int factorWidth = (int)((m_thbImgViewer.Width * 100d) / m_thbImgEdit.GetWidth());
                int factorHeight = (int)((m_thbImgViewer.Height * 100d) / m_thbImgEdit.GetHeight());
                // FitWidth uses the width figure and FitPage the smaller of the two; both are
                // capped at 100, so small images are never enlarged. In the example above FitWidth
                // gives 52 and FitPage 43, while a 400x300 image gives 100 for both.
                if (zoomSetting.Method == ZoomMethod.FitWidth)
                    m_thbImgViewer.Zoom.Factor = (factorWidth > 100 ? 100 : factorWidth);
                else if (zoomSetting.Method == ZoomMethod.FitPage)
                {
                    double factor = factorWidth < factorHeight ? factorWidth : factorHeight;
                    m_thbImgViewer.Zoom.Factor = (factor > 100 ? 100 : factor);
                }
            }
            m_thbImgViewer.Redraw();
            // Writes the rounded factor back to the combo and keeps the mode, so the next resize
            // fits the image again.
            m_thbImg_ZoomFactorChanged();
        }

        /// <summary>
        /// Runs only after the combo is known to hold a ZoomSetting, so the cast holds. It keeps
        /// the method, for example FitPage, and stores the factor rounded to two places, so 43.3333
        /// becomes 43.33; the flag stops the combo handler from applying this write.
        /// </summary>
        void m_thbImg_ZoomFactorChanged()
        {
            m_isUpdatingZoomCtrls = true;
            ZoomSetting zoomSetting = (ZoomSetting)m_mnuZoomCurrent.EditValue;
            m_mnuZoomCurrent.EditValue = new ZoomSetting(zoomSetting.Method, Math.Round(m_thbImgViewer.Zoom.Factor, 2));
            m_isUpdatingZoomCtrls = false;
        }

        //---------------- page menu event handlers ----------------
        void m_mnuPgNext_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The counter is kept in step with the viewer by hand: each button changes
            // m_indexCurFrame and calls the matching viewer page command, then SetPageControls
            // disables buttons that would step past either end.
            m_indexCurFrame++;
            m_thbImgViewer.PageNavigation.NextPage();
            SetPageControls();
        }
        void m_mnuPgPrev_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_indexCurFrame--;
            m_thbImgViewer.PageNavigation.PreviousPage();
            SetPageControls();
        }
        void m_mnuPgFront_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_indexCurFrame = 0;
            m_thbImgViewer.PageNavigation.FirstPage();
            SetPageControls();
        }
        void m_mnuPgLast_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_indexCurFrame = m_totalFrames - 1;
            m_thbImgViewer.PageNavigation.LastPage();
            SetPageControls();
        }
        /// <summary>
        /// Typed page numbers are one-based and must be the whole text. "3" selects index 2; "abc"
        /// or "" throws and shows the format message; "0" or a number above the frame count shows
        /// the range message. A null value converts to 0 and so gets the range message.
        /// </summary>
        void m_mnuPgCurrent_EditValueChanged(object sender, EventArgs e)
        {
            if (m_isUpdatingPgCtrls) return;
            int pageIndex;
            try
            {
                pageIndex = Convert.ToInt32((string)m_mnuPgCurrent.EditValue) - 1;
            }
            catch (Exception ex)
            {
                m_logger.Error(ex);

                PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.ImageViewer.7"),
                    LanguageService.GetString("Message.ImageViewer.8"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            if (pageIndex < 0 || pageIndex >= m_totalFrames)
            {
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.ImageViewer.5"),
                    LanguageService.GetString("Message.ImageViewer.6"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                // Entering the current page again changes nothing; otherwise the viewer jumps
                // there and the box is rewritten as "x of y".
                if (pageIndex != m_indexCurFrame)
                {
                    m_indexCurFrame = pageIndex;
                    m_thbImgViewer.PageNavigation.GotoPage(m_indexCurFrame);
                    SetPageControls();
                }
            }
        }

        //---------------- zoom menu event handlers ----------------
        void m_mnuZoomCurrent_EditValueChanged(object sender, EventArgs e)
        {
            // Reentrancy guard: the writes back into the combo here, in the zoom buttons and in
            // m_thbImg_ZoomFactorChanged raise this event again and are ignored. The finally
            // clears the flag on every return path.
            if (m_isUpdatingZoomCtrls) return;
            m_isUpdatingZoomCtrls = true;

            try
            {
                if (m_mnuZoomCurrent.EditValue == null) return;

                ZoomSetting zoomSetting;
                // A value picked from the list arrives as a ZoomSetting; anything else is treated
                // as typed text.
                if (m_mnuZoomCurrent.EditValue.GetType() == typeof(ZoomSetting))
                    zoomSetting = (ZoomSetting)m_mnuZoomCurrent.EditValue;
                else
                {
                    // convert the string to a number
                    string strNum;
                    double dblZoom;
                    try
                    {
                        strNum = (string)m_mnuZoomCurrent.EditValue;
                        strNum = strNum.TrimEnd(' ', '%');
                        dblZoom = Convert.ToDouble(strNum);

                        // Typed values must lie between 10 and 2000 inclusive, the same bounds the
                        // zoom buttons stay within; 5 or 2500 show the range message and change
                        // nothing.
                        if (dblZoom < 10 || dblZoom > 2000)
                        {
                            PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.ImageViewer.3"),
                                LanguageService.GetString("Message.ImageViewer.4"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            return;
                        }

                        zoomSetting = new ZoomSetting(ZoomMethod.Manual, dblZoom);
                        // The parsed setting replaces the typed text while the guard is up, so
                        // this write is not handled again.
                        m_mnuZoomCurrent.EditValue = zoomSetting;
                    }
                    catch (Exception ex)
                    {
                        m_logger.Error(ex);

                        PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.ImageViewer.1"),
                            LanguageService.GetString("Message.ImageViewer.2"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                }

                if (zoomSetting == null) return;

                // Fit modes need the viewer and image sizes, so they go through m_thbImg_Resize;
                // other modes apply their factor directly and echo it back rounded.
                if (zoomSetting.Method == ZoomMethod.FitPage ||
                    zoomSetting.Method == ZoomMethod.FitWidth)
                    m_thbImg_Resize(this, null);
                else
                {
                    m_thbImgViewer.Zoom.Factor = zoomSetting.Factor;
                    m_pnlImage.Refresh();
                    m_thbImg_ZoomFactorChanged();
                }
            }
            finally
            {
                m_isUpdatingZoomCtrls = false;
            }
        }

        /// <summary>
        /// Steps by 10 up to 200 and by 100 above, stopping at 2000. Examples: 100 becomes 110, 190
        /// becomes 200, 200 becomes 300, and 1900 or 1950 becomes 2000. The result goes to the
        /// combo as a Manual setting under the guard.
        /// </summary>
        void m_mnuZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_isUpdatingZoomCtrls = true;
            if (m_thbImgViewer.Zoom.Factor <= 190)
                m_thbImgViewer.Zoom.Factor += 10;
            else if (m_thbImgViewer.Zoom.Factor <= 1900)
                m_thbImgViewer.Zoom.Factor += 100;
            else
                m_thbImgViewer.Zoom.Factor = 2000;

            m_pnlImage.Refresh();
            m_mnuZoomCurrent.EditValue = new ZoomSetting(ZoomMethod.Manual, m_thbImgViewer.Zoom.Factor);
            m_isUpdatingZoomCtrls = false;
        }

        /// <summary>
        /// Steps by 10 at or below 200 and by 100 above, never going below 10. Examples: 300
        /// becomes 200, 250 becomes 150, 200 becomes 190, and 20 or 15 becomes 10.
        /// </summary>
        void m_mnuZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_isUpdatingZoomCtrls = true;
            if (m_thbImgViewer.Zoom.Factor <= 200)
            {
                if (m_thbImgViewer.Zoom.Factor >= 20)
                    m_thbImgViewer.Zoom.Factor -= 10;
                else
                    m_thbImgViewer.Zoom.Factor = 10;
            }
            else
                m_thbImgViewer.Zoom.Factor -= 100;

            m_pnlImage.Refresh();
            m_mnuZoomCurrent.EditValue = new ZoomSetting(ZoomMethod.Manual, m_thbImgViewer.Zoom.Factor);
            m_isUpdatingZoomCtrls = false;
        }

        void m_mnuPan_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Pan is a check button: pressed, it starts the viewer's pan command; released, it
            // returns to the zoom-rectangle command.
            if (m_mnuPan.Down)
                m_thbImgViewer.Commands.Start(thbCommand.thbPan);
            else
                m_thbImgViewer.Commands.Start(thbCommand.thbZoomROI);
        }

        void m_thbImg_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click pops the Pan button back up.
            if (e.Button == MouseButtons.Right)
                m_mnuPan.Down = false;
        }

        void m_thbImg_MouseWheel(object sender, MouseEventArgs e)
        {
            // Scroll speed follows the wheel distance with integer division, so one standard notch
            // with delta 120 gives speed 60. A positive delta scrolls up; zero or negative scrolls
            // down.
            m_thbImgViewer.Scroll.Speed = Math.Abs(e.Delta) / 2;
            if (e.Delta > 0)
                m_thbImgViewer.Scroll.Up();
            else
                m_thbImgViewer.Scroll.Down();
        }

        void m_mnuRotate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Mirroring horizontally and then vertically turns each frame 180 degrees. The
                // result overwrites m_lastPath in m_lastFormat: TIFF and PDF are rebuilt frame by
                // frame and saved as one multi-page file with PackBits compression set, and other
                // formats are saved as a single image.
                if (m_lastFormat == thbImgFormat.thbTiff || m_lastFormat == thbImgFormat.thbPdf) // tiff and pdf only convert first frame
                {
                    List<THBImageEdit> thbImages = new List<THBImageEdit>();

                    try
                    {
                        for (int i = 0; i < m_totalFrames; i++)
                        {
                            THBImageEdit thbImg = THBWrapper.NewTHBImageEdit();
                            thbImg.SetFrameIndex(i);
                            thbImg.LoadPictureFromFile(m_lastPath, thbImgFormat.thbLoadWithoutConversion);
                            thbImg.ImageProcessing.MirrorHorizontal();
                            thbImg.ImageProcessing.MirrorVertical();
                            thbImages.Add(thbImg);
                        }

                        using (THBImageEdit thbImgMulti = THBWrapper.NewTHBImageEdit())
                        {
                            thbImgMulti.FileFormatSettings.SetTIFFCompression(thbTIFFCompression.thbTIFFPackBits);
                            using (THBArrayObject arrayObjs = new THBArrayObject())
                            {
                                arrayObjs.SetSize(thbImages.Count);
                                for (int i = 0; i < thbImages.Count; i++)
                                    arrayObjs.SetAt(i, thbImages[i].InterfaceITHBObject);

                                thbImgMulti.SavePictureMultiToFile(arrayObjs, m_lastPath, m_lastFormat, false);
                            }
                        }
                    }
                    finally
                    {
                        // Runs after success or failure and releases every frame loaded so far.
                        for (int i = 0; i < thbImages.Count; i++)
                        {
                            if (thbImages[i] != null)
                            {
                                thbImages[i].InterfaceITHBObject.Dispose();
                                thbImages[i].Dispose();
                            }
                        }
                    }
                }
                else
                {
                    THBImageEdit thbImg = THBWrapper.NewTHBImageEdit();

                    try
                    {
                        thbImg.LoadPictureFromFile(m_lastPath, thbImgFormat.thbLoadWithoutConversion);
                        thbImg.ImageProcessing.MirrorHorizontal();
                        thbImg.ImageProcessing.MirrorVertical();
                        if ((thbImg.GetBitsPerPixel() == thbBitsPerPixel.thb8BitsGrayScale) && (m_lastFormat == thbImgFormat.thbJpegJFIF)) // Necessary to allow saving JPEGs as grayscale
                            thbImg.FileFormatSettings.SetJPGGrayscale(true);
                        else
                            thbImg.FileFormatSettings.SetJPGGrayscale(false);
                        thbImg.SavePictureToFile(m_lastPath, m_lastFormat);
                    }
                    finally
                    {
                        if (thbImg != null) thbImg.Dispose();
                    }
                }

                // The open image reflects the old file, so it is released and the last request is
                // replayed. Rotate is enabled only after a successful load, so that request
                // reopens the same path at frame 0. Listeners are then told the file changed.
                UnloadImage();
                Navigate(m_targetRequest);
                if (ImageModified != null) ImageModified(this, m_targetRequest.Path);
            }
            catch (Exception ex)
            {
                // Any failure is logged and the exception's own message is shown.
                m_logger.Error(ex);

                PELDEBEXMessageBox.Show(ex.Message, LanguageService.GetString("Common.Dialog.40"));
            }
        }

        private void ctrlImageViewer_Load(object sender, System.EventArgs e)
        {
            // Reads the DPI of the control's window surface and truncates it to int, so 96.0
            // becomes 96. _load compares image DPI against these values, and LoadImage passes the
            // X value for PDF rendering.
            using (Graphics graphics = Graphics.FromHwnd(this.Handle))
            {
                m_screenDpiX = (int)graphics.DpiX;
                m_screenDpiY = (int)graphics.DpiY;
            }
        }
        #endregion

        #region "Implement for multi-language"
        private delegate void changeUILanguageDlg();
        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            // The language service can raise this from any thread; off the UI thread the rebuild
            // is queued with BeginInvoke.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            }
            else
            {
                changeUILanguage();
            }
        }

        private void changeUILanguage()
        {
            // Rebuilds the zoom list as InitControls does and returns to FitWidth; nothing happens
            // while the service is disabled.
            if (!LanguageService.Enabled)
                return;

            m_cboZoomCurrent.Items.Clear();

            ZoomSetting zoomSet = new ZoomSetting(ZoomMethod.Manual, 1600);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 1200);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 800);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 600);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 400);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 200);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 150);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 120);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 100);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 85);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 75);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 60);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 50);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 33);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 25);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.Manual, 10);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.FitPage);
            m_cboZoomCurrent.Items.Add(zoomSet);
            zoomSet = new ZoomSetting(ZoomMethod.FitWidth);
            m_cboZoomCurrent.Items.Add(zoomSet);
            // Unlike the same line in InitControls, handlers are attached by now. If the value
            // changes, m_mnuZoomCurrent_EditValueChanged handles this assignment and fits a loaded
            // image to width.
            m_mnuZoomCurrent.EditValue = zoomSet;
            zoomSet = new ZoomSetting(ZoomMethod.ActualSize);
            m_cboZoomCurrent.Items.Add(zoomSet);
        }
        #endregion
    }
}
