using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ImageViewer.Tests
{
    // J1 start, J2 load, J3 reset: Form1 and the viewer as the program joins them.
    public class StartLoadResetTests
    {
        private static readonly string[] s_toolbar = { "m_mnuPan", "m_mnuZoomOut", "m_mnuZoomCurrent", "m_mnuZoomIn", "m_mnuRotate", "m_mnuPgFront", "m_mnuPgPrev", "m_mnuPgCurrent", "m_mnuPgNext", "m_mnuPgLast" };

        // the blank area shows, and every item of the toolbar is disabled
        internal static void AssertBlank(Form form)
        {
            Assert.True(Ui.Find<Panel>(form, "m_pnlBlank").Visible);
            Assert.False(Ui.View(form).Visible);
            foreach (string item in s_toolbar)
                Assert.False(Ui.Item<ToolStripItem>(form, item).Enabled, item);
        }

        [Fact]
        public void StartShowsTheFormWithABlankDisabledViewer()
        {
            Ui.Run(form =>
            {
                Assert.Equal("ImageViewer Test", form.Text);
                Assert.True(Ui.Find<Button>(form, "m_cmdLoad").Visible && Ui.Find<Button>(form, "m_cmdReset").Visible);
                Assert.Matches(@"^\d+(\.\d+)? (B|KB|MB|GB)$", Ui.Find<TextBox>(form, "m_txtTotalMemory").Text);
                Assert.Equal("Fit Width", Ui.Item<ToolStripItem>(form, "m_mnuZoomCurrent").Text);
                AssertBlank(form);
            });
        }

        [Fact]
        public void LoadShowsTheImageFittedToTheWidthWithItsPages()
        {
            string tiff = Ui.Image("pages.tif", "-size 1600x1200 xc:red xc:lime xc:blue -units PixelsPerInch -density 96");
            string png = Ui.Image("small.png", "-size 200x100 xc:yellow");
            Ui.Run(form =>
            {
                THB.THBView view = Ui.View(form);
                Ui.Load(form, tiff);
                Assert.True(view.Visible);
                Assert.Equal((int)(view.Width * 100d / 1600), view.Zoom.Factor);
                Assert.Equal("Fit Width", Ui.Item<ToolStripItem>(form, "m_mnuZoomCurrent").Text);
                Assert.Equal("1 of 3", Ui.Item<ToolStripItem>(form, "m_mnuPgCurrent").Text);
                Assert.False(Ui.Item<ToolStripItem>(form, "m_mnuPgPrev").Enabled || Ui.Item<ToolStripItem>(form, "m_mnuPgFront").Enabled);
                Assert.True(Ui.Item<ToolStripItem>(form, "m_mnuPgNext").Enabled && Ui.Item<ToolStripItem>(form, "m_mnuPgLast").Enabled);
                Assert.True(Ui.Item<ToolStripItem>(form, "m_mnuPan").Enabled && Ui.Item<ToolStripItem>(form, "m_mnuRotate").Enabled);

                Ui.Load(form, png);
                Assert.Equal(100, view.Zoom.Factor);
                Assert.Equal("1 of 1", Ui.Item<ToolStripItem>(form, "m_mnuPgCurrent").Text);
                Assert.False(Ui.Item<ToolStripItem>(form, "m_mnuPgNext").Enabled || Ui.Item<ToolStripItem>(form, "m_mnuPgLast").Enabled);
            });
        }

        [Fact]
        public void LoadOfAMissingFileSaysSo()
        {
            Ui.Run(form =>
            {
                string[] message = Ui.Message(() => Ui.Load(form, "/nonexistent/scan.jpg"));
                Assert.Equal("Image file does not exist!", message[0]);
            });
        }

        [Fact]
        public void LoadOfAFileThatCannotBeReadShowsTheViewersMessageAndABlankViewer()
        {
            string path = Path.Combine(Path.GetTempPath(), "not-an-image.jpg");
            File.WriteAllText(path, "no image here");
            Ui.Run(form =>
            {
                string[] message = Ui.Message(() => Ui.Load(form, path));
                Assert.Equal(new[] { "The image could not be shown.", "Image Viewer" }, message);
                AssertBlank(form);
            });
        }

        [Fact]
        public void ResetBlanksTheViewer()
        {
            string png = Ui.Image("small.png", "-size 200x100 xc:yellow");
            Ui.Run(form =>
            {
                Ui.Load(form, png);
                Ui.Find<Button>(form, "m_cmdReset").PerformClick();
                Application.DoEvents();
                AssertBlank(form);
            });
        }
    }
}
