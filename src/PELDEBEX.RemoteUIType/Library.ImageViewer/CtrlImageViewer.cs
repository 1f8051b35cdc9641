/*
 * Shows a single- or multi-page image file in a DevExpress picture editor, with a toolbar for
 * paging, zooming, panning and rotating, and a status bar with file and image details. The public
 * calls OnLoad, Loading and Reset wrap a request in RequestHelper, and CreateImage moves it to the
 * UI thread, where RunRequest shows the empty view, shows the progress view, or loads the file.
 * Loading a file records the path, resets to page 0, and MakeCurrentImage decodes the current
 * frame into a new in-memory image; the page controls change _intCurrentPageNo, then call
 * MakeCurrentImage and RefreshPage again. The zoom mode lives in the zoom combo's EditValue as a
 * ZoomSetting, and the resize handler turns the fit modes into a percent. _bIsSetZoomEvent and
 * _bIsEventDisabled stop edits made by code from re-entering the change handlers, and rotation
 * rewrites the file on disk before replaying the last request to reload it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Utils.Common;

using Microsoft.Extensions.Logging;

namespace PELDEBEX.Library.ImageViewer
{
    /// <summary>
    /// InitializeEvent subscribes to the static LanguageService.LanguageChanged event and Dispose
    /// unsubscribes, so until it is disposed each instance stays reachable from that event.
    /// </summary>
    public class CtrlImageViewer : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Created once per type through reflection and shared by all instances.
        /// </summary>
        private static readonly ILogger _logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        
        /// <summary>
        /// Path of the file being shown. Page navigation re-reads this file and rotation writes
        /// back to it. CreateImage(string) changes it only when the new path exists.
        /// </summary>
        private string _strCurrentScanFile = "";
        /// <summary>
        /// Zero-based index of the frame being shown; the page box shows it plus one. The
        /// navigation handlers change it before calling MakeCurrentImage, which selects that frame
        /// only when the file has more than one.
        /// </summary>
        private int _intCurrentPageNo = 0;
        /// <summary>
        /// Frame count set by MakeCurrentImage from GetFrameCount(FrameDimension.Page), for example
        /// 1 for a plain single-page image. The last valid index is this value minus 1.
        /// </summary>
        private int _intMaxPageNo = 0;
        /// <summary>
        /// True while code writes to the page box, so m_beePageNo_EditValueChanged ignores the
        /// change instead of parsing a formatted or empty string as user input.
        /// </summary>
        private bool _bIsEventDisabled = false;

        /// <summary>
        /// True while code writes the zoom combo's EditValue, so m_beeZoomOption_EditValueChanged
        /// returns at once instead of parsing and applying the value again.
        /// </summary>
        private bool _bIsSetZoomEvent = false;
        /// <summary>
        /// Last request run by RunRequest; the rotate handler replays it to reload the file after
        /// rewriting it.
        /// </summary>
        private RequestHelper _helper;
        private delegate void RequestDelegate(RequestHelper args);
        /// <summary>
        /// Cached delegate for BeginInvoke, created on the first call from a thread other than the
        /// UI thread and reused after that.
        /// </summary>
        private RequestDelegate _runActionHelper = null;

        /// <summary>
        /// Order matters. InitializeComponent creates the controls that InitializeControl
        /// configures, and the events are attached last, so the default zoom value set in
        /// InitializeControl does not yet run the zoom handler.
        /// </summary>
        public CtrlImageViewer()
        {
            InitializeComponent();
            _strCurrentScanFile = string.Empty;

            InitializeControl();
            InitializeEvent();
        }

        private void InitializeControl()
        {
            // Hidden at start; CreateImage(string) shows it again when it loads an image.
            m_dockFooter.Visible = false;

            #region 初始化图标
            // Each icon comes from an embedded resource added to imageList; the index returned is
            // what the bar item displays.
            m_bbiFirstPage.ImageIndex = createBitmapImage("el_first.bmp");
            m_bbiPrevPage.ImageIndex = createBitmapImage("el_prev.bmp");
            m_bbiNextPage.ImageIndex = createBitmapImage("el_next.bmp");
            m_bbiLastPage.ImageIndex = createBitmapImage("el_last.bmp");
            m_bbiZoomIn.ImageIndex = createBitmapImage("el_zin.bmp");
            m_bbiZoomOut.ImageIndex = createBitmapImage("el_zout.bmp");
            m_bbiPan.ImageIndex = createBitmapImage("el_hand.bmp");
            m_bbiRotate.ImageIndex = createBitmapImage("el_rotate.bmp");
            #endregion

            #region 初始化Zoom option
            // Manual percents are listed from largest to smallest, followed by the fit modes and
            // ActualSize; LanguageChanged rebuilds this same list.
            ZoomSetting setting;
            setting = new ZoomSetting(ZoomMethod.Manual, 1600);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 1200);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 800);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 600);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 400);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 200);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 150);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 120);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 100);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 85);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 75);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 60);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 50);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 33);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 25);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 10);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.FitPage);
            m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.FitWidth);
            m_cbeZoomOption.Items.Add(setting);

            // FitWidth becomes the default mode. ActualSize is added after this line, so the
            // selection stays on FitWidth.
            m_beeZoomOption.EditValue = setting;

            setting = new ZoomSetting(ZoomMethod.ActualSize);
            m_cbeZoomOption.Items.Add(setting);
            #endregion

            _bIsEventDisabled = false;
            _bIsSetZoomEvent = false;

            // Wheel zoom changes ZoomPercent, which raises ZoomPercentChanged; RefreshManual then
            // copies the new percent into the combo.
            m_ctrlImageViewer.Properties.ShowScrollBars = true;
            m_ctrlImageViewer.Properties.AllowScrollOnMouseWheel = DefaultBoolean.True;
            m_ctrlImageViewer.Properties.ZoomingOperationMode = ZoomingOperationMode.MouseWheel;

            //Empty the image box
            SetEmptyImage();
        }

        /// <summary>
        /// All handlers are attached here once; only the LanguageChanged subscription is removed
        /// again, in Dispose.
        /// </summary>
        private void InitializeEvent()
        {
            Load += new System.EventHandler(CtrlImageViewer_Load);
            m_bbiNextPage.ItemClick += new ItemClickEventHandler(m_bbiNextPage_ItemClick);
            m_bbiFirstPage.ItemClick += new ItemClickEventHandler(m_bbiFirstPage_ItemClick);
            m_bbiPrevPage.ItemClick += new ItemClickEventHandler(m_bbiPrevPage_ItemClick);
            m_bbiLastPage.ItemClick += new ItemClickEventHandler(m_bbiLastPage_ItemClick);

            m_beePageNo.EditValueChanged += new System.EventHandler(m_beePageNo_EditValueChanged);
            m_beeZoomOption.EditValueChanged += new System.EventHandler(m_beeZoomOption_EditValueChanged);

            m_bbiZoomIn.ItemClick += new ItemClickEventHandler(m_bbiZoomIn_ItemClick);
            m_bbiZoomOut.ItemClick += new ItemClickEventHandler(m_bbiZoomOut_ItemClick);
            m_bbiPan.ItemClick += new ItemClickEventHandler(m_bbiPan_ItemClick);

            m_ctrlImageViewer.MouseDown += new MouseEventHandler(ctrlImageViewer_MouseDown);
            m_ctrlImageViewer.Resize += new EventHandler(m_ctrlImageViewer_Resize);
            m_ctrlImageViewer.ZoomPercentChanged += new System.EventHandler(m_ctrlImageViewer_PercentChanged);

            m_bbiRotate.ItemClick += new ItemClickEventHandler(m_bbiRotate_ItemClick);

            LanguageService.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// CreateImage(string) makes the footer visible again each time an image loads, so a false
        /// set here lasts only until the next file.
        /// </summary>
        public void SetFooterVisible(bool ifVisible)
        {
            m_dockFooter.Visible = ifVisible;
        }

        #region 图像自动调整相关处理
        /// <summary>
        /// Turns the selected ZoomSetting into a ZoomPercent. Besides real resizes, CreateImage and
        /// the zoom handler call it directly with null event args. It does nothing when no image is
        /// shown, or when the combo holds typed text rather than a ZoomSetting.
        /// </summary>
        void m_ctrlImageViewer_Resize(object sender, EventArgs e)
        {
            if (m_ctrlImageViewer.Image == null) return;
            if (m_beeZoomOption.EditValue == null) return;
            if (m_beeZoomOption.EditValue.GetType() != typeof(ZoomSetting)) return;

            ZoomSetting setting = (ZoomSetting)m_beeZoomOption.EditValue;
            if (setting.Method == ZoomMethod.ActualSize)
            {
                m_ctrlImageViewer.Properties.ZoomPercent = 100;
            }
            else if (setting.Method == ZoomMethod.Manual)
            {
                m_ctrlImageViewer.Properties.ZoomPercent = setting.Factor;
            }
            else
            {
                // Integer percents of viewer size to image size. Example: a 848x534 viewer and a
                // 1700x2200 image give widthRatio 49 (84800/1700 = 49.88, truncated) and
                // heightRatio 24.
                int widthRatio = (int)(m_ctrlImageViewer.Width * 100.0 / m_ctrlImageViewer.Image.Width);
                int heightRatio = (int)(m_ctrlImageViewer.Height * 100.0 / m_ctrlImageViewer.Image.Height);

                if (setting.Method == ZoomMethod.FitWidth)
                {
                    // Capped at 100 so small images are not enlarged; a 400-pixel-wide image in a
                    // 848-wide viewer gives 212, which becomes 100.
                    m_ctrlImageViewer.Properties.ZoomPercent = widthRatio > 100 ? 100 : widthRatio;
                }
                else if (setting.Method == ZoomMethod.FitPage)
                {
                    // The smaller ratio makes the whole page fit; with the numbers above it gives
                    // 24, again capped at 100.
                    double percent = widthRatio < heightRatio ? widthRatio : heightRatio;
                    m_ctrlImageViewer.Properties.ZoomPercent = percent > 100 ? 100 : percent;
                }
            }
            
            // Writes the applied percent back into the combo, keeping the current method, so the
            // box shows the real zoom.
            RefreshManual();
        }

        /// <summary>
        /// Covers zoom changes made inside the viewer, such as wheel zoom, and also runs when this
        /// class sets ZoomPercent itself.
        /// </summary>
        private void m_ctrlImageViewer_PercentChanged(object sender, EventArgs e)
        {
            RefreshManual();
        }

        /// <summary>
        /// Replaces the combo value with a new ZoomSetting that keeps the current Method but
        /// carries the viewer's percent rounded to two decimals. The flag keeps the zoom handler
        /// from acting on this write. The combo must hold a ZoomSetting, because the value is cast
        /// directly.
        /// </summary>
        private void RefreshManual()
        {
            _bIsSetZoomEvent = true;
            ZoomSetting setting = new ZoomSetting(((ZoomSetting)m_beeZoomOption.EditValue).Method,
                Math.Round(m_ctrlImageViewer.Properties.ZoomPercent, 2));
            m_beeZoomOption.EditValue = setting;
            _bIsSetZoomEvent = false;
        }
        #endregion

        #region 图像跳转处理
        /// <summary>
        /// Bounds are kept by RefreshPage, which disables Next and Last while the last frame is
        /// shown.
        /// </summary>
        private void m_bbiNextPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            _intCurrentPageNo++;
            MakeCurrentImage(_strCurrentScanFile);
            RefreshPage();
        }

        /// <summary>
        /// Bounds are kept by RefreshPage, which disables Prev and First on frame 0.
        /// </summary>
        private void m_bbiPrevPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            _intCurrentPageNo--;
            MakeCurrentImage(_strCurrentScanFile);
            RefreshPage();
        }

        private void m_bbiFirstPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            _intCurrentPageNo = 0;
            MakeCurrentImage(_strCurrentScanFile);
            RefreshPage();
        }

        private void m_bbiLastPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Example: a 5-frame file gives index 4.
            _intCurrentPageNo = _intMaxPageNo - 1;
            MakeCurrentImage(_strCurrentScanFile);
            RefreshPage();
        }

        /// <summary>
        /// User input is a 1-based page number, so typing "3" in a 5-page file gives index 2. Text
        /// that Convert.ToInt32 cannot parse, and numbers outside 1..count, both show the same
        /// out-of-range warning. Entering the page already shown does nothing.
        /// </summary>
        private void m_beePageNo_EditValueChanged(object sender, System.EventArgs e)
        {
            if (this._bIsEventDisabled) return;

            int newPageNo;
            try
            {
                newPageNo = Convert.ToInt32(m_beePageNo.EditValue) - 1;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Invalid number format");
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("SI.ImageViewer.PageNoOutRange"),
                    LanguageService.GetString("SI.Kanan.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (newPageNo < 0 || newPageNo >= _intMaxPageNo)
            {
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("SI.ImageViewer.PageNoOutRange"),
                    LanguageService.GetString("SI.Kanan.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (newPageNo != _intCurrentPageNo)
            {
                _intCurrentPageNo = newPageNo;
                MakeCurrentImage(_strCurrentScanFile);
                RefreshPage();
            }
        }
        #endregion

        #region Zoom处理
        /// <summary>
        /// EditValue is either a ZoomSetting picked from the list or a string the user typed. Typed
        /// text has trailing spaces and percent signs trimmed, so "150 %" becomes 150; it must lie
        /// between 10 and 2000 and is then replaced by a Manual ZoomSetting. Writing EditValue back
        /// at that point raises this event again, which returns because the flag is set. The
        /// finally block clears the flag on every exit, the early returns included.
        /// </summary>
        private void m_beeZoomOption_EditValueChanged(object sender, System.EventArgs e)
        {
            if (_bIsSetZoomEvent) return;

            _bIsSetZoomEvent = true;
            try
            {
                //不包含任何数据，直接Return
                if (m_beeZoomOption.EditValue == null) return;
                ZoomSetting setting;

                if (m_beeZoomOption.EditValue.GetType() == typeof(ZoomSetting))
                {
                    //如果是设置好不需要判断直接用
                    setting = (ZoomSetting)m_beeZoomOption.EditValue;
                }
                else
                {
                    //如果是输入检查输入的数据
                    double percent;
                    try
                    {
                        percent = Convert.ToDouble(((string)m_beeZoomOption.EditValue).TrimEnd(new char[] { ' ', '%' }));
                        if (percent < 10 || percent > 2000)
                        {
                            PELDEBEXMessageBox.Show(this, LanguageService.GetString("SI.ImageViewer.PageNoOutRange"),
                                LanguageService.GetString("SI.Kanan.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        setting = new ZoomSetting(ZoomMethod.Manual, percent);
                        m_beeZoomOption.EditValue = setting;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Invalid number format");
                        PELDEBEXMessageBox.Show(this, LanguageService.GetString("SI.ImageViewer.PageNoOutRange"),
                            LanguageService.GetString("SI.Kanan.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }//end if

                if (setting == null) return;
                // The fit modes need the viewer size, so they go through the resize handler; every
                // other method applies setting.Factor directly.
                if (setting.Method == ZoomMethod.FitPage || setting.Method == ZoomMethod.FitWidth)
                {
                    m_ctrlImageViewer_Resize(this, null);
                }
                else
                {
                    m_ctrlImageViewer.Properties.ZoomPercent = setting.Factor;
                    m_pnlImage.Refresh();
                    RefreshManual();
                }
            }
            finally
            {
                _bIsSetZoomEvent = false;
            }
        }

        /// <summary>
        /// Steps by 10 up to 200, then by 100, and stops at 2000. Examples: 150 becomes 160, 190
        /// becomes 200, 200 becomes 300, and 1950 becomes 2000. The combo is always set to a Manual
        /// setting, so a fit mode is dropped after a click.
        /// </summary>
        private void m_bbiZoomIn_ItemClick(object sender, ItemClickEventArgs e)
        {
            _bIsSetZoomEvent = true;

            if (m_ctrlImageViewer.Properties.ZoomPercent <= 190)
            {
                m_ctrlImageViewer.Properties.ZoomPercent += 10;
            }
            else if (m_ctrlImageViewer.Properties.ZoomPercent <= 1900)
            {
                m_ctrlImageViewer.Properties.ZoomPercent += 100;
            }
            else
            {
                m_ctrlImageViewer.Properties.ZoomPercent = 2000;
            }

            m_pnlImage.Refresh();
            ZoomSetting setting = new ZoomSetting(ZoomMethod.Manual, m_ctrlImageViewer.Properties.ZoomPercent);
            m_beeZoomOption.EditValue = setting;

            _bIsSetZoomEvent = false;
        }

        /// <summary>
        /// Steps by 10 at or below 200 and by 100 above it, with a floor of 10. Examples: 300
        /// becomes 200, 200 becomes 190, and 15 becomes 10.
        /// </summary>
        private void m_bbiZoomOut_ItemClick(object sender, ItemClickEventArgs e)
        {
            _bIsSetZoomEvent = true;

            if (m_ctrlImageViewer.Properties.ZoomPercent <= 200)
            {
                if (m_ctrlImageViewer.Properties.ZoomPercent >= 20)
                {
                    m_ctrlImageViewer.Properties.ZoomPercent -= 10;
                }
                else
                {
                    m_ctrlImageViewer.Properties.ZoomPercent = 10;
                }
            }
            else
            {
                m_ctrlImageViewer.Properties.ZoomPercent -= 100;
            }

            m_pnlImage.Refresh();
            ZoomSetting setting = new ZoomSetting(ZoomMethod.Manual, m_ctrlImageViewer.Properties.ZoomPercent);
            m_beeZoomOption.EditValue = setting;

            _bIsSetZoomEvent = false;
        }

        /// <summary>
        /// Pan is a check button, and drag scrolling follows its Down state.
        /// </summary>
        private void m_bbiPan_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_ctrlImageViewer.Properties.AllowScrollViaMouseDrag = m_bbiPan.Down;
        }

        /// <summary>
        /// A right click releases the Pan button; this handler changes only its Down state.
        /// </summary>
        private void ctrlImageViewer_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                m_bbiPan.Down = false;
            }
        }
        #endregion

        /// <summary>
        /// Rotates 90 degrees clockwise and overwrites the file on disk. The shown image is cloned,
        /// then disposed and detached, before anything is written.
        /// </summary>
        private void m_bbiRotate_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                //旋转图像并存储，需要先保存备份。
                using (Image img = m_ctrlImageViewer.Image.Clone() as Image)
                {
                    m_ctrlImageViewer.Image.Dispose();
                    m_ctrlImageViewer.Image = null;

                    // Multi-page files are read again from their bytes so that every frame can be
                    // rotated, not only the one taken from the viewer.
                    if (img != null && _intMaxPageNo > 1)
                    {
                        //every page of a multi-page file is rotated and written back, not only the one shown
                        using (Image pages = Image.FromStream(new MemoryStream(File.ReadAllBytes(_strCurrentScanFile))))
                        {
                            // Each frame is copied into its own Bitmap, keeping its resolution, so
                            // it can be rotated on its own.
                            Bitmap[] rotated = new Bitmap[_intMaxPageNo];
                            for (int i = 0; i < rotated.Length; i++)
                            {
                                pages.SelectActiveFrame(FrameDimension.Page, i);
                                rotated[i] = new Bitmap(pages);
                                rotated[i].SetResolution(pages.HorizontalResolution, pages.VerticalResolution);
                                rotated[i].RotateFlip(RotateFlipType.Rotate90FlipNone);
                            }

                            // The GDI+ multi-frame save sequence: Save the first frame with
                            // MultiFrame, SaveAdd each later frame with FrameDimensionPage, then
                            // SaveAdd with Flush to finish the file.
                            EncoderParameters parameters = new EncoderParameters(1);
                            parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                            // Uses the encoder whose FormatID matches the file's raw format, so
                            // the file keeps its format.
                            rotated[0].Save(_strCurrentScanFile, Array.Find(ImageCodecInfo.GetImageEncoders(), codec => codec.FormatID == pages.RawFormat.Guid), parameters);
                            parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                            for (int i = 1; i < rotated.Length; i++)
                            {
                                rotated[0].SaveAdd(rotated[i], parameters);
                            }
                            parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                            rotated[0].SaveAdd(parameters);

                            foreach (Bitmap page in rotated)
                            {
                                page.Dispose();
                            }
                        }
                    }
                    else if (img != null)
                    {
                        img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        img.Save(_strCurrentScanFile);
                    }
                }

                // The rotate button is enabled only by MakeCurrentImage, so _helper here is
                // normally the file-load request; replaying it re-reads the rotated file from page
                // 0.
                CleanCurrentImage();
                CreateImage(_helper);
            }
            catch (Exception ex)
            {
                // The viewer image was already detached before writing, so after a failure the
                // view stays without an image.
                _logger.LogError(ex, "rotation is failed.");
                PELDEBEXMessageBox.Show(LanguageService.GetString("SI.ImageViewer.RotationError"),
                    LanguageService.GetString("SI.Kanan.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates and disposes a Graphics for the control's window handle; nothing is drawn.
        /// </summary>
        private void CtrlImageViewer_Load(object sender, System.EventArgs e)
        {
            using (Graphics g = Graphics.FromHwnd(Handle))
            {
            }
        }

        /// <summary>
        /// These entry points can be called from any thread, because CreateImage moves the request
        /// to the UI thread.
        /// </summary>
        public void OnLoad(string path)
        {
            CreateImage(new RequestHelper(path));
        }

        public void Loading(int totalSize, int currentSize)
        {
            CreateImage(new RequestHelper(totalSize, currentSize));
        }

        public void Reset()
        {
            CreateImage(new RequestHelper());
        }

        /// <summary>
        /// Unlike the other entry points, this clears the image directly on the calling thread.
        /// </summary>
        public void Unload()
        {
            CleanCurrentImage();
        }

        /// <summary>
        /// The resource name is a fixed prefix plus the file name. The ?? operator throws
        /// InvalidOperationException when no resource stream is found. The returned index is the
        /// image's position in imageList.
        /// </summary>
        private int createBitmapImage(string fileName)
        {
            Bitmap bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("PELDEBEX.SI.UIAppV2.Image.Stateless.ImageViewer.Images." + fileName) ?? throw new InvalidOperationException());

            return imageList.Images.Add(bitmap, Color.Transparent);
        }

        /// <summary>
        /// Enables the buttons by position. Example: index 0 of 3 disables First and Prev and
        /// enables Next and Last; a single page disables all four. The page text is formatted from
        /// the 1-based page and the count, with the flag set so the page handler ignores it.
        /// </summary>
        private void RefreshPage()
        {
            this._bIsEventDisabled = true;

            if (this.m_ctrlImageViewer.Image != null)
            {
                this.m_bbiPrevPage.Enabled = m_bbiFirstPage.Enabled = this._intCurrentPageNo > 0;
                this.m_bbiNextPage.Enabled = m_bbiLastPage.Enabled = this._intCurrentPageNo < this._intMaxPageNo - 1;
                this.m_beePageNo.EditValue = LanguageService.GetString("SI.ImageViewer.PageNoEFmt", this._intCurrentPageNo + 1, this._intMaxPageNo);
                this.m_beePageNo.Enabled = true;
            }
            else
            {
                this.m_bbiPrevPage.Enabled = m_bbiFirstPage.Enabled = false;
                this.m_bbiNextPage.Enabled = m_bbiLastPage.Enabled = false;
                this.m_beePageNo.EditValue = "";
                this.m_beePageNo.Enabled = false;
            }

            this._bIsEventDisabled = false;
        }

        /// <summary>
        /// SetEmptyImage switches the UI to the blank state first. The finally block leaves Image
        /// null even if Dispose throws.
        /// </summary>
        private void CleanCurrentImage()
        {
            if (m_ctrlImageViewer.Image != null)
            {
                try
                {
                    SetEmptyImage();
                    m_ctrlImageViewer.Image.Dispose();
                    m_ctrlImageViewer.Image = null;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "An error occurs at CleanCurrentImage()");
                }
                finally
                {
                    m_ctrlImageViewer.Image = null;
                }
            }
        }

        /// <summary>
        /// From another thread, BeginInvoke queues RunRequest and returns before the request is
        /// applied; on the UI thread it runs at once.
        /// </summary>
        private void CreateImage(RequestHelper helper)
        {
            if(this.InvokeRequired)
            {
                if(this._runActionHelper == null)
                {
                    this._runActionHelper = RunRequest;
                }
                this.BeginInvoke(this._runActionHelper, helper);
            }
            else
            {
                RunRequest(helper);
            }
        }

        /// <summary>
        /// Stores the request for replay by the rotate handler, then dispatches on its Type.
        /// </summary>
        private void RunRequest(RequestHelper helper)
        {
            this._helper = helper;
            if (this._helper.Type == RequestHelper.RequestType.Reset)
            {
                SetEmptyImage();
            }
            else if (this._helper.Type == RequestHelper.RequestType.Loading)
            {
                SetLoadingImage(this._helper.TotalSize, this._helper.CurrentSize);
            }
            else if (this._helper.Type == RequestHelper.RequestType.OnLoadFile)
            {
                CreateImage(this._helper.Path);
            }
        }
        
        /// <summary>
        /// A null or missing path shows the empty view and leaves _strCurrentScanFile unchanged.
        /// </summary>
        private void CreateImage(string path)
        {
            CleanCurrentImage();

            if (path == null || !File.Exists(path))
            {
                SetEmptyImage();
                return;
            }

            this._strCurrentScanFile = path;
            // Paired with ResumeLayout in the finally block, so layout resumes even when loading
            // fails.
            this.SuspendLayout();
            try
            {
                _intCurrentPageNo = 0;

                MakeCurrentImage(_strCurrentScanFile);

                this.m_barFileSize.Visibility = BarItemVisibility.Always;
                this.m_barFileSize.Caption = LanguageService.GetString("SI.ImageViewer.FileSize") + ":" +
                                             Format.FormatSize(new FileInfo(this._strCurrentScanFile).Length);
                this.m_barPixelNo.Visibility = BarItemVisibility.Always;

                if (this.m_ctrlImageViewer.Image != null)
                {
                    this.m_barPixelNo.Caption = string.Format(@"{0}: {1} x {2}", LanguageService.GetString("SI.ImageViewer.PixelCount"),
                        this.m_ctrlImageViewer.Image.HorizontalResolution, this.m_ctrlImageViewer.Image.VerticalResolution);
                    this.m_barPicSize.Visibility = BarItemVisibility.Always;
                    this.m_barPicSize.Caption = string.Format(@"{0}: {1} x {2}", LanguageService.GetString("SI.ImageViewer.PictureSize"),
                        this.m_ctrlImageViewer.Image.Width, this.m_ctrlImageViewer.Image.Height);

                    this.m_barBitsPerPixel.Visibility = BarItemVisibility.Always;
                    // Pixel formats not listed here, such as 32bpp ARGB, show 0.
                    switch (this.m_ctrlImageViewer.Image.PixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                            this.m_barBitsPerPixel.Caption = string.Format(@"{0}: {1}", LanguageService.GetString("SI.ImageViewer.BitsPerPixel"), 1);
                            break;
                        case PixelFormat.Format4bppIndexed:
                            this.m_barBitsPerPixel.Caption = string.Format(@"{0}: {1}", LanguageService.GetString("SI.ImageViewer.BitsPerPixel"), 4);
                            break;
                        case PixelFormat.Format24bppRgb:
                            this.m_barBitsPerPixel.Caption = string.Format(@"{0}: {1}", LanguageService.GetString("SI.ImageViewer.BitsPerPixel"), 24);
                            break;
                        case PixelFormat.Format8bppIndexed:
                            this.m_barBitsPerPixel.Caption = string.Format(@"{0}: {1}", LanguageService.GetString("SI.ImageViewer.BitsPerPixel"), 8);
                            break;
                        default:
                            this.m_barBitsPerPixel.Caption = string.Format(@"{0}: {1}", LanguageService.GetString("SI.ImageViewer.BitsPerPixel"), 0);
                            break;
                    }

                    this.m_dockFooter.Visible = true;
                }

                RefreshPage();

                // Applies the current zoom mode to the new image; FitWidth, for example, is
                // recomputed from the new width.
                m_ctrlImageViewer_Resize(this, null);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error during loading the scanned image.");
                SetEmptyImage();
                PELDEBEXMessageBox.Show(LanguageService.GetString("SI.ImageViewer.ErrorInInitial"),
                    LanguageService.GetString("SI.Kanan.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Same reset of tools and status as SetEmptyImage, but it shows the progress bar and
        /// label. Example: totalSize 2048 and currentSize 512 fill a quarter of the bar.
        /// </summary>
        private void SetLoadingImage(int totalSize, int currentSize)
        {
            this.SuspendLayout();
            this._bIsEventDisabled = true;

            try
            {
                this.m_bbiRotate.Enabled = false;
                this.m_bbiPan.Enabled = false;
                this.m_beeZoomOption.Enabled = false;
                this.m_bbiZoomIn.Enabled = false;
                this.m_bbiZoomOut.Enabled = false;

                this.m_barFileSize.Visibility = BarItemVisibility.Never;
                this.m_barPixelNo.Visibility = BarItemVisibility.Never;
                this.m_barPicSize.Visibility = BarItemVisibility.Never;
                this.m_barBitsPerPixel.Visibility = BarItemVisibility.Never;

                this.m_bbiPrevPage.Enabled = false;
                this.m_bbiFirstPage.Enabled = false;
                this.m_bbiNextPage.Enabled = false;
                this.m_bbiLastPage.Enabled = false;

                this.m_beePageNo.Enabled = false;
                this.m_beePageNo.EditValue = "";

                this.m_pnlScanViewer.Visible = false;
                this.m_pnlBlank.Visible = true;
                this.m_progressBar.Visible = true;
                this.m_lblProgress.Visible = true;

                this.m_progressBar.Properties.Maximum = totalSize;
                this.m_progressBar.Properties.Minimum = 0;
                this.m_progressBar.EditValue = currentSize;

                this.m_lblProgress.Text = LanguageService.GetString("SI.ImageViewer.LoadingInforFmt",
                                                                    Format.FormatSize(currentSize),
                                                                    Format.FormatSize(totalSize));
            }
            finally
            {
                this._bIsEventDisabled = false;
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Re-enables the tools and shows the viewer panel, then replaces the previous image. A
        /// blank path returns early, leaving tools enabled and no image shown.
        /// </summary>
        private void MakeCurrentImage(string currentFile)
        {
            this.m_bbiRotate.Enabled = true;
            this.m_bbiPan.Enabled = true;
            this.m_beeZoomOption.Enabled = true;
            this.m_bbiZoomIn.Enabled = true;
            this.m_bbiZoomOut.Enabled = true;

            this.m_lblProgress.Visible = false;
            this.m_progressBar.Visible = false;
            this.m_pnlBlank.Visible = false;
            this.m_pnlScanViewer.Visible = true;

            if (this.m_ctrlImageViewer.Image != null)
            {
                this.m_ctrlImageViewer.Image.Dispose();
                this.m_ctrlImageViewer.Image = null;
            }

            if(string.IsNullOrWhiteSpace(currentFile))
            {
                return;
            }

            // Image.FromFile keeps the file locked until disposed; these using blocks release it
            // once the in-memory copy exists, which lets rotation overwrite the file later.
            using (Image bitmapImage = Image.FromFile(currentFile))
            {
                ImageFormat imageFormat = bitmapImage.RawFormat;
                using (Bitmap image = bitmapImage.Clone() as Bitmap)
                {
                    if (image == null)
                    {
                        return;
                    }

                    // Refreshed on every page change, because the file is decoded again each time.
                    _intMaxPageNo = image.GetFrameCount(FrameDimension.Page);
                    if (_intMaxPageNo > 1)
                    {
                        image.SelectActiveFrame(FrameDimension.Page, _intCurrentPageNo);
                    }

                    //This step will solve the problems when the image is 
                    //saved by other processes or in other file streams
                    //(the stream stays open: the image reads it again when it is cloned or saved)
                    MemoryStream stream = new MemoryStream();
                    image.Save(stream, imageFormat);
                    this.m_ctrlImageViewer.Image = Image.FromStream(stream);
                }
            }
        }

        /// <summary>
        /// Disables every tool, hides the status items and progress, and shows the blank panel. The
        /// flag keeps the clearing of the page box from reaching its handler.
        /// </summary>
        private void SetEmptyImage()
        {
            this.SuspendLayout();
            this._bIsEventDisabled = true;

            try
            {
                this.m_bbiRotate.Enabled = false;
                this.m_bbiPan.Enabled = false;
                this.m_beeZoomOption.Enabled = false;
                this.m_bbiZoomIn.Enabled = false;
                this.m_bbiZoomOut.Enabled = false;

                this.m_barFileSize.Visibility = BarItemVisibility.Never;
                this.m_barPixelNo.Visibility = BarItemVisibility.Never;
                this.m_barPicSize.Visibility = BarItemVisibility.Never;
                this.m_barBitsPerPixel.Visibility = BarItemVisibility.Never;

                this.m_bbiPrevPage.Enabled = false;
                this.m_bbiFirstPage.Enabled = false;
                this.m_bbiNextPage.Enabled = false;
                this.m_bbiLastPage.Enabled = false;

                this.m_beePageNo.Enabled = false;
                this.m_beePageNo.EditValue = "";

                this.m_pnlScanViewer.Visible = false;
                this.m_lblProgress.Visible = false;
                this.m_progressBar.Visible = false;
                this.m_pnlBlank.Visible = true;
            }
            finally
            {
                this._bIsEventDisabled = false;
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// The event may be raised on another thread, so the update is posted to the UI thread.
        /// </summary>
        private void OnLanguageChanged(object sender, string newLanguageID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(LanguageChanged));
            }
            else
            {
                LanguageChanged();
            }
        }

        /// <summary>
        /// Reloads captions and hints and clears the status captions until the next file loads. It
        /// then rebuilds the zoom list and selects FitWidth. Because the handlers are attached by
        /// now, that selection runs the zoom handler, which refits the current image, if one is
        /// shown, through the resize handler.
        /// </summary>
        private void LanguageChanged()
        {
            this.m_bbiPan.Caption = LanguageService.GetString("SI.StillDisplay.Pan.Text");
            this.m_bbiPan.Hint = LanguageService.GetString("SI.StillDisplay.Pan.ToolTip");

            this.m_bbiRotate.Caption = LanguageService.GetString("SI.StillDisplay.Rotate.Text");
            this.m_bbiRotate.Hint = LanguageService.GetString("SI.StillDisplay.Rotate.ToolTip");

            this.m_beeZoomOption.Caption = LanguageService.GetString("SI.StillDisplay.ZoomOption.Text");
            this.m_beeZoomOption.Hint = LanguageService.GetString("SI.StillDisplay.ZoomOption.ToolTip");

            this.m_bbiFirstPage.Caption = LanguageService.GetString("SI.StillDisplay.NextFrame.Text");
            this.m_bbiFirstPage.Hint = LanguageService.GetString("SI.StillDisplay.NextFrame.ToolTip");

            this.m_bbiLastPage.Caption = LanguageService.GetString("SI.StillDisplay.PrevFrame.Text");
            this.m_bbiLastPage.Hint = LanguageService.GetString("SI.StillDisplay.PrevFrame.ToolTip");

            this.m_bbiPrevPage.Caption = LanguageService.GetString("SI.StillDisplay.PrevPage.Text");
            this.m_bbiPrevPage.Hint = LanguageService.GetString("SI.StillDisplay.PrevPage.ToolTip");
            
            this.m_beePageNo.Caption = LanguageService.GetString("SI.StillDisplay.PageNo.Text");
            this.m_beePageNo.Hint = LanguageService.GetString("SI.StillDisplay.PageNo.ToolTip");
           
            this.m_bbiNextPage.Caption = LanguageService.GetString("SI.StillDisplay.NextPage.Text");
            this.m_bbiNextPage.Hint = LanguageService.GetString("SI.StillDisplay.NextPage.ToolTip");

            this.m_bbiZoomOut.Caption = LanguageService.GetString("SI.StillDisplay.ZoomOut.Text");
            this.m_bbiZoomOut.Hint = LanguageService.GetString("SI.StillDisplay.ZoomOut.ToolTip");

            this.m_bbiZoomIn.Caption = LanguageService.GetString("SI.StillDisplay.ZoomIn.Text");
            this.m_bbiZoomIn.Hint = LanguageService.GetString("SI.StillDisplay.ZoomIn.ToolTip");

            // These are filled again only by CreateImage(string).
            this.m_barFileSize.Caption = "";
            this.m_barBitsPerPixel.Caption = "";
            this.m_barPicSize.Caption = "";
            this.m_barPixelNo.Caption = "";
            this.m_lblProgress.Text = LanguageService.GetString("SI.Viewer.Loading.Text");

            //re-load zoom factor ComboBox's Items
            this.m_cbeZoomOption.Items.Clear();

            ZoomSetting setting;
            setting = new ZoomSetting(ZoomMethod.Manual, 1600);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 1200);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 800);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 600);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 400);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 200);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 150);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 120);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 100);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 85);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 75);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 60);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 50);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 33);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 25);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.Manual, 10);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.FitPage);
            this.m_cbeZoomOption.Items.Add(setting);

            setting = new ZoomSetting(ZoomMethod.FitWidth);
            this.m_cbeZoomOption.Items.Add(setting);

            this.m_beeZoomOption.EditValue = setting;

            setting = new ZoomSetting(ZoomMethod.ActualSize);
            this.m_cbeZoomOption.Items.Add(setting);
        }

        /// <summary>
        /// Removes the static event subscription so the language service no longer keeps this
        /// control alive.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.LanguageChanged -= OnLanguageChanged;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Owns the BarManager, ImageList and ToolTipController, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private RepositoryItemTextEdit m_riTextEdit;
        private ProgressBarControl m_progressBar;
        private Label m_lblProgress;
        private Panel m_pnlBlank;
        private Panel m_pnlScanViewer;
        /// <summary>
        /// Shows and zooms the image; this class disposes its Image and replaces it on every page
        /// change.
        /// </summary>
        private PictureEdit m_ctrlImageViewer;
        private BarManager m_barManager;
        private Bar m_barTools;
        private BarButtonItem m_bbiPan;
        private BarButtonItem m_bbiZoomOut;
        /// <summary>
        /// Its EditValue holds either a ZoomSetting or a string typed by the user.
        /// </summary>
        private BarEditItem m_beeZoomOption;
        private RepositoryItemComboBox m_cbeZoomOption;
        private BarButtonItem m_bbiZoomIn;
        private BarButtonItem m_bbiRotate;
        private BarButtonItem m_bbiFirstPage;
        private BarButtonItem m_bbiPrevPage;
        /// <summary>
        /// Holds either the formatted text written by RefreshPage or a number typed by the user.
        /// </summary>
        private BarEditItem m_beePageNo;
        private RepositoryItemTextEdit m_riPageNo;
        private BarButtonItem m_bbiNextPage;
        private BarButtonItem m_bbiLastPage;
        private Bar m_dockFooter;
        private BarStaticItem m_barFileSize;
        private BarStaticItem m_barBitsPerPixel;
        private BarStaticItem m_barPixelNo;
        private BarStaticItem m_barPicSize;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        /// <summary>
        /// Hosts the blank/progress panel and the viewer panel, both docked to fill it; code
        /// toggles their visibility.
        /// </summary>
        private Panel m_pnlImage;
        private ImageList imageList;
        private ToolTipController m_toolTipController;

        /// <summary>
        /// Both content panels fill m_pnlImage. The tool bar's items are grouped into categories,
        /// and the footer bar serves as the status bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_riTextEdit = new RepositoryItemTextEdit();
            this.m_progressBar = new ProgressBarControl();
            this.m_lblProgress = new Label();
            this.m_pnlBlank = new Panel();
            this.m_pnlScanViewer = new Panel();
            this.m_ctrlImageViewer = new PictureEdit();
            this.m_barManager = new BarManager(this.components);
            this.m_barTools = new Bar();
            this.m_bbiPan = new BarButtonItem();
            this.m_bbiZoomOut = new BarButtonItem();
            this.m_beeZoomOption = new BarEditItem();
            this.m_cbeZoomOption = new RepositoryItemComboBox();
            this.m_bbiZoomIn = new BarButtonItem();
            this.m_bbiRotate = new BarButtonItem();
            this.m_bbiFirstPage = new BarButtonItem();
            this.m_bbiPrevPage = new BarButtonItem();
            this.m_beePageNo = new BarEditItem();
            this.m_riPageNo = new RepositoryItemTextEdit();
            this.m_bbiNextPage = new BarButtonItem();
            this.m_bbiLastPage = new BarButtonItem();
            this.m_dockFooter = new Bar();
            this.m_barFileSize = new BarStaticItem();
            this.m_barBitsPerPixel = new BarStaticItem();
            this.m_barPixelNo = new BarStaticItem();
            this.m_barPicSize = new BarStaticItem();
            this.barDockControlTop = new BarDockControl();
            this.barDockControlBottom = new BarDockControl();
            this.barDockControlLeft = new BarDockControl();
            this.barDockControlRight = new BarDockControl();
            this.imageList = new ImageList(this.components);
            this.m_toolTipController = new ToolTipController(this.components);
            this.m_pnlImage = new Panel();
            ((ISupportInitialize)(this.m_riTextEdit)).BeginInit();
            ((ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
            this.m_pnlBlank.SuspendLayout();
            this.m_pnlScanViewer.SuspendLayout();
            ((ISupportInitialize)(this.m_ctrlImageViewer.Properties)).BeginInit();
            ((ISupportInitialize)(this.m_barManager)).BeginInit();
            ((ISupportInitialize)(this.m_cbeZoomOption)).BeginInit();
            ((ISupportInitialize)(this.m_riPageNo)).BeginInit();
            this.m_pnlImage.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_riTextEdit
            // 
            this.m_riTextEdit.AutoHeight = false;
            this.m_riTextEdit.Name = "m_riTextEdit";
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new Point(88, 104);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new Size(232, 14);
            this.m_progressBar.TabIndex = 1;
            // 
            // m_lblProgress
            // 
            this.m_lblProgress.AutoSize = true;
            this.m_lblProgress.Location = new Point(88, 88);
            this.m_lblProgress.Name = "m_lblProgress";
            this.m_lblProgress.Size = new Size(80, 13);
            this.m_lblProgress.TabIndex = 0;
            this.m_lblProgress.Text = "Loading...";
            // 
            // m_pnlBlank
            // 
            this.m_pnlBlank.Controls.Add(this.m_progressBar);
            this.m_pnlBlank.Controls.Add(this.m_lblProgress);
            this.m_pnlBlank.Dock = DockStyle.Fill;
            this.m_pnlBlank.Location = new Point(0, 0);
            this.m_pnlBlank.Name = "m_pnlBlank";
            this.m_pnlBlank.Size = new Size(848, 534);
            this.m_pnlBlank.TabIndex = 3;
            // 
            // m_pnlScanViewer
            // 
            this.m_pnlScanViewer.BackColor = Color.White;
            this.m_pnlScanViewer.Controls.Add(this.m_ctrlImageViewer);
            this.m_pnlScanViewer.Dock = DockStyle.Fill;
            this.m_pnlScanViewer.Location = new Point(0, 0);
            this.m_pnlScanViewer.Name = "m_pnlScanViewer";
            this.m_pnlScanViewer.Size = new Size(848, 534);
            this.m_pnlScanViewer.TabIndex = 2;
            // 
            // m_ctrlImageViewer
            // 
            this.m_ctrlImageViewer.Dock = DockStyle.Fill;
            this.m_ctrlImageViewer.Location = new Point(0, 0);
            this.m_ctrlImageViewer.MenuManager = this.m_barManager;
            this.m_ctrlImageViewer.Name = "m_ctrlImageViewer";
            this.m_ctrlImageViewer.Properties.BorderStyle = BorderStyles.NoBorder;
            this.m_ctrlImageViewer.Properties.ShowCameraMenuItem = CameraMenuItemVisibility.Auto;
            this.m_ctrlImageViewer.Size = new Size(848, 534);
            this.m_ctrlImageViewer.TabIndex = 9;
            // 
            // m_barManager
            // 
            this.m_barManager.Bars.AddRange(new Bar[] {
            this.m_barTools,
            this.m_dockFooter});
            this.m_barManager.Categories.AddRange(new BarManagerCategory[] {
            new BarManagerCategory("Navigation", new Guid("2e1b6a44-3d6f-4c1e-9b61-0a7d3c5e8f01")),
            new BarManagerCategory("Zoom", new Guid("5c9d2f7a-8e14-4b3a-a2d6-1f4e7b9c0d12")),
            new BarManagerCategory("File", new Guid("7a3e1c5b-2d8f-4e6a-b9c1-3d5f7a9b1c23")),
            new BarManagerCategory("Status Bar", new Guid("9b5f3e7d-4a1c-4f8b-8d2e-5f7b9d1e3a34")),
            new BarManagerCategory("Edit", new Guid("1d7b5a9f-6c3e-4a2d-9f4b-7a9d1f3c5e45"))});
            this.m_barManager.DockControls.Add(this.barDockControlTop);
            this.m_barManager.DockControls.Add(this.barDockControlBottom);
            this.m_barManager.DockControls.Add(this.barDockControlLeft);
            this.m_barManager.DockControls.Add(this.barDockControlRight);
            this.m_barManager.DockWindowTabFont = new Font("Tahoma", 8.25F);
            this.m_barManager.Form = this;
            this.m_barManager.Images = this.imageList;
            this.m_barManager.Items.AddRange(new BarItem[] {
            this.m_bbiNextPage,
            this.m_bbiPrevPage,
            this.m_beePageNo,
            this.m_bbiFirstPage,
            this.m_bbiLastPage,
            this.m_bbiZoomIn,
            this.m_bbiZoomOut,
            this.m_beeZoomOption,
            this.m_bbiPan,
            this.m_bbiRotate,
            this.m_barFileSize,
            this.m_barBitsPerPixel,
            this.m_barPixelNo,
            this.m_barPicSize});
            this.m_barManager.MaxItemId = 17;
            this.m_barManager.RepositoryItems.AddRange(new RepositoryItem[] {
            this.m_riPageNo,
            this.m_cbeZoomOption});
            this.m_barManager.StatusBar = this.m_dockFooter;
            this.m_barManager.ToolTipController = this.m_toolTipController;
            // 
            // m_barTools
            // 
            this.m_barTools.BarAppearance.Normal.BackColor = Color.Transparent;
            this.m_barTools.BarAppearance.Normal.Options.UseBackColor = true;
            this.m_barTools.BarName = "Tools";
            this.m_barTools.CanDockStyle = BarCanDockStyle.Top;
            this.m_barTools.DockCol = 0;
            this.m_barTools.DockRow = 0;
            this.m_barTools.DockStyle = BarDockStyle.Top;
            this.m_barTools.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.m_bbiPan),
            new LinkPersistInfo(this.m_bbiZoomOut),
            new LinkPersistInfo(this.m_beeZoomOption),
            new LinkPersistInfo(this.m_bbiZoomIn),
            new LinkPersistInfo(this.m_bbiRotate, true),
            new LinkPersistInfo(this.m_bbiFirstPage, true),
            new LinkPersistInfo(this.m_bbiPrevPage),
            new LinkPersistInfo(this.m_beePageNo),
            new LinkPersistInfo(this.m_bbiNextPage),
            new LinkPersistInfo(this.m_bbiLastPage)});
            this.m_barTools.OptionsBar.UseWholeRow = true;
            this.m_barTools.Text = "Tools";
            // 
            // m_bbiPan
            // 
            this.m_bbiPan.ButtonStyle = BarButtonStyle.Check;
            this.m_bbiPan.Caption = "Pan";
            this.m_bbiPan.CategoryGuid = new Guid("5c9d2f7a-8e14-4b3a-a2d6-1f4e7b9c0d12");
            this.m_bbiPan.Hint = "Pan the image";
            this.m_bbiPan.Id = 8;
            this.m_bbiPan.Name = "m_bbiPan";
            // 
            // m_bbiZoomOut
            // 
            this.m_bbiZoomOut.Caption = "Zoom Out";
            this.m_bbiZoomOut.CategoryGuid = new Guid("5c9d2f7a-8e14-4b3a-a2d6-1f4e7b9c0d12");
            this.m_bbiZoomOut.Hint = "Zoom out";
            this.m_bbiZoomOut.Id = 6;
            this.m_bbiZoomOut.Name = "m_bbiZoomOut";
            // 
            // m_beeZoomOption
            // 
            this.m_beeZoomOption.Caption = "Zoom";
            this.m_beeZoomOption.CategoryGuid = new Guid("5c9d2f7a-8e14-4b3a-a2d6-1f4e7b9c0d12");
            this.m_beeZoomOption.Edit = this.m_cbeZoomOption;
            this.m_beeZoomOption.EditWidth = 100;
            this.m_beeZoomOption.Hint = "Zoom factor";
            this.m_beeZoomOption.Id = 7;
            this.m_beeZoomOption.Name = "m_beeZoomOption";
            // 
            // m_cbeZoomOption
            // 
            this.m_cbeZoomOption.AutoHeight = false;
            this.m_cbeZoomOption.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.m_cbeZoomOption.DropDownRows = 20;
            this.m_cbeZoomOption.Name = "m_cbeZoomOption";
            // 
            // m_bbiZoomIn
            // 
            this.m_bbiZoomIn.Caption = "Zoom In";
            this.m_bbiZoomIn.CategoryGuid = new Guid("5c9d2f7a-8e14-4b3a-a2d6-1f4e7b9c0d12");
            this.m_bbiZoomIn.Hint = "Zoom in";
            this.m_bbiZoomIn.Id = 5;
            this.m_bbiZoomIn.Name = "m_bbiZoomIn";
            // 
            // m_bbiRotate
            // 
            this.m_bbiRotate.Caption = "Rotate";
            this.m_bbiRotate.CategoryGuid = new Guid("1d7b5a9f-6c3e-4a2d-9f4b-7a9d1f3c5e45");
            this.m_bbiRotate.Hint = "Rotate";
            this.m_bbiRotate.Id = 9;
            this.m_bbiRotate.Name = "m_bbiRotate";
            // 
            // m_bbiFirstPage
            // 
            this.m_bbiFirstPage.Caption = "First Page";
            this.m_bbiFirstPage.CategoryGuid = new Guid("2e1b6a44-3d6f-4c1e-9b61-0a7d3c5e8f01");
            this.m_bbiFirstPage.Hint = "Go to the first page";
            this.m_bbiFirstPage.Id = 3;
            this.m_bbiFirstPage.Name = "m_bbiFirstPage";
            // 
            // m_bbiPrevPage
            // 
            this.m_bbiPrevPage.Caption = "Previous Page";
            this.m_bbiPrevPage.CategoryGuid = new Guid("2e1b6a44-3d6f-4c1e-9b61-0a7d3c5e8f01");
            this.m_bbiPrevPage.Hint = "Go to the previous page";
            this.m_bbiPrevPage.Id = 1;
            this.m_bbiPrevPage.Name = "m_bbiPrevPage";
            // 
            // m_beePageNo
            // 
            this.m_beePageNo.Caption = "Page";
            this.m_beePageNo.CategoryGuid = new Guid("2e1b6a44-3d6f-4c1e-9b61-0a7d3c5e8f01");
            this.m_beePageNo.Edit = this.m_riPageNo;
            this.m_beePageNo.EditWidth = 75;
            this.m_beePageNo.Hint = "Page number";
            this.m_beePageNo.Id = 2;
            this.m_beePageNo.Name = "m_beePageNo";
            // 
            // m_riPageNo
            // 
            this.m_riPageNo.AutoHeight = false;
            this.m_riPageNo.Name = "m_riPageNo";
            // 
            // m_bbiNextPage
            // 
            this.m_bbiNextPage.Caption = "Next Page";
            this.m_bbiNextPage.CategoryGuid = new Guid("2e1b6a44-3d6f-4c1e-9b61-0a7d3c5e8f01");
            this.m_bbiNextPage.Hint = "Go to the next page";
            this.m_bbiNextPage.Id = 0;
            this.m_bbiNextPage.Name = "m_bbiNextPage";
            // 
            // m_bbiLastPage
            // 
            this.m_bbiLastPage.Caption = "Last Page";
            this.m_bbiLastPage.CategoryGuid = new Guid("2e1b6a44-3d6f-4c1e-9b61-0a7d3c5e8f01");
            this.m_bbiLastPage.Hint = "Go to the last page";
            this.m_bbiLastPage.Id = 4;
            this.m_bbiLastPage.Name = "m_bbiLastPage";
            // 
            // m_dockFooter
            // 
            this.m_dockFooter.BarName = "Status Bar";
            this.m_dockFooter.CanDockStyle = BarCanDockStyle.Bottom;
            this.m_dockFooter.DockCol = 0;
            this.m_dockFooter.DockRow = 0;
            this.m_dockFooter.DockStyle = BarDockStyle.Bottom;
            this.m_dockFooter.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.m_barFileSize),
            new LinkPersistInfo(this.m_barBitsPerPixel),
            new LinkPersistInfo(this.m_barPixelNo),
            new LinkPersistInfo(this.m_barPicSize)});
            this.m_dockFooter.OptionsBar.AllowQuickCustomization = false;
            this.m_dockFooter.OptionsBar.DisableClose = true;
            this.m_dockFooter.OptionsBar.DisableCustomization = true;
            this.m_dockFooter.OptionsBar.DrawDragBorder = false;
            this.m_dockFooter.OptionsBar.UseWholeRow = true;
            this.m_dockFooter.Text = "Status Bar";
            // 
            // m_barFileSize
            // 
            this.m_barFileSize.Caption = "";
            this.m_barFileSize.CategoryGuid = new Guid("9b5f3e7d-4a1c-4f8b-8d2e-5f7b9d1e3a34");
            this.m_barFileSize.Id = 11;
            this.m_barFileSize.Name = "m_barFileSize";
            // 
            // m_barBitsPerPixel
            // 
            this.m_barBitsPerPixel.Caption = "";
            this.m_barBitsPerPixel.CategoryGuid = new Guid("9b5f3e7d-4a1c-4f8b-8d2e-5f7b9d1e3a34");
            this.m_barBitsPerPixel.Id = 12;
            this.m_barBitsPerPixel.Name = "m_barBitsPerPixel";
            // 
            // m_barPixelNo
            // 
            this.m_barPixelNo.Caption = "";
            this.m_barPixelNo.CategoryGuid = new Guid("9b5f3e7d-4a1c-4f8b-8d2e-5f7b9d1e3a34");
            this.m_barPixelNo.Id = 14;
            this.m_barPixelNo.Name = "m_barPixelNo";
            // 
            // m_barPicSize
            // 
            this.m_barPicSize.Caption = "";
            this.m_barPicSize.CategoryGuid = new Guid("9b5f3e7d-4a1c-4f8b-8d2e-5f7b9d1e3a34");
            this.m_barPicSize.Id = 15;
            this.m_barPicSize.Name = "m_barPicSize";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = DockStyle.Top;
            this.barDockControlTop.Location = new Point(0, 0);
            this.barDockControlTop.Manager = this.m_barManager;
            this.barDockControlTop.Size = new Size(848, 20);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = DockStyle.Bottom;
            this.barDockControlBottom.Location = new Point(0, 554);
            this.barDockControlBottom.Manager = this.m_barManager;
            this.barDockControlBottom.Size = new Size(848, 22);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = DockStyle.Left;
            this.barDockControlLeft.Location = new Point(0, 20);
            this.barDockControlLeft.Manager = this.m_barManager;
            this.barDockControlLeft.Size = new Size(0, 534);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = DockStyle.Right;
            this.barDockControlRight.Location = new Point(848, 20);
            this.barDockControlRight.Manager = this.m_barManager;
            this.barDockControlRight.Size = new Size(0, 534);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // m_pnlImage
            // 
            this.m_pnlImage.BackColor = SystemColors.Window;
            this.m_pnlImage.Controls.Add(this.m_pnlBlank);
            this.m_pnlImage.Controls.Add(this.m_pnlScanViewer);
            this.m_pnlImage.Dock = DockStyle.Fill;
            this.m_pnlImage.Location = new Point(0, 20);
            this.m_pnlImage.Name = "m_pnlImage";
            this.m_pnlImage.Size = new Size(848, 534);
            this.m_pnlImage.TabIndex = 5;
            // 
            // CtrlImageViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_pnlImage);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "CtrlImageViewer";
            this.Size = new Size(848, 576);
            ((ISupportInitialize)(this.m_riTextEdit)).EndInit();
            ((ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
            this.m_pnlBlank.ResumeLayout(false);
            this.m_pnlBlank.PerformLayout();
            this.m_pnlScanViewer.ResumeLayout(false);
            ((ISupportInitialize)(this.m_ctrlImageViewer.Properties)).EndInit();
            ((ISupportInitialize)(this.m_barManager)).EndInit();
            ((ISupportInitialize)(this.m_cbeZoomOption)).EndInit();
            ((ISupportInitialize)(this.m_riPageNo)).EndInit();
            this.m_pnlImage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
