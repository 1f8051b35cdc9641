// Stand-in for the THB imaging SDK's view control, with only the members ctrlImageViewer uses: it paints
// the image of its layer at Zoom.Factor percent, with scroll bars, and runs the pan and zoom rectangle
// commands with the left mouse button; a right click ends the running command.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace THB
{
    public enum thbCommand
    {
        thbPan,
        thbZoomROI
    }

    public class THBView : ScrollableControl
    {
        // the largest zoom factor, as the viewer's own
        private const double c_maxFactor = 2000;

        private thbCommand m_command = thbCommand.thbZoomROI;
        private bool m_isDragging;
        private Point m_dragStart, m_dragEnd, m_scrollStart;

        public event Action EventZoomFactorChanged;
        public new event MouseEventHandler MouseWheel;

        public THBView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Scroll = new THBViewScroll(this);
            Layers = new THBViewLayers(this);
            Zoom = new THBViewZoom(this);
            PageNavigation = new THBViewPageNavigation(this);
            Commands = new THBViewCommands(this);
        }

        public new THBViewScroll Scroll { get; }
        public THBViewStyle Style { get; } = new THBViewStyle();
        public THBViewOption PopupMenu { get; } = new THBViewOption();
        public THBViewOption MagnificationWindow { get; } = new THBViewOption();
        public THBViewLayers Layers { get; }
        public THBViewZoom Zoom { get; }
        public THBViewPageNavigation PageNavigation { get; }
        public THBViewCommands Commands { get; }

        public THBObject InterfaceITHBObject
        {
            get { return new THBObject(this); }
        }

        internal THBImageEdit Image
        {
            get { return Layers.m_layers.Count == 0 ? null : Layers.m_layers[0].Image; }
        }

        public void Redraw()
        {
            THBImageEdit image = Image;
            double scale = Zoom.Factor / 100;
            AutoScrollMinSize = image == null || image.m_bitmap == null ? Size.Empty : new Size((int)(image.GetWidth() * scale), (int)(image.GetHeight() * scale));
            Invalidate();
        }

        internal void StartCommand(thbCommand command)
        {
            m_command = command;
        }

        internal void ScrollBy(int dy)
        {
            AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + dy);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            THBImageEdit image = Image;
            if (image == null || image.m_bitmap == null) return;

            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            e.Graphics.DrawImage(image.m_bitmap, new Rectangle(AutoScrollPosition, AutoScrollMinSize));
            if (m_isDragging && m_command == thbCommand.thbZoomROI)
            {
                using (Pen pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash })
                    e.Graphics.DrawRectangle(pen, DragRectangle());
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                m_command = thbCommand.thbZoomROI;
            else if (e.Button == MouseButtons.Left)
            {
                m_isDragging = true;
                m_dragStart = m_dragEnd = e.Location;
                m_scrollStart = AutoScrollPosition;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_isDragging) return;

            m_dragEnd = e.Location;
            if (m_command == thbCommand.thbPan)
                AutoScrollPosition = new Point(-m_scrollStart.X - (e.X - m_dragStart.X), -m_scrollStart.Y - (e.Y - m_dragStart.Y));
            else
                Invalidate();
        }

        // the zoom rectangle zooms so that the part of the image it covers fills the view
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!m_isDragging) return;

            m_isDragging = false;
            Rectangle rectangle = DragRectangle();
            Invalidate();
            if (m_command != thbCommand.thbZoomROI || rectangle.Width < 4 || rectangle.Height < 4) return;

            double scale = Zoom.Factor / 100;
            double x = (rectangle.X - AutoScrollPosition.X) / scale;
            double y = (rectangle.Y - AutoScrollPosition.Y) / scale;
            double factor = Zoom.Factor * Math.Min((double)ClientSize.Width / rectangle.Width, (double)ClientSize.Height / rectangle.Height);
            Zoom.Factor = Math.Min(factor, c_maxFactor);
            scale = Zoom.Factor / 100;
            AutoScrollPosition = new Point((int)(x * scale), (int)(y * scale));
            if (EventZoomFactorChanged != null) EventZoomFactorChanged();
        }

        // the wheel only raises the event: the view's host scrolls with Scroll.Up and Scroll.Down
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (MouseWheel != null) MouseWheel(this, e);
        }

        private Rectangle DragRectangle()
        {
            return Rectangle.FromLTRB(Math.Min(m_dragStart.X, m_dragEnd.X), Math.Min(m_dragStart.Y, m_dragEnd.Y),
                Math.Max(m_dragStart.X, m_dragEnd.X), Math.Max(m_dragStart.Y, m_dragEnd.Y));
        }
    }

    public class THBViewOption
    {
        public bool Enabled { get; set; }
    }

    public class THBViewStyle
    {
        public THBViewScrollBarStyle ScrollBar { get; } = new THBViewScrollBarStyle();
    }

    // The stand-in's scroll bars always move the image while the thumb is dragged.
    public class THBViewScrollBarStyle
    {
        public bool ScrollWithPreview { get; private set; }

        public void SetScrollWithPreview(bool withPreview)
        {
            ScrollWithPreview = withPreview;
        }
    }

    public class THBViewScroll
    {
        private readonly THBView m_view;

        internal THBViewScroll(THBView view)
        {
            m_view = view;
        }

        public bool Enabled
        {
            get { return m_view.AutoScroll; }
            set { m_view.AutoScroll = value; }
        }

        // pixels a step of Up or Down scrolls
        public int Speed { get; set; } = 20;

        public void Up()
        {
            m_view.ScrollBy(-Speed);
        }

        public void Down()
        {
            m_view.ScrollBy(Speed);
        }
    }

    public class THBViewLayers
    {
        private readonly THBView m_view;
        internal readonly List<THBViewLayer> m_layers = new List<THBViewLayer>();

        internal THBViewLayers(THBView view)
        {
            m_view = view;
        }

        // the view keeps a handle of its own on the layer's image
        public void ClearAndAdd(THBViewLayer layer)
        {
            m_layers.Clear();
            m_layers.Add(new THBViewLayer(layer.Image) { Name = layer.Name });
            m_view.Redraw();
        }

        public void Clear()
        {
            m_layers.Clear();
            m_view.Redraw();
        }
    }

    public class THBViewZoom
    {
        private readonly THBView m_view;
        private double m_factor = 100;

        internal THBViewZoom(THBView view)
        {
            m_view = view;
        }

        // in percent; setting it redraws the view and raises no event
        public double Factor
        {
            get { return m_factor; }
            set
            {
                m_factor = value;
                m_view.Redraw();
            }
        }
    }

    // shows another page of the layer's file
    public class THBViewPageNavigation
    {
        private readonly THBView m_view;

        internal THBViewPageNavigation(THBView view)
        {
            m_view = view;
        }

        public void FirstPage()
        {
            GotoPage(0);
        }

        public void PreviousPage()
        {
            GotoPage(m_view.Image.m_frameIndex - 1);
        }

        public void NextPage()
        {
            GotoPage(m_view.Image.m_frameIndex + 1);
        }

        public void LastPage()
        {
            GotoPage(m_view.Image.GetFrameCount(m_view.Image.m_path) - 1);
        }

        public void GotoPage(int pageIndex)
        {
            THBImageEdit image = m_view.Image;
            image.SetFrameIndex(pageIndex);
            image.LoadPictureFromFile(image.m_path, image.m_loadFormat);
            m_view.AutoScrollPosition = Point.Empty;
            m_view.Redraw();
        }
    }

    public class THBViewCommands
    {
        private readonly THBView m_view;

        internal THBViewCommands(THBView view)
        {
            m_view = view;
        }

        public void Start(thbCommand command)
        {
            m_view.StartCommand(command);
        }
    }
}
