using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Library.ImageViewer;
using PELDEBEX.Library.ImageViewer.Test;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageViewer.Tests
{
    // Drives the program as a person does: Form1 shown on a UI thread of its own, its boxes and buttons,
    // the viewer's tool strip items and mouse events on the view.
    internal static class Ui
    {
        public static void Run(Action<Form1> test)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (Form1 form = new Form1())
                    {
                        form.Show();
                        Application.DoEvents();
                        test(form);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static ctrlImageViewer Viewer(Control form)
        {
            return Find<ctrlImageViewer>(form, "ctrlImageViewer");
        }

        public static THB.THBView View(Control form)
        {
            return Find<THB.THBView>(form, "m_thbImgViewer");
        }

        public static T Item<T>(Control parent, string name) where T : ToolStripItem
        {
            return (T)Descendants(parent).OfType<ToolStrip>().SelectMany(toolStrip => toolStrip.Items.Cast<ToolStripItem>()).Single(item => item.Name == name);
        }

        public static void Load(Form1 form, string path)
        {
            Find<TextBox>(form, "m_txtImagePath").Text = path;
            Find<Button>(form, "m_cmdLoad").PerformClick();
            Application.DoEvents();
        }

        // chooses the entry of the combo box's list that reads so
        public static void Choose(ToolStripComboBox comboBox, string entry)
        {
            comboBox.SelectedIndex = comboBox.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf(entry);
            Application.DoEvents();
        }

        public static void Click(Control parent, string name)
        {
            Item<ToolStripItem>(parent, name).PerformClick();
            Application.DoEvents();
        }

        // the colour of the view's pixel, as it is painted
        public static Color Painted(Control view, int x, int y)
        {
            using (Bitmap bitmap = new Bitmap(view.Width, view.Height))
            {
                view.DrawToBitmap(bitmap, new Rectangle(0, 0, view.Width, view.Height));
                return bitmap.GetPixel(x, y);
            }
        }

        // types into an edit item of the tool strip and presses Enter
        public static void Enter(ToolStripControlHost editor, string text)
        {
            editor.Text = text;
            Raise(editor.Control, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        }

        public static void Mouse(Control control, string onEvent, MouseButtons button, int x, int y, int delta = 0)
        {
            Raise(control, onEvent, new MouseEventArgs(button, 1, x, y, delta));
        }

        // the text and caption of the message box that the action shows, which is then closed
        public static string[] Message(Action action)
        {
            string[] message = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "MessageBoxForm");
                    if (box == null) return;
                    timer.Stop();
                    message = new[] { (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box), box.Text };
                    box.Close();
                };
                timer.Start();
                action();
            }
            Assert.NotNull(message);
            return message;
        }

        // an image file made by ImageMagick's convert with these arguments
        public static string Image(string name, string arguments)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ImageViewer.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            Tool("convert", arguments + " \"" + path + "\"");
            return path;
        }

        // the colour of a pixel of a frame of a file, as "r,g,b"
        public static string Pixel(string path, int frame, int x, int y)
        {
            string p = "p{" + x + "," + y + "}";
            return Tool("convert", string.Format("\"{0}[{1}]\" -format \"%[fx:round(255*{2}.r)],%[fx:round(255*{2}.g)],%[fx:round(255*{2}.b)]\" info:", path, frame, p));
        }

        public static string Tool(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output.Trim();
            }
        }

        private static void Raise(Control control, string onEvent, EventArgs e)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
