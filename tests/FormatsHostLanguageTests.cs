using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.CommonLibrary;
using Xunit;

namespace ImageViewer.Tests
{
    // J2 for every format, J9 the calls for host programs, J10 switching the language.
    public class FormatsHostLanguageTests
    {
        private const string c_cornered = "-size 60x40 xc:red -fill black -draw \"rectangle 0,0 9,9\" -units PixelsPerInch -density 96";

        [Fact]
        public void EveryFormatLoadsAndIsSavedBackInItsFormat()
        {
            string[] formats = { "bmp:BMP", "jpg:JPEG", "gif:GIF", "tga:TGA", "pcx:PCX", "psd:PSD" };
            string[] paths = formats.Select(format => Ui.Image("cornered." + format.Split(':')[0], c_cornered)).ToArray();
            Ui.Run(form =>
            {
                foreach (string path in paths)
                {
                    Ui.Load(form, path);
                    Assert.True(Ui.Painted(Ui.View(form), 5, 5).GetBrightness() < 0.2, path);
                    Ui.Click(form, "m_mnuRotate");
                    Assert.True(Ui.Painted(Ui.View(form), 55, 35).GetBrightness() < 0.2, path);
                }
            });
            for (int i = 0; i < paths.Length; i++)
                Assert.Equal(formats[i].Split(':')[1], Ui.Tool("identify", "-format \"%m\\n\" \"" + paths[i] + "\"").Split('\n')[0]);
        }

        [Fact]
        public void APdfShowsItsPagesAtTheScreenResolution()
        {
            string red = Ui.Image("red.png", "-size 72x36 xc:red -units PixelsPerInch -density 72");
            string blue = Ui.Image("blue.png", "-size 72x36 xc:blue -units PixelsPerInch -density 72");
            string pdf = Path.ChangeExtension(red, ".pdf");
            Ui.Tool("img2pdf", "-o \"" + pdf + "\" \"" + red + "\" \"" + blue + "\"");
            Ui.Run(form =>
            {
                Ui.Load(form, pdf);
                Assert.Equal("1 of 2", Ui.Item<ToolStripItem>(form, "m_mnuPgCurrent").Text);
                Assert.Equal("Dimension: 96x48", Ui.Item<ToolStripItem>(form, "m_statusDimension").Text);
                Ui.Click(form, "m_mnuPgNext");
                Assert.Equal("2 of 2", Ui.Item<ToolStripItem>(form, "m_mnuPgCurrent").Text);
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), Ui.Painted(Ui.View(form), 5, 5).ToArgb());
            });
        }

        [Fact]
        public void HostCallsShowTheProgressTheBlankViewerAndTheStatusBar()
        {
            string png = Ui.Image("status.png", "-size 60x40 xc:red -units PixelsPerInch -density 96");
            Ui.Run(form =>
            {
                PELDEBEX.Library.ImageViewer.ctrlImageViewer viewer = Ui.Viewer(form);
                ProgressBar progressBar = Ui.Find<ProgressBar>(form, "m_progressBar");
                viewer.loading(500, 200);
                Application.DoEvents();
                Assert.Equal("Downloading 200 B of 500 B...", Ui.Find<Label>(form, "m_lblProgress").Text);
                Assert.True(progressBar.Visible);
                Assert.Equal(new[] { 200, 500 }, new[] { progressBar.Value, progressBar.Maximum });

                viewer.reset();
                Application.DoEvents();
                Assert.False(progressBar.Visible);
                StartLoadResetTests.AssertBlank(form);

                viewer.load(png);
                viewer.setFooterVisible(true);
                Application.DoEvents();
                string[] status = new[] { "m_statusKBytes", "m_statusBPP", "m_statusDPI", "m_statusDimension" }.Select(name => Ui.Item<ToolStripItem>(form, name)).Where(item => item.Visible).Select(item => item.Text).ToArray();
                Assert.Equal(new[] { "Size: " + Format.FormatSize(new FileInfo(png).Length), "Bit Depth: 24", "Resolution: 96x96", "Dimension: 60x40" }, status);
            });
        }

        [Fact]
        public void SwitchingToGermanRebuildsTheZoomListInGerman()
        {
            Ui.Run(form =>
            {
                try
                {
                    LanguageService.ChangeLanguage("de");
                    ToolStripComboBox zoom = Ui.Item<ToolStripComboBox>(form, "m_mnuZoomCurrent");
                    string[] entries = zoom.Items.Cast<object>().Select(item => item.ToString()).ToArray();
                    Assert.Equal("150 %", entries[6]);
                    Assert.Equal(new[] { "Ganze Seite", "Seitenbreite", "Originalgröße" }, entries.Skip(16));
                    Assert.Equal("Seitenbreite", zoom.Text);
                }
                finally
                {
                    LanguageService.ChangeLanguage("en");
                }
            });
        }
    }
}
