using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ImageViewer.Tests
{
    // J4 pages, J5 zoom, J6 pan and zoom rectangle, J7 rotate, J8 resolution on load: the viewer's toolbar
    // and view in the running program.
    public class ToolbarTests
    {
        private const string c_pages = "-size 60x40 xc:red xc:lime xc:blue -depth 8 -units PixelsPerInch -density 96";

        [Fact]
        public void PageButtonsAndThePageBoxShowThatPage()
        {
            string tiff = Ui.Image("pages.tif", c_pages);
            Ui.Run(form =>
            {
                Ui.Load(form, tiff);
                ToolStripItem page = Ui.Item<ToolStripItem>(form, "m_mnuPgCurrent");
                Action<string, string, Color> assertPage = (button, text, color) =>
                {
                    Ui.Click(form, button);
                    Assert.Equal(text, page.Text);
                    Assert.Equal(color.ToArgb(), Ui.Painted(Ui.View(form), 5, 5).ToArgb());
                };
                assertPage("m_mnuPgNext", "2 of 3", Color.Lime);
                Assert.True(Ui.Item<ToolStripItem>(form, "m_mnuPgPrev").Enabled && Ui.Item<ToolStripItem>(form, "m_mnuPgNext").Enabled);
                assertPage("m_mnuPgLast", "3 of 3", Color.Blue);
                Assert.False(Ui.Item<ToolStripItem>(form, "m_mnuPgNext").Enabled || Ui.Item<ToolStripItem>(form, "m_mnuPgLast").Enabled);
                assertPage("m_mnuPgPrev", "2 of 3", Color.Lime);
                assertPage("m_mnuPgFront", "1 of 3", Color.Red);
                Assert.False(Ui.Item<ToolStripItem>(form, "m_mnuPgPrev").Enabled || Ui.Item<ToolStripItem>(form, "m_mnuPgFront").Enabled);

                Ui.Enter((ToolStripControlHost)page, "3");
                Assert.Equal("3 of 3", page.Text);
                Assert.Equal(Color.Blue.ToArgb(), Ui.Painted(Ui.View(form), 5, 5).ToArgb());
            });
        }

        [Fact]
        public void APageNumberThatIsNoNumberOrOutOfRangeIsRefused()
        {
            string tiff = Ui.Image("pages.tif", c_pages);
            Ui.Run(form =>
            {
                Ui.Load(form, tiff);
                ToolStripControlHost page = Ui.Item<ToolStripControlHost>(form, "m_mnuPgCurrent");
                Assert.Equal(new[] { "The page number must be a number.", "Page" }, Ui.Message(() => Ui.Enter(page, "abc")));
                Assert.Equal(new[] { "There is no page with this number.", "Page" }, Ui.Message(() => Ui.Enter(page, "0")));
                Assert.Equal(new[] { "There is no page with this number.", "Page" }, Ui.Message(() => Ui.Enter(page, "4")));
            });
        }

        [Fact]
        public void ZoomButtonsAndTheZoomBoxSetTheFactor()
        {
            string png = Ui.Image("large.png", "-size 2000x1000 xc:orange");
            Ui.Run(form =>
            {
                Ui.Load(form, png);
                THB.THBView view = Ui.View(form);
                ToolStripComboBox zoom = Ui.Item<ToolStripComboBox>(form, "m_mnuZoomCurrent");
                Action<string, double> assertZoom = (text, factor) =>
                {
                    Assert.Equal(factor, view.Zoom.Factor);
                    Assert.Equal(text, zoom.Text);
                };
                Ui.Choose(zoom, "100%");
                Ui.Click(form, "m_mnuZoomIn");
                assertZoom("110%", 110);
                Ui.Choose(zoom, "200%");
                Ui.Click(form, "m_mnuZoomIn");
                assertZoom("300%", 300);
                Ui.Click(form, "m_mnuZoomOut");
                Ui.Click(form, "m_mnuZoomOut");
                assertZoom("190%", 190);
                Ui.Choose(zoom, "1600%");
                for (int i = 0; i < 5; i++)
                    Ui.Click(form, "m_mnuZoomIn");
                assertZoom("2000%", 2000);
                Ui.Choose(zoom, "10%");
                Ui.Click(form, "m_mnuZoomOut");
                assertZoom("10%", 10);

                Ui.Enter(zoom, "150%");
                assertZoom("150%", 150);
                Ui.Choose(zoom, "Actual Size");
                assertZoom("Actual Size", 100);
                Ui.Choose(zoom, "Fit Page");
                assertZoom("Fit Page", Math.Min(view.Width * 100 / 2000, view.Height * 100 / 1000));
                form.Width += 300;
                Application.DoEvents();
                assertZoom("Fit Page", Math.Min(view.Width * 100 / 2000, view.Height * 100 / 1000));
                Ui.Choose(zoom, "Fit Width");
                form.Width -= 100;
                Application.DoEvents();
                assertZoom("Fit Width", view.Width * 100 / 2000);
            });
        }

        [Fact]
        public void AZoomFactorThatIsNoNumberOrOutOfRangeIsRefused()
        {
            string png = Ui.Image("small.png", "-size 200x100 xc:orange");
            Ui.Run(form =>
            {
                Ui.Load(form, png);
                ToolStripComboBox zoom = Ui.Item<ToolStripComboBox>(form, "m_mnuZoomCurrent");
                Assert.Equal(new[] { "The zoom factor must be a number.", "Zoom" }, Ui.Message(() => Ui.Enter(zoom, "abc")));
                Assert.Equal("The zoom factor must be from 10% to 2000%.", Ui.Message(() => Ui.Enter(zoom, "5"))[0]);
                Assert.Equal("The zoom factor must be from 10% to 2000%.", Ui.Message(() => Ui.Enter(zoom, "2500"))[0]);
                Assert.Equal(100, Ui.View(form).Zoom.Factor);
            });
        }

        [Fact]
        public void AZoomRectangleZoomsInPanDragsTheImageAndTheWheelScrolls()
        {
            string png = Ui.Image("large.png", "-size 2000x1500 xc:orange");
            Ui.Run(form =>
            {
                Ui.Load(form, png);
                THB.THBView view = Ui.View(form);
                ToolStripButton pan = Ui.Item<ToolStripButton>(form, "m_mnuPan");

                double factor = view.Zoom.Factor * Math.Min(view.ClientSize.Width / 100d, view.ClientSize.Height / 50d);
                Drag(view, new Point(10, 10), new Point(110, 60));
                Assert.Equal(factor, view.Zoom.Factor, 6);
                Assert.Equal(Math.Round(factor, 2) + "%", Ui.Item<ToolStripItem>(form, "m_mnuZoomCurrent").Text);

                Ui.Click(form, "m_mnuPan");
                Assert.True(pan.Checked);
                Point scrolled = view.AutoScrollPosition;
                Drag(view, new Point(200, 200), new Point(100, 150));
                Assert.Equal(new Point(scrolled.X - 100, scrolled.Y - 50), view.AutoScrollPosition);

                Ui.Mouse(view, "OnMouseWheel", MouseButtons.None, 10, 10, -120);
                Assert.Equal(scrolled.Y - 110, view.AutoScrollPosition.Y);
                Ui.Mouse(view, "OnMouseWheel", MouseButtons.None, 10, 10, 120);
                Assert.Equal(scrolled.Y - 50, view.AutoScrollPosition.Y);

                Ui.Mouse(view, "OnMouseDown", MouseButtons.Right, 10, 10);
                Ui.Mouse(view, "OnMouseUp", MouseButtons.Right, 10, 10);
                Assert.False(pan.Checked);
                Drag(view, new Point(10, 10), new Point(110, 60));
                Assert.True(view.Zoom.Factor > factor);
            });
        }

        [Fact]
        public void RotateTurnsTheImageAndItsFileAndTellsTheHost()
        {
            string tiff = Ui.Image("pages.tif", "( -size 60x40 xc:red xc:lime xc:blue ) -fill black -draw \"rectangle 0,0 9,9\" -depth 8 -units PixelsPerInch -density 96");
            string png = Ui.Image("one.png", "-size 60x40 xc:red -fill black -draw \"rectangle 0,0 9,9\"");
            string pdf = System.IO.Path.ChangeExtension(png, ".pdf");
            Ui.Tool("img2pdf", "-o \"" + pdf + "\" \"" + png + "\" \"" + png + "\"");
            Ui.Run(form =>
            {
                string modified = null;
                Ui.Viewer(form).ImageModified += (sender, path) => modified = path;
                foreach (string path in new[] { tiff, png })
                {
                    Ui.Load(form, path);
                    Ui.Click(form, "m_mnuRotate");
                    Assert.Equal(path, modified);
                    Assert.Equal(Color.Black.ToArgb(), Ui.Painted(Ui.View(form), 59, 39).ToArgb());
                }
                Assert.Equal("TIFF RLE 3", Ui.Tool("identify", "-format \"%m %C %n\\n\" \"" + tiff + "\"").Split('\n')[0]);
                for (int frame = 0; frame < 3; frame++)
                {
                    Assert.Equal("0,0,0", Ui.Pixel(tiff, frame, 59, 39));
                    Assert.NotEqual("0,0,0", Ui.Pixel(tiff, frame, 0, 0));
                }
                Assert.Equal("PNG 0,0,0", Ui.Tool("identify", "-format %m \"" + png + "\"") + " " + Ui.Pixel(png, 0, 59, 39));

                // every page of a PDF is turned and kept
                Ui.Load(form, pdf);
                Ui.Click(form, "m_mnuRotate");
                Ui.Click(form, "m_mnuPgNext");
                Assert.Equal("2 of 2", Ui.Item<ToolStripItem>(form, "m_mnuPgCurrent").Text);
                Assert.True(Ui.Painted(Ui.View(form), 55, 35).GetBrightness() < 0.2);
            });
        }

        [Fact]
        public void RotateOfAFileThatIsGoneShowsTheError()
        {
            string png = Ui.Image("gone.png", "-size 60x40 xc:red");
            Ui.Run(form =>
            {
                Ui.Load(form, png);
                System.IO.File.Delete(png);
                Assert.Equal("Error", Ui.Message(() => Ui.Click(form, "m_mnuRotate"))[1]);
            });
        }

        [Fact]
        public void LoadRewritesAFileAtTheScreenResolution()
        {
            string jpeg = Ui.Image("gray.jpg", "-size 60x40 xc:gray50 -colorspace Gray -units PixelsPerInch -density 72");
            string tiff = Ui.Image("pages.tif", "-size 60x40 xc:red xc:blue -depth 8 -units PixelsPerInch -density 150");
            Ui.Run(form =>
            {
                foreach (string path in new[] { jpeg, tiff })
                {
                    Ui.Load(form, path);
                    Assert.Equal("Resolution: 96x96", Ui.Item<ToolStripItem>(form, "m_statusDPI").Text);
                }
            });
            Assert.Equal("96x96 Gray", Ui.Tool("identify", "-units PixelsPerInch -format \"%xx%y %[colorspace]\" \"" + jpeg + "\""));
            Assert.Equal("96x96;96x96;", Ui.Tool("identify", "-units PixelsPerInch -format \"%xx%y;\" \"" + tiff + "\""));
        }

        private static void Drag(Control view, Point from, Point to)
        {
            Ui.Mouse(view, "OnMouseDown", MouseButtons.Left, from.X, from.Y);
            Ui.Mouse(view, "OnMouseMove", MouseButtons.Left, to.X, to.Y);
            Ui.Mouse(view, "OnMouseUp", MouseButtons.Left, to.X, to.Y);
        }
    }
}
