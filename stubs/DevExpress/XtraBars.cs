// Stand-in for the DevExpress bars (XtraBars) that ctrlImageViewer uses: a bar is a tool strip in the
// dock control of its side, and each bar item is a tool strip item. Only the members the viewer names.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility
    {
        Always,
        Never
    }

    public enum BarButtonStyle
    {
        Default,
        Check
    }

    public enum BarCanDockStyle
    {
        Top,
        Bottom
    }

    public enum BarDockStyle
    {
        Top,
        Bottom
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container.Add(this);
        }

        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarManagerCategory> Categories { get; } = new List<BarManagerCategory>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public Font DockWindowTabFont { get; set; }
        public Control Form { get; set; }
        public ImageList Images { get; set; }
        public int MaxItemId { get; set; }
        public Bar StatusBar { get; set; }
        public ToolTipController ToolTipController { get; set; }

        public void BeginInit()
        {
        }

        // puts every bar, with the items it links, into the dock control of its side
        public void EndInit()
        {
            foreach (Bar bar in Bars)
            {
                ToolStrip toolStrip = bar.m_toolStrip;
                toolStrip.ImageList = Images;
                if (bar.Appearance.Options.UseBackColor)
                    toolStrip.BackColor = bar.Appearance.BackColor;
                foreach (LinkPersistInfo link in bar.LinksPersistInfo)
                {
                    if (link.BeginGroup)
                        toolStrip.Items.Add(new ToolStripSeparator());
                    toolStrip.Items.Add(link.Item.m_item);
                }
                DockStyle side = (DockStyle)Enum.Parse(typeof(DockStyle), bar.DockStyle.ToString());
                DockControls.Find(dockControl => dockControl.Dock == side).Controls.Add(toolStrip);
            }
        }
    }

    public class BarManagerCategory
    {
        public BarManagerCategory(string name, Guid guid)
        {
            Name = name;
            Guid = guid;
        }

        public string Name { get; }
        public Guid Guid { get; }
    }

    public class BarDockControl : Panel
    {
        public BarDockControl()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
    }

    public class Bar
    {
        internal readonly ToolStrip m_toolStrip = new ToolStrip { Dock = System.Windows.Forms.DockStyle.Top };

        public BarAppearance Appearance { get; } = new BarAppearance();
        public BarOptions OptionsBar { get; } = new BarOptions();
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public string BarName { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }

        public string Text
        {
            get { return m_toolStrip.Text; }
            set { m_toolStrip.Text = value; }
        }

        public bool Visible
        {
            get { return m_toolStrip.Visible; }
            set { m_toolStrip.Visible = value; }
        }
    }

    public class BarAppearance
    {
        public Color BackColor { get; set; }
        public BarAppearanceOptions Options { get; } = new BarAppearanceOptions();
    }

    public class BarAppearanceOptions
    {
        public bool UseBackColor { get; set; }
    }

    public class BarOptions
    {
        public bool UseWholeRow { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
            : this(item, false)
        {
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class BarItem
    {
        internal ToolStripItem m_item;

        protected BarItem(ToolStripItem item)
        {
            m_item = item;
        }

        public Guid CategoryGuid { get; set; }
        public int Id { get; set; }

        public string Name
        {
            get { return m_item.Name; }
            set { m_item.Name = value; }
        }

        public string Caption
        {
            get { return m_item.Text; }
            set { m_item.Text = value; }
        }

        public string Hint
        {
            get { return m_item.ToolTipText; }
            set { m_item.ToolTipText = value; }
        }

        public bool Enabled
        {
            get { return m_item.Enabled; }
            set { m_item.Enabled = value; }
        }

        public BarItemVisibility Visibility
        {
            get { return m_item.Available ? BarItemVisibility.Always : BarItemVisibility.Never; }
            set { m_item.Available = value == BarItemVisibility.Always; }
        }

        public int ImageIndex
        {
            get { return m_item.ImageIndex; }
            set { m_item.ImageIndex = value; }
        }
    }

    public class BarButtonItem : BarItem
    {
        public event ItemClickEventHandler ItemClick;

        public BarButtonItem()
            : base(new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText })
        {
            m_item.Click += delegate
            {
                if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this));
            };
        }

        public BarButtonStyle ButtonStyle
        {
            get { return Button.CheckOnClick ? BarButtonStyle.Check : BarButtonStyle.Default; }
            set { Button.CheckOnClick = value == BarButtonStyle.Check; }
        }

        public bool Down
        {
            get { return Button.Checked; }
            set { Button.Checked = value; }
        }

        private ToolStripButton Button
        {
            get { return (ToolStripButton)m_item; }
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItem()
            : base(new ToolStripLabel())
        {
        }

        public StringAlignment TextAlignment
        {
            get { return m_item.TextAlign == ContentAlignment.MiddleLeft ? StringAlignment.Near : m_item.TextAlign == ContentAlignment.MiddleRight ? StringAlignment.Far : StringAlignment.Center; }
            set { m_item.TextAlign = value == StringAlignment.Near ? ContentAlignment.MiddleLeft : value == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter; }
        }
    }

    // An edit item shows its EditValue as text in the editor of its repository item: choosing an entry of a
    // combo box's list sets EditValue to that entry, Enter sets it to the typed string.
    public class BarEditItem : BarItem
    {
        private RepositoryItem m_edit;
        private object m_editValue;
        private bool m_isShowingValue;

        public event EventHandler EditValueChanged;

        public BarEditItem()
            : base(new ToolStripLabel())
        {
        }

        public RepositoryItem Edit
        {
            get { return m_edit; }
            set
            {
                m_edit = value;
                ToolStripControlHost editor = value.CreateBarEditor();
                editor.Name = m_item.Name;
                editor.ToolTipText = m_item.ToolTipText;
                m_item = editor;
                editor.KeyDown += delegate(object sender, KeyEventArgs e)
                {
                    if (e.KeyCode == Keys.Enter) EditValue = editor.Text;
                };
                ToolStripComboBox comboBox = editor as ToolStripComboBox;
                if (comboBox != null)
                    comboBox.SelectedIndexChanged += delegate
                    {
                        if (!m_isShowingValue && comboBox.SelectedItem != null) EditValue = comboBox.SelectedItem;
                    };
            }
        }

        public int Width
        {
            get { return m_item.Width; }
            set
            {
                BarTextBox textBox = m_item as BarTextBox;
                if (textBox != null)
                    textBox.m_width = value;
                else
                {
                    m_item.AutoSize = false;
                    m_item.Width = value;
                }
            }
        }

        public object EditValue
        {
            get { return m_editValue; }
            set
            {
                if (Equals(m_editValue, value)) return;
                m_editValue = value;
                m_isShowingValue = true;
                try
                {
                    m_item.Text = value == null ? "" : value.ToString();
                }
                finally
                {
                    m_isShowingValue = false;
                }
                if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
            }
        }
    }
}
