// Stand-in for the THB imaging SDK's image object, with only the types and members ctrlImageViewer uses.
// The pixels of a frame are held in a System.Drawing bitmap; files are read and written through Debian's
// ImageMagick (identify, convert), PDF pages are read with poppler-utils (pdfinfo, pdftoppm) and written
// with img2pdf, since libgdiplus neither keeps the resolution of a file nor writes a multi-page TIFF.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace THB
{
    public enum thbImgFormat
    {
        thbLoadWithoutConversion,
        thbWindowsBitmap,
        thbTiff,
        thbJpegJFIF,
        thbPng,
        thbTarga,
        thbPcx,
        thbAdobePhotoShop,
        thbGif,
        thbPdf
    }

    public enum thbBitsPerPixel
    {
        thb1BitBlackWhite,
        thb4Bits16Colors,
        thb8BitsGrayScale,
        thb24BitsColors
    }

    public enum thbTIFFCompression
    {
        thbTIFFPackBits
    }

    // A handle on a THB object; disposing it releases the handle only.
    public class THBObject : IDisposable
    {
        internal object m_owner;

        internal THBObject(object owner)
        {
            m_owner = owner;
        }

        public void Dispose()
        {
            m_owner = null;
        }
    }

    public class THBViewLayer : THBObject
    {
        internal THBViewLayer(THBImageEdit image)
            : base(image)
        {
        }

        public string Name { get; set; }

        internal THBImageEdit Image
        {
            get { return (THBImageEdit)m_owner; }
        }
    }

    public class THBArrayObject : IDisposable
    {
        internal THBImageEdit[] m_images = new THBImageEdit[0];

        public void SetSize(int size)
        {
            Array.Resize(ref m_images, size);
        }

        public void SetAt(int index, THBObject thbObject)
        {
            m_images[index] = (THBImageEdit)thbObject.m_owner;
        }

        public void Dispose()
        {
            m_images = new THBImageEdit[0];
        }
    }

    public class THBFileFormatSettings
    {
        internal bool m_jpgGrayscale;
        internal int m_magDpi = 72;
        internal thbTIFFCompression? m_tiffCompression;

        public void SetJPGGrayscale(bool grayscale)
        {
            m_jpgGrayscale = grayscale;
        }

        // the resolution PDF pages are rendered at
        public void SetMagDPI(int dpi)
        {
            m_magDpi = dpi;
        }

        public void SetTIFFCompression(thbTIFFCompression compression)
        {
            m_tiffCompression = compression;
        }
    }

    public class THBImageProcessing
    {
        private readonly THBImageEdit m_image;

        internal THBImageProcessing(THBImageEdit image)
        {
            m_image = image;
        }

        public void MirrorHorizontal()
        {
            Mirror(new Point(m_image.GetWidth(), 0), Point.Empty, new Point(m_image.GetWidth(), m_image.GetHeight()));
        }

        public void MirrorVertical()
        {
            Mirror(new Point(0, m_image.GetHeight()), new Point(m_image.GetWidth(), m_image.GetHeight()), Point.Empty);
        }

        // draws the pixels anew with their upper-left, upper-right and lower-left corners at these points
        // (libgdiplus's RotateFlip leaves them as they are for a flip alone)
        private void Mirror(params Point[] corners)
        {
            Bitmap mirrored = new Bitmap(m_image.GetWidth(), m_image.GetHeight());
            using (Graphics graphics = Graphics.FromImage(mirrored))
            {
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.DrawImage(m_image.m_bitmap, corners);
            }
            m_image.m_bitmap.Dispose();
            m_image.m_bitmap = mirrored;
        }
    }

    public class THBImageEdit : IDisposable
    {
        internal Bitmap m_bitmap;
        internal string m_path;
        internal thbImgFormat m_loadFormat;
        internal int m_frameIndex;
        private int m_dpiX, m_dpiY;
        private thbBitsPerPixel m_bitsPerPixel;

        public THBImageEdit()
        {
            FileFormatSettings = new THBFileFormatSettings();
            ImageProcessing = new THBImageProcessing(this);
        }

        public THBFileFormatSettings FileFormatSettings { get; }
        public THBImageProcessing ImageProcessing { get; }

        public THBObject InterfaceITHBObject
        {
            get { return new THBObject(this); }
        }

        public THBViewLayer InterfaceITHBViewLayer
        {
            get { return new THBViewLayer(this); }
        }

        // Import and export plug-ins (THBMag for PDF) are not needed: the stand-in reads PDF with poppler-utils.
        public void ImportExportDllAdd(string dllPath, string licenseKey)
        {
        }

        public void SetFrameIndex(int frameIndex)
        {
            m_frameIndex = frameIndex;
        }

        public int GetFrameCount(string path)
        {
            if (IsPdf(path))
            {
                string info = Encoding.UTF8.GetString(Run("pdfinfo", Quote(path)));
                string pages = info.Split('\n').First(line => line.StartsWith("Pages:"));
                return int.Parse(pages.Substring(6).Trim());
            }
            return int.Parse(Encoding.UTF8.GetString(Run("identify", "-ping -format \"%n\\n\" " + Quote(path))).Split('\n')[0]);
        }

        public void LoadPictureFromFile(string path, thbImgFormat format)
        {
            Bitmap bitmap;
            if (IsPdf(path))
            {
                bitmap = ReadBitmap(Run("pdftoppm", string.Format("-f {0} -l {0} -r {1} -png {2}", m_frameIndex + 1, FileFormatSettings.m_magDpi, Quote(path))));
                m_dpiX = m_dpiY = FileFormatSettings.m_magDpi;
                m_bitsPerPixel = thbBitsPerPixel.thb24BitsColors;
            }
            else
            {
                string frame = Quote((format == thbImgFormat.thbLoadWithoutConversion ? "" : Coder(format, path) + ":") + path + "[" + m_frameIndex + "]");
                string[] info = Encoding.UTF8.GetString(Run("identify", "-units PixelsPerInch -format \"%x %y %z %[colorspace] %r\" " + frame)).Split(' ');
                m_dpiX = (int)Math.Round(double.Parse(info[0], CultureInfo.InvariantCulture));
                m_dpiY = (int)Math.Round(double.Parse(info[1], CultureInfo.InvariantCulture));
                int depth = int.Parse(info[2]);
                if (info[3] == "Gray")
                    m_bitsPerPixel = depth == 1 ? thbBitsPerPixel.thb1BitBlackWhite : thbBitsPerPixel.thb8BitsGrayScale;
                else
                    m_bitsPerPixel = info[4] == "PseudoClass" && depth <= 4 ? thbBitsPerPixel.thb4Bits16Colors : thbBitsPerPixel.thb24BitsColors;
                bitmap = ReadBitmap(Run("convert", frame + " -background white -alpha remove -alpha off PNG24:-"));
            }
            if (m_bitmap != null) m_bitmap.Dispose();
            m_bitmap = bitmap;
            m_path = path;
            m_loadFormat = format;
        }

        public int GetWidth()
        {
            return m_bitmap.Width;
        }

        public int GetHeight()
        {
            return m_bitmap.Height;
        }

        public int GetDPI_X()
        {
            return m_dpiX;
        }

        public int GetDPI_Y()
        {
            return m_dpiY;
        }

        public void SetDPI_X(int dpi)
        {
            m_dpiX = dpi;
        }

        public void SetDPI_Y(int dpi)
        {
            m_dpiY = dpi;
        }

        public thbBitsPerPixel GetBitsPerPixel()
        {
            return m_bitsPerPixel;
        }

        public void SavePictureToFile(string path, thbImgFormat format)
        {
            SavePictures(new[] { this }, path, format);
        }

        // writes every image of the array as a page of one new file (the viewer never appends)
        public void SavePictureMultiToFile(THBArrayObject images, string path, thbImgFormat format, bool append)
        {
            SavePictures(images.m_images, path, format);
        }

        public void Dispose()
        {
            if (m_bitmap != null) m_bitmap.Dispose();
            m_bitmap = null;
        }

        // Each page is written to a file of its own, with its resolution and bit depth (a PDF page as a PNG),
        // and the pages are then joined into the file asked for.
        private void SavePictures(IList<THBImageEdit> images, string path, thbImgFormat format)
        {
            string coder = format == thbImgFormat.thbPdf ? "PNG" : Coder(format, path);
            string compression = coder == "TIFF" ? " -compress " + (FileFormatSettings.m_tiffCompression == thbTIFFCompression.thbTIFFPackBits ? "RLE" : "None") : "";
            List<string> temporaryFiles = new List<string>();
            List<string> pages = new List<string>();
            try
            {
                foreach (THBImageEdit image in images)
                {
                    string type = "TrueColor -depth 8";
                    if (image.m_bitsPerPixel == thbBitsPerPixel.thb1BitBlackWhite)
                        type = "Bilevel -depth 1";
                    else if (image.m_bitsPerPixel == thbBitsPerPixel.thb8BitsGrayScale && (coder != "JPEG" || FileFormatSettings.m_jpgGrayscale))
                        type = "Grayscale -depth 8";

                    string pixels = Path.GetTempFileName();
                    string page = Path.GetTempFileName();
                    temporaryFiles.Add(pixels);
                    temporaryFiles.Add(page);
                    pages.Add(Quote(page));
                    image.m_bitmap.Save(pixels, ImageFormat.Png);
                    Run("convert", string.Format("{0} -alpha off -units PixelsPerInch -density {1}x{2} -type {3}{4} {5}", Quote(pixels), image.m_dpiX, image.m_dpiY, type, compression, Quote(coder + ":" + page)));
                }

                if (format == thbImgFormat.thbPdf)
                    Run("img2pdf", "-o " + Quote(path) + " " + string.Join(" ", pages));
                else if (pages.Count == 1)
                    File.Copy(temporaryFiles[1], path, true);
                else
                    Run("convert", string.Join(" ", pages) + compression + " " + Quote(coder + ":" + path));
            }
            finally
            {
                foreach (string temporaryFile in temporaryFiles)
                    File.Delete(temporaryFile);
            }
        }

        private static string Coder(thbImgFormat format, string path)
        {
            switch (format)
            {
                case thbImgFormat.thbWindowsBitmap: return "BMP";
                case thbImgFormat.thbTiff: return "TIFF";
                case thbImgFormat.thbJpegJFIF: return "JPEG";
                case thbImgFormat.thbPng: return "PNG";
                case thbImgFormat.thbTarga: return "TGA";
                case thbImgFormat.thbPcx: return "PCX";
                case thbImgFormat.thbAdobePhotoShop: return "PSD";
                case thbImgFormat.thbGif: return "GIF";
                default: return Path.GetExtension(path).TrimStart('.').ToUpperInvariant();
            }
        }

        private static bool IsPdf(string path)
        {
            byte[] head = new byte[4];
            using (FileStream file = File.OpenRead(path))
                file.Read(head, 0, head.Length);
            return Encoding.ASCII.GetString(head) == "%PDF";
        }

        private static Bitmap ReadBitmap(byte[] png)
        {
            using (MemoryStream stream = new MemoryStream(png))
            using (Bitmap bitmap = new Bitmap(stream))
                return new Bitmap(bitmap);
        }

        private static string Quote(string argument)
        {
            return "\"" + argument + "\"";
        }

        // runs one of Debian's image tools and gives what it writes to standard output
        private static byte[] Run(string program, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(startInfo))
            {
                Task<string> error = process.StandardError.ReadToEndAsync();
                MemoryStream output = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException(program + ": " + error.Result.Trim());
                return output.ToArray();
            }
        }
    }
}
