using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace BrowseList
{
    public partial class BrowseList
    {
        private BrowseList.ItemChangedEventHandler ItemChangedEvent;

        public event BrowseList.ItemChangedEventHandler ItemChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ItemChangedEvent = (BrowseList.ItemChangedEventHandler)System.Delegate.Combine(ItemChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ItemChangedEvent = (BrowseList.ItemChangedEventHandler)System.Delegate.Remove(ItemChangedEvent, value);
            }
        }

        private BrowseList.ItemRemovedEventHandler ItemRemovedEvent;

        public event BrowseList.ItemRemovedEventHandler ItemRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ItemRemovedEvent = (BrowseList.ItemRemovedEventHandler)System.Delegate.Combine(ItemRemovedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ItemRemovedEvent = (BrowseList.ItemRemovedEventHandler)System.Delegate.Remove(ItemRemovedEvent, value);
            }
        }

        private BrowseList.ClickEventHandler ClickEvent;

        public event BrowseList.ClickEventHandler Click
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ClickEvent = (BrowseList.ClickEventHandler)System.Delegate.Combine(ClickEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ClickEvent = (BrowseList.ClickEventHandler)System.Delegate.Remove(ClickEvent, value);
            }
        }

        private BrowseList.SelectedIndexChangedEventHandler SelectedIndexChangedEvent;

        public event BrowseList.SelectedIndexChangedEventHandler SelectedIndexChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                SelectedIndexChangedEvent = (BrowseList.SelectedIndexChangedEventHandler)System.Delegate.Combine(SelectedIndexChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                SelectedIndexChangedEvent = (BrowseList.SelectedIndexChangedEventHandler)System.Delegate.Remove(SelectedIndexChangedEvent, value);
            }
        }

        private BrowseList.SelectedValueChangedEventHandler SelectedValueChangedEvent;

        public event BrowseList.SelectedValueChangedEventHandler SelectedValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                SelectedValueChangedEvent = (BrowseList.SelectedValueChangedEventHandler)System.Delegate.Combine(SelectedValueChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                SelectedValueChangedEvent = (BrowseList.SelectedValueChangedEventHandler)System.Delegate.Remove(SelectedValueChangedEvent, value);
            }
        }

        private ItemAddedEventHandler ItemAddedEvent;

        public event BrowseList.ItemAddedEventHandler ItemAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ItemAddedEvent = (BrowseList.ItemAddedEventHandler)System.Delegate.Combine(ItemAddedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ItemAddedEvent = (BrowseList.ItemAddedEventHandler)System.Delegate.Remove(ItemAddedEvent, value);
            }
        }

        public enum CaptionStyles : int
        {
            Top = 0,
            Left = 1,
            OutDent = 2
        }

        public enum BrowseTypes : int
        {
            File = 0,
            Folder = 1
        }

        public delegate void ItemChangedEventHandler(object sender, EventArgs ev);
        public delegate void ItemRemovedEventHandler(object sender, EventArgs ev);
        public delegate void ClickEventHandler(object sender, EventArgs ev);
        public delegate void SelectedIndexChangedEventHandler(object sender, EventArgs ev);
        public delegate void SelectedValueChangedEventHandler(object sender, EventArgs ev);
        public delegate void ItemAddedEventHandler(object sender, EventArgs ev);
        private System.Windows.Forms.ListBox _ListBox1;

        internal virtual System.Windows.Forms.ListBox ListBox1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _ListBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_ListBox1 is object)
                {
                    _ListBox1.SelectedValueChanged -= ListBox1_SelectedValueChanged;
                    _ListBox1.SelectedIndexChanged -= ListBox1_SelectedIndexChanged;
                    _ListBox1.Click -= ListBox1_Click;
                    _ListBox1.DragEnter -= ListBox1_DragEnter;
                    _ListBox1.DragDrop -= ListBox1_DragDrop;
                }

                _ListBox1 = value;
                if (_ListBox1 is object)
                {
                    _ListBox1.SelectedValueChanged += ListBox1_SelectedValueChanged;
                    _ListBox1.SelectedIndexChanged += ListBox1_SelectedIndexChanged;
                    _ListBox1.Click += ListBox1_Click;
                    _ListBox1.DragEnter += ListBox1_DragEnter;
                    _ListBox1.DragDrop += ListBox1_DragDrop;
                }
            }
        }

        internal virtual System.Windows.Forms.Panel PanelTop { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual System.Windows.Forms.Panel PanelBottom { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual System.Windows.Forms.Panel PanelIndent { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual System.Windows.Forms.Panel PanelPicture { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }


        private System.Windows.Forms.PictureBox _PictureAdd;

        internal virtual System.Windows.Forms.PictureBox PictureAdd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _PictureAdd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_PictureAdd is object)
                {
                    _PictureAdd.Click -= PictureAdd_Click;
                }

                _PictureAdd = value;
                if (_PictureAdd is object)
                {
                    _PictureAdd.Click += PictureAdd_Click;
                }
            }
        }


        private System.Windows.Forms.PictureBox _PictureDelete;

        internal virtual System.Windows.Forms.PictureBox PictureDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _PictureDelete;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_PictureDelete is object)
                {
                    _PictureDelete.Click -= PictureDelete_Click;
                }

                _PictureDelete = value;
                if (_PictureDelete is object)
                {
                    _PictureDelete.Click += PictureDelete_Click;
                }
            }
        }


        private System.Windows.Forms.PictureBox _PictureEdit;

        internal virtual System.Windows.Forms.PictureBox PictureEdit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _PictureEdit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_PictureEdit is object)
                {
                    _PictureEdit.Click -= PictureEdit_Click;
                }

                _PictureEdit = value;
                if (_PictureEdit is object)
                {
                    _PictureEdit.Click += PictureEdit_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.OpenFileDialog OpenFileDialog1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual System.Windows.Forms.Label LabelTop { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual System.Windows.Forms.Label LabelLeft { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        private System.ComponentModel.IContainer components;


        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new ResourceManager(typeof(BrowseList));
            PanelTop = new Panel();
            LabelTop = new Label();
            PanelBottom = new Panel();
            ListBox1 = new ListBox();
            PanelPicture = new Panel();
            PictureEdit = new PictureBox();
            PictureDelete = new PictureBox();
            PictureAdd = new PictureBox();
            PanelIndent = new Panel();
            OpenFileDialog1 = new OpenFileDialog();
            FolderBrowserDialog1 = new FolderBrowserDialog();
            LabelLeft = new Label();
            PanelTop.SuspendLayout();
            PanelBottom.SuspendLayout();
            PanelPicture.SuspendLayout();
            PanelIndent.SuspendLayout();
            SuspendLayout();
            // 
            // PanelTop
            // 
            PanelTop.Controls.Add(LabelTop);
            PanelTop.Dock = DockStyle.Top;
            PanelTop.Location = new Point(0, 0);
            PanelTop.Name = "PanelTop";
            PanelTop.Size = new Size(288, 20);
            PanelTop.TabIndex = 0;
            // 
            // LabelTop
            // 
            LabelTop.AutoSize = true;
            LabelTop.Location = new Point(2, 2);
            LabelTop.Name = "LabelTop";
            LabelTop.Size = new Size(43, 16);
            LabelTop.TabIndex = 0;
            LabelTop.Text = "Caption";
            // 
            // PanelBottom
            // 
            PanelBottom.Controls.Add(ListBox1);
            PanelBottom.Controls.Add(PanelPicture);
            PanelBottom.Controls.Add(PanelIndent);
            PanelBottom.Dock = DockStyle.Fill;
            PanelBottom.Location = new Point(0, 20);
            PanelBottom.Name = "PanelBottom";
            PanelBottom.Size = new Size(288, 108);
            PanelBottom.TabIndex = 1;
            // 
            // ListBox1
            // 
            ListBox1.AllowDrop = true;
            ListBox1.Dock = DockStyle.Fill;
            ListBox1.HorizontalScrollbar = true;
            ListBox1.Location = new Point(0, 0);
            ListBox1.Name = "ListBox1";
            ListBox1.Size = new Size(268, 108);
            ListBox1.TabIndex = 2;
            // 
            // PanelPicture
            // 
            PanelPicture.Controls.Add(PictureEdit);
            PanelPicture.Controls.Add(PictureDelete);
            PanelPicture.Controls.Add(PictureAdd);
            PanelPicture.Dock = DockStyle.Right;
            PanelPicture.Location = new Point(268, 0);
            PanelPicture.Name = "PanelPicture";
            PanelPicture.Size = new Size(20, 108);
            PanelPicture.TabIndex = 1;
            // 
            // PictureEdit
            // 
            PictureEdit.Image = (Image)resources.GetObject("PictureEdit.Image");
            PictureEdit.Location = new Point(2, 46);
            PictureEdit.Name = "PictureEdit";
            PictureEdit.Size = new Size(16, 16);
            PictureEdit.SizeMode = PictureBoxSizeMode.AutoSize;
            PictureEdit.TabIndex = 2;
            PictureEdit.TabStop = false;
            // 
            // PictureDelete
            // 
            PictureDelete.Image = (Image)resources.GetObject("PictureDelete.Image");
            PictureDelete.Location = new Point(2, 24);
            PictureDelete.Name = "PictureDelete";
            PictureDelete.Size = new Size(16, 16);
            PictureDelete.SizeMode = PictureBoxSizeMode.AutoSize;
            PictureDelete.TabIndex = 1;
            PictureDelete.TabStop = false;
            // 
            // PictureAdd
            // 
            PictureAdd.Image = (Image)resources.GetObject("PictureAdd.Image");
            PictureAdd.Location = new Point(2, 2);
            PictureAdd.Name = "PictureAdd";
            PictureAdd.Size = new Size(16, 16);
            PictureAdd.SizeMode = PictureBoxSizeMode.AutoSize;
            PictureAdd.TabIndex = 0;
            PictureAdd.TabStop = false;
            // 
            // PanelIndent
            // 
            PanelIndent.Controls.Add(LabelLeft);
            PanelIndent.Dock = DockStyle.Left;
            PanelIndent.Location = new Point(0, 0);
            PanelIndent.Name = "PanelIndent";
            PanelIndent.Size = new Size(0, 108);
            PanelIndent.TabIndex = 0;
            // 
            // LabelLeft
            // 
            LabelLeft.AutoSize = true;
            LabelLeft.Location = new Point(0, 3);
            LabelLeft.Name = "LabelLeft";
            LabelLeft.Size = new Size(43, 16);
            LabelLeft.TabIndex = 1;
            LabelLeft.Text = "Caption";
            LabelLeft.Visible = false;
            // 
            // BrowseList
            // 
            Controls.Add(PanelBottom);
            Controls.Add(PanelTop);
            Name = "BrowseList";
            Size = new Size(288, 128);
            PanelTop.ResumeLayout(false);
            PanelBottom.ResumeLayout(false);
            PanelPicture.ResumeLayout(false);
            PanelIndent.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
