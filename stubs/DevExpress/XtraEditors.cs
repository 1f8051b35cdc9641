// Stand-in for the DevExpress editors (XtraEditors, Repository, Controls, Utils) that Form1 and
// ctrlImageViewer use: plain Windows Forms controls with only the members those callers name.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SimpleButton : Button
    {
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit { m_textBox = this };
        }

        public RepositoryItemTextEdit Properties { get; }
    }

    public class ProgressBarControl : ProgressBar
    {
        public ProgressBarControl()
        {
            Properties = new RepositoryItemProgressBar { m_progressBar = this };
        }

        public RepositoryItemProgressBar Properties { get; }

        public object EditValue
        {
            get { return Value; }
            set { Value = System.Convert.ToInt32(value); }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        // the tool strip editor that a bar edit item shows for this repository item
        internal virtual ToolStripControlHost CreateBarEditor()
        {
            return new BarTextBox();
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        internal TextBox m_textBox;

        public bool ReadOnly
        {
            get { return m_textBox.ReadOnly; }
            set { m_textBox.ReadOnly = value; }
        }

        internal override ToolStripControlHost CreateBarEditor()
        {
            BarTextBox textBox = new BarTextBox();
            m_textBox = textBox.TextBox;
            return textBox;
        }
    }

    // Mono sizes a tool strip text box to its text when the strip is laid out: this one keeps its width.
    internal class BarTextBox : ToolStripTextBox
    {
        internal int m_width = 100;

        public override Size GetPreferredSize(Size constrainingSize)
        {
            return new Size(m_width, base.GetPreferredSize(constrainingSize).Height);
        }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ToolStripComboBox m_comboBox = new ToolStripComboBox();

        public ComboBox.ObjectCollection Items
        {
            get { return m_comboBox.Items; }
        }

        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        public int DropDownRows
        {
            get { return m_comboBox.MaxDropDownItems; }
            set { m_comboBox.MaxDropDownItems = value; }
        }

        internal override ToolStripControlHost CreateBarEditor()
        {
            return m_comboBox;
        }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        internal ProgressBar m_progressBar;

        public int Minimum
        {
            get { return m_progressBar.Minimum; }
            set { m_progressBar.Minimum = value; }
        }

        public int Maximum
        {
            get { return m_progressBar.Maximum; }
            set { m_progressBar.Maximum = value; }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Combo
    }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; }
    }
}

namespace DevExpress.Utils
{
    public class ToolTipController : Component
    {
        public ToolTipController(IContainer container)
        {
            container.Add(this);
        }
    }
}
