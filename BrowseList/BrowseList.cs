#pragma warning disable RS0016, RS0041, CA1416, CS0108
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using System.Data;

namespace BrowseList
{
    public partial class BrowseList : UserControl
    {
        private CaptionStyles _captionStyle = CaptionStyles.Top;
        private int _outdent = 20;
        private BrowseTypes _browseType = BrowseTypes.Folder;
        private bool _filenameOnly = false;
        private bool _verifySource = true;

        public BrowseList() : base()
        {
            // The handler reads PictureEdit, PictureAdd and the labels. InitializeComponent
            // creates all of them before it sets Size, so any Resize it triggers finds them in
            // place.
            Resize += BrowseList_Resize;

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        // UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components is object)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Determines whether a path must exist before it can be submitted.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("If enabled, only existing paths will be accepted as input.")]
        public bool VerifySource
        {
            get
            {
                return _verifySource;
            }

            set
            {
                _verifySource = value;
            }
        }

        /// <summary>
        /// Determines if the edit function is available of not.
        /// </summary>
        /// <value>
        /// Boolean value use to determine whether the edit function is available
        /// </value>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Determines if the Edit option is available.")]
        public bool EditEnabled
        {
            get
            {
                // Visible reads false while the control or any parent is hidden, so this can
                // report false even after being set true.
                return PictureEdit.Visible;
            }

            set
            {
                PictureEdit.Visible = value;
                Redraw();
            }
        }

        /// <summary>
        /// Gets or sets Inital directory value to use when adding a path.
        /// </summary>
        /// <value>
        /// The path where the add file or folder dialog will default to showing
        /// </value>
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Sets the initial directory for the file or folder browser dialog")]
        public string InitialDirectoy
        {
            get
            {
                return OpenFileDialog1.InitialDirectory;
            }

            set
            {
                // Both dialogs are seeded with the same start folder. The getter reports only the
                // file dialog's value.
                OpenFileDialog1.InitialDirectory = value;
                FolderBrowserDialog1.SelectedPath = value;
            }
        }

        /// <summary>
        /// Gets or sets Sets the style of the caption away the ListBox.
        /// </summary>
        /// <value>
        /// An enum value indicating where the caption is located.</value>
        [Category("Appearance")]
        [DefaultValue(CaptionStyles.Top)]
        [Description("Describes where the caption label is positioned relative to the ListBox")]
        public CaptionStyles CaptionStyle
        {
            get
            {
                return _captionStyle;
            }

            set
            {
                _captionStyle = value;
                Redraw();
            }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>Short description or caption of a control
        /// </value>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("The text value of the caption label")]
        public string Caption
        {
            get
            {
                return LabelTop.Text;
            }

            set
            {
                LabelTop.Text = value;
                // Both labels are kept in step so switching CaptionStyle needs no copying. The
                // getter reads LabelTop only.
                LabelLeft.Text = value;
                // Both labels get the text before Redraw, so the width or height Redraw copies
                // from the visible label already fits the new caption.
                Redraw();
            }
        }

        /// <summary>
        /// Gets or sets the distance away from the listbox that the caption label should
        /// move when in Outdent caption style.
        /// </summary>
        /// <value>
        /// Integer representing the distnack from the ListBox the label is to be placed when using Outdent caption style.
        /// </value>
        [Category("Appearance")]
        [DefaultValue(20)]
        [Description("The amount of space the label is outdented from the ListBox, for Wizard 97 applications.")]
        public int OutDent
        {
            get
            {
                return _outdent;
            }

            set
            {
                _outdent = value;
                Redraw();
            }
        }

        /// <summary>
        /// Gets or sets what type of browse list this is, folder or file.
        /// </summary>
        /// <value>
        /// An enum value indicating what type of list this is.
        /// </value>
        [Category("Behavior")]
        [DefaultValue(BrowseTypes.Folder)]
        [Description("Specifies the type of search to be done, file or folder.")]
        public BrowseTypes BrowseType
        {
            get
            {
                return _browseType;
            }

            set
            {
                _browseType = value;
            }
        }

        /// <summary>
        /// Gets the file name portion of the selected path, if applicable.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("If a path to a file is selected, this returns only the file name.")]
        public string FileName
        {
            get
            {
                // Returns "" in Folder mode or with nothing selected. In File mode, a selected
                // item without a directory separator falls through to null. The non-short-circuit &
                // evaluates both sides every time.
                if (_browseType == BrowseTypes.File & ListBox1.SelectedIndex > -1)
                {
                    // Late-bound call: IndexOf is resolved at run time on whatever object is
                    // selected. ObjTst returns a positive value when the result is above -1, that
                    // is, when the item holds the separator anywhere.
                    if (ObjectType.ObjTst(LateBinding.LateGet(ListBox1.SelectedItem, null, "IndexOf", new object[] { Path.DirectorySeparatorChar.ToString() }, null, null), -1, false) > 0)
                    {
                        // Text is the selected item's text, so "C:\Data\a.txt" gives "a.txt".
                        return Text.Substring(Text.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    }
                }
                else
                {
                    return "";
                }

                return null;
            }
        }

        /// <summary>
        /// Determines if only the file name portion of the path is shown  rather than the entire path.
        /// </summary>
        /// <value>
        /// Indicates if only the file name portion of the path is to be shown
        /// </value>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("If set to true and in file mode, the text will reflect only the selected filename.")]
        public bool FilenameOnly
        {
            get
            {
                return _filenameOnly;
            }

            set
            {
                _filenameOnly = value;
            }
        }

        /// <summary>
        /// A CaptionStyles value outside the three named ones matches no case and leaves the layout
        /// as it is.
        /// </summary>
        private void Redraw()
        {
            switch (_captionStyle)
            {
                case CaptionStyles.Top:
                    {
                        DrawTopStyle();
                        break;
                    }

                case CaptionStyles.Left:
                    {
                        DrawLeftStyle();
                        break;
                    }

                case CaptionStyles.OutDent:
                    {
                        DrawOutDentStyle();
                        break;
                    }
            }
        }

        private void DrawTopStyle()
        {
            LabelLeft.Visible = false;
            // Collapses the indent panel so the list fills the width.
            PanelIndent.Width = 0;
            LabelTop.Visible = true;
            // LabelTop is AutoSize, so the panel takes the caption's current text height.
            PanelTop.Height = LabelTop.Height;
        }

        private void DrawOutDentStyle()
        {
            LabelLeft.Visible = false;
            // Keeps the caption on top but pushes the list right by _outdent pixels. With the
            // default 20, the list starts 20 pixels in from the caption's left edge.
            PanelIndent.Width = _outdent;
            LabelTop.Visible = true;
            PanelTop.Height = LabelTop.Height;
        }

        private void DrawLeftStyle()
        {
            LabelTop.Visible = false;
            PanelTop.Height = 0;
            LabelLeft.Visible = true;
            // The 2 extra pixels leave a gap between the caption and the list. LabelLeft is
            // AutoSize, so its width follows the caption text.
            PanelIndent.Width = LabelLeft.Width + 2;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text associated with this control.</value>
        [Category("Appearance")]
        [Browsable(false)]
        [DefaultValue("")]
        [Description("The text value of the control.")]
        public string Text
        {
            get
            {
                // ListBox.Text is the selected item's text, or "" when nothing is selected.
                return ListBox1.Text;
            }

            set
            {
                ListBox1.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the text background color.
        /// </summary>
        /// <value>A Color that represents the background color of the control.</value>
        [Category("Appearance")]
        [Description("The background color used to display text and graphics in the control.")]
        public Color TextBackColor
        {
            get
            {
                return ListBox1.BackColor;
            }

            set
            {
                ListBox1.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border style for the control.
        /// </summary>
        /// <value>
        /// The border style of the list box.
        /// </value>
        /// <returns>One of the System.Windows.Forms.BorderStyle values. The default is System.Windows.Forms.BorderStyle.Fixed3D.</returns>
        [Category("Appearance")]
        [DefaultValue(BorderStyle.Fixed3D)]
        [Description("Indicates whether or not the edit control should have a border.")]
        public BorderStyle BorderStyle
        {
            get
            {
                return ListBox1.BorderStyle;
            }

            set
            {
                ListBox1.BorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        /// <value>A System.Drawing.Color that represents the text color of the control.</value>
        [Category("Appearance")]
        [DefaultValue(KnownColor.WindowText)]
        [Description("The foreground color used to display text in the control.")]
        public Color TextForeColor
        {
            get
            {
                return ListBox1.ForeColor;
            }

            set
            {
                ListBox1.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the caption.
        /// </summary>
        /// <value>A System.Drawing.Color that represents the text color of the caption.</value>
        [Category("Appearance")]
        [DefaultValue(KnownColor.WindowText)]
        [Description("The foreground color used to display the caption.")]
        public Color CaptionForeColor
        {
            get
            {
                return LabelTop.ForeColor;
            }

            set
            {
                LabelTop.ForeColor = value;
                // Applied to both labels for the same reason as Caption.
                LabelLeft.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if this control can receive the focus.
        /// </summary>
        /// <value>
        /// <c>true</c> if this control can receive the focus; otherwise, <c>false</c>.
        /// </value>
        [Category("Focus")]
        [DefaultValue(true)]
        [Browsable(false)]
        [Description("Checks if this control can receive the focus.")]
        public bool CanFocus
        {
            get
            {
                return ListBox1.CanFocus;
            }
        }

        /// <summary>
        /// Gets a value indicating if this control can be selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this control can be selected; otherwise, <c>false</c>.
        /// </value>
        [Category("Focus")]
        [DefaultValue(true)]
        [Browsable(false)]
        [Description("Checks if this control can be selected.")]
        public bool CanSelect
        {
            get
            {
                return ListBox1.CanSelect;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is currently capturing
        /// all mouse input.
        /// </summary>
        /// <value>
        /// <c>true</c> if this control has mouse capture; otherwise, <c>false</c>.
        /// </value>
        [Category("Focus")]
        [DefaultValue(false)]
        [Browsable(false)]
        [Description("Determines if this control is currently capturing all mouse input.")]
        public bool Capture
        {
            get
            {
                return ListBox1.Capture;
            }

            set
            {
                ListBox1.Capture = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this control or one if its children currently has the focus.
        /// </summary>
        /// <value>
        /// <c>true</c> if this control contains focus; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        [Browsable(false)]
        [Description("Determines if this control or one if its children currently has the focus.")]
        public bool ContainsFocus
        {
            get
            {
                return ListBox1.ContainsFocus;
            }
        }

        /// <summary>
        /// Gets or sets the shortcut menu associated with the text.
        /// </summary>
        /// <value>The shortcut menu to display when the user right-clicks the control.</value>
        [Category("Behavior")]
        [Description("The shortcut menu to display when the user right-clicks the control.")]
        public ContextMenu ContextMenu
        {
            get
            {
                return ListBox1.ContextMenu;
            }

            set
            {
                ListBox1.ContextMenu = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control has input focus.
        /// </summary>
        /// <value>
        /// <c>true</c> if the control has focus; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        [Browsable(false)]
        [Description("Determines if this control has focus.")]
        public bool Focused
        {
            get
            {
                return ListBox1.Focused;
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        /// <value>The Font to apply to the text displayed by the control.</value>
        [Category("Appearance")]
        [Description("The font used to display text in the control.")]
        public Font TextFont
        {
            get
            {
                return ListBox1.Font;
            }

            set
            {
                ListBox1.Font = value;
            }
        }

        /// <summary>
        /// Gets or sets the font for the caption.
        /// </summary>
        /// <value>The Font to apply to the caption displayed by the control.</value>
        [Category("Appearance")]
        [Description("The font used to display the caption in the control.")]
        public Font CaptionFont
        {
            get
            {
                return LabelTop.Font;
            }

            set
            {
                LabelTop.Font = value;
                // Applied to both labels. Redraw is not called, so panel sizes follow the new font
                // only after the next Caption, CaptionStyle, OutDent or EditEnabled change.
                LabelLeft.Font = value;
            }
        }

        /// <summary>
        /// Gets or sets the title to display in the file dialog.
        /// </summary>
        /// <value>
        /// Title for the file dialog box
        /// </value>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("The title to display in the file dialog.")]
        public string FileDialogTitle
        {
            get
            {
                return OpenFileDialog1.Title;
            }

            set
            {
                OpenFileDialog1.Title = value;
            }
        }

        /// <summary>
        /// Gets or sets the file filters to use in the file dialog.
        /// </summary>
        /// <value>
        /// The filter for the file dialog box
        /// </value>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("The file filter for the file dialog.")]
        public string FileDialogFilter
        {
            get
            {
                return OpenFileDialog1.Filter;
            }

            set
            {
                OpenFileDialog1.Filter = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the filter to use in the file dialog.
        /// </summary>
        /// <value>
        /// The filter index for the file dialog box
        /// </value>
        [Category("Appearance")]
        [DefaultValue(1)]
        [Description("The filter index of the filter to use in the file dialog.")]
        public int FileDialogFilterIndex
        {
            get
            {
                return OpenFileDialog1.FilterIndex;
            }

            set
            {
                OpenFileDialog1.FilterIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the description to display in the folder dialog.
        /// </summary>
        /// <value>
        /// Decription for the folder dialog.
        /// </value>
        [DefaultValue("")]
        [Category("Appearance")]
        [Description("The description displayed above the tree in the folder dialog box.")]
        public string FolderDialogDescription
        {
            get
            {
                return FolderBrowserDialog1.Description;
            }

            set
            {
                FolderBrowserDialog1.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of a single item in the ListBox.
        /// </summary>
        /// <value>
        /// The height in pixels
        /// </value>
        [Category("Behavior")]
        [Description("The height, in pixels, of items in a fixed-height owner-draw list box.")]
        public int ItemHeight
        {
            get
            {
                return ListBox1.ItemHeight;
            }

            set
            {
                ListBox1.ItemHeight = value;
            }
        }

        /// <summary>
        /// Gets the items in the listbox.
        /// </summary>
        /// <value>The items.</value>
        [Category("Data")]
        [Description("The items in the list box.")]
        public ListBox.ObjectCollection Items
        {
            get
            {
                return ListBox1.Items;
            }
        }

        /// <summary>
        /// Gets or sets if the scrollbar is alway visible not matter how many items are in it.
        /// </summary>
        /// <value>
        /// A boolean value indicating if the scrollbar is alway visible
        /// </value>
        [Category("Behavior")]
        [Description("Indicates if the list box should always have a scroll bar present, regardless of how many items are in it.")]
        public bool ScrollAlwaysVisible
        {
            get
            {
                return ListBox1.ScrollAlwaysVisible;
            }

            set
            {
                ListBox1.ScrollAlwaysVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the currently selected item.
        /// </summary>
        /// <value>The index value of the selected item.</value>
        [Browsable(false)]
        [Description("Retrieves the index of the first selection in the list box, or -1 if there is no selection.")]
        public int SelectedIndex
        {
            get
            {
                return ListBox1.SelectedIndex;
            }

            set
            {
                // -1 clears the selection. Any other value outside the item range throws
                // ArgumentOutOfRangeException from the ListBox.
                ListBox1.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets the indexes of the currently selected items.
        /// </summary>
        /// <value>The selected indices.</value>
        [Browsable(false)]
        [Description("A collection of indexes for the currently selected items in the list box.")]
        public ListBox.SelectedIndexCollection SelectedIndices
        {
            get
            {
                return ListBox1.SelectedIndices;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected item in the list box.
        /// </summary>
        /// <value>The one selected item in the list box or null if no item is selected.</value>
        [Browsable(false)]
        [Description("The currently selected item in the list box, or null.")]
        public object SelectedItem
        {
            get
            {
                return ListBox1.SelectedItem;
            }

            set
            {
                ListBox1.SelectedItem = value;
            }
        }

        /// <summary>
        /// Gets the currently selected items in the list box.
        /// </summary>
        /// <value>The selected items.</value>
        [Browsable(false)]
        [Description("A collection of currently selected items.")]
        public ListBox.SelectedObjectCollection SelectedItems
        {
            get
            {
                return ListBox1.SelectedItems;
            }
        }

        /// <summary>
        /// Gets or sets the selection mode of the list box.
        /// </summary>
        /// <value>The selection mode for this control.</value>
        [Category("Behavior")]
        [Description("Indicates if the list box is to be single-select, multi-select, or unselectable.")]
        public SelectionMode SelectionMode
        {
            get
            {
                return ListBox1.SelectionMode;
            }

            set
            {
                ListBox1.SelectionMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is sorted or not.
        /// </summary>
        /// <value><c>true</c> if this control is sorted; otherwise, <c>false</c>.</value>
        [Category("Behavior")]
        [Description("Controls whether the list is sorted.")]
        public bool Sorted
        {
            get
            {
                return ListBox1.Sorted;
            }

            set
            {
                ListBox1.Sorted = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the first visible item in the list box.
        /// </summary>
        /// <value>
        /// The index of the first visible item
        /// </value>
        [Browsable(false)]
        [Description("The index of the first visible item in the list box.")]
        public int TopIndex
        {
            get
            {
                return ListBox1.TopIndex;
            }

            set
            {
                ListBox1.TopIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the member property specified by the System.Windows.Forms.ListControl.ValueMember
        /// property of the currently selected item in the control.
        /// </summary>
        /// <value>An System.Object that contains the value of the member property specified by the System.Windows.Forms.ListControl.ValueMember
        /// property of the currently selected item in the control.</value>
        [Category("Data")]
        [Browsable(false)]
        [Description("Indicates the actual value of the currently selected item.  Setting it will cause the item who's actual value is equal to become selected.")]
        public object SelectedValue
        {
            get
            {
                return ListBox1.SelectedValue;
            }

            set
            {
                ListBox1.SelectedValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance allows multiple values
        /// to be selected at one time in the file dialog box.
        /// </summary>
        /// <value>
        /// A boolean value indicating of multiple paths can be selected
        /// </value>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Indicates if the file browser dialog will allow multiple items to be selected at one time.")]
        public bool MultiSelect
        {
            get
            {
                return OpenFileDialog1.Multiselect;
            }

            set
            {
                OpenFileDialog1.Multiselect = value;
            }
        }

        private void BrowseForFile()
        {
            if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // FindStringExact matches whole items case-insensitively, so a path already listed,
                // in any case, is skipped and raises no event.
                if (ListBox1.FindStringExact(OpenFileDialog1.FileName) == -1)
                {
                    if (FilenameOnly)
                    {
                        // Keeps only what follows the last directory separator: "C:\Data\a.txt" becomes
                        // "a.txt". The duplicate check above still compares the full path against
                        // the items.
                        ListBox1.Items.Add(OpenFileDialog1.FileName.Substring(OpenFileDialog1.FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1));
                        if (ItemAddedEvent is object)
                        {
                            // ItemAdded carries no data about the new path. Subscribers read Items
                            // to see it.
                            ItemAddedEvent(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        ListBox1.Items.Add(OpenFileDialog1.FileName);
                        if (ItemAddedEvent is object)
                        {
                            ItemAddedEvent(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FilenameOnly is not applied to folders; the full selected path is always stored.
        /// </summary>
        private void BrowseForFolder()
        {
            if (FolderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                if (ListBox1.FindStringExact(FolderBrowserDialog1.SelectedPath) == -1)
                {
                    ListBox1.Items.Add(FolderBrowserDialog1.SelectedPath);
                    if (ItemAddedEvent is object)
                    {
                        ItemAddedEvent(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the control large enough to show the caption and the column of icons. Setting
        /// Width or Height here raises Resize again, but the second pass finds the minimum already
        /// met, so the handler does not recurse further.
        /// </summary>
        private void BrowseList_Resize(object sender, EventArgs e)
        {
            // One slot per icon plus one more. Hiding the edit icon shrinks the minimum by one
            // icon height. With 16-pixel icons and a 13-pixel caption in Top style, the minimum
            // height is 13 + 16 * 4 + 4 = 81, or 65 without edit.
            int screenItemCount;
            if (EditEnabled)
                screenItemCount = 4;
            else
                screenItemCount = 3;
            if (_captionStyle == CaptionStyles.Left)
            {
                if (Width < LabelLeft.Width + PictureAdd.Width)
                    Width = LabelLeft.Width + PictureAdd.Width;
                // Left style hides the top caption panel, so no label height is added here.
                if (Height < PictureAdd.Height * screenItemCount + 4)
                    Height = PictureAdd.Height * screenItemCount + 4;
            }
            else
            {
                if (Width < LabelTop.Width + PictureAdd.Width)
                    Width = LabelTop.Width + PictureAdd.Width;
                if (Height < LabelTop.Height + PictureAdd.Height * screenItemCount + 4)
                    Height = LabelTop.Height + PictureAdd.Height * screenItemCount + 4;
            }
        }

        private void PictureAdd_Click(object sender, EventArgs e)
        {
            if (_browseType == BrowseTypes.File)
            {
                BrowseForFile();
            }
            else
            {
                BrowseForFolder();
            }
        }

        private void PictureDelete_Click(object sender, EventArgs e)
        {
            // The selection is copied first, because removing an item may clear the rest of the
            // selection (Mono's ListBox does). ItemRemoved fires once per removed item. With
            // nothing selected, nothing happens.
            foreach (object selected in new System.Collections.ArrayList(ListBox1.SelectedItems))
            {
                ListBox1.Items.Remove(selected);
                if (ItemRemovedEvent is object)
                {
                    // Passes the click's EventArgs through. Subscribers learn only that an item
                    // went and must read Items for the rest.
                    ItemRemovedEvent(this, e);
                }
            }
        }

        private void PictureEdit_Click(object sender, EventArgs e)
        {
            if (ListBox1.SelectedIndex > -1)
            {
                // InputBox returns an empty string both on Cancel and when the user clears the
                // text, so the check below treats both as "no change".
                string inputValue = Interaction.InputBox("Please edit the path below as neccessary.", "Edit Path", StringType.FromObject(ListBox1.SelectedItem));
                if (StringType.StrCmp(inputValue, "", false) != 0)
                {
                    // The same duplicate rule applies to edits, and the item being edited counts
                    // too. Pressing OK without changing the text leaves the list as it was with no
                    // message and no ItemChanged.
                    if (ListBox1.FindStringExact(inputValue) == -1)
                    {
                        // VerifySource is checked only on edit. Paths from the dialogs or from a
                        // drop are added without this existence test.
                        if (_verifySource)
                        {
                            if (_browseType == BrowseTypes.File)
                            {
                                // File.Exists returns false for a folder, an invalid path or a
                                // path the caller cannot read, so each of these shows the message
                                // rather than throwing.
                                if (File.Exists(inputValue))
                                {
                                    // Replaces the entry at its current position rather than
                                    // removing and re-adding it.
                                    ListBox1.Items[ListBox1.SelectedIndex] = inputValue;
                                    if (ItemChangedEvent is object)
                                    {
                                        ItemChangedEvent(this, e);
                                    }
                                }
                                else
                                {
                                    Interaction.MsgBox("The file (" + inputValue + ") does not exist. No changes have been made.", MsgBoxStyle.Exclamation, "File Does Not Exist");
                                }
                            }
                            else if (Directory.Exists(inputValue))
                            {
                                ListBox1.Items[ListBox1.SelectedIndex] = inputValue;
                                if (ItemChangedEvent is object)
                                {
                                    ItemChangedEvent(this, e);
                                }
                            }
                            else
                            {
                                Interaction.MsgBox("The folder (" + inputValue + ") does not exist. No changes have been made.", MsgBoxStyle.Exclamation, "Folder Does Not Exist");
                            }
                        }
                        else
                        {
                            ListBox1.Items[ListBox1.SelectedIndex] = inputValue;
                            if (ItemChangedEvent is object)
                            {
                                ItemChangedEvent(this, e);
                            }
                        }
                    }
                }
            }
        }

        private void ListBox1_DragDrop(object sender, DragEventArgs e)
        {
            // FileDrop carries full paths of both files and folders. DragEnter only accepts drops
            // that offer this format.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            foreach (string file in files)
            {
                if (ListBox1.FindStringExact(file) == -1)
                {
                    // Drops are added whatever BrowseType is. Trimming to the last path segment
                    // happens only when FilenameOnly is set in File mode, so in Folder mode full
                    // paths are always kept.
                    if (FilenameOnly & BrowseType == BrowseTypes.File)
                    {
                        ListBox1.Items.Add(file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1));
                        if (ItemAddedEvent is object)
                        {
                            // One ItemAdded per path actually added. The drag arguments are passed
                            // through as the event's EventArgs.
                            ItemAddedEvent(this, e);
                        }
                    }
                    else
                    {
                        ListBox1.Items.Add(file);
                        if (ItemAddedEvent is object)
                        {
                            ItemAddedEvent(this, e);
                        }
                    }
                }
            }
        }

        private void ListBox1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Accepts whatever effect the drag source offers.
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void ListBox1_Click(object sender, EventArgs e)
        {
            // Re-raised with this control as sender, so subscribers see the BrowseList rather than
            // the inner ListBox. The same holds for the two selection handlers below.
            if (ClickEvent is object)
            {
                ClickEvent(this, e);
            }
        }

        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChangedEvent is object)
            {
                SelectedIndexChangedEvent(this, e);
            }
        }

        private void ListBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            if (SelectedValueChangedEvent is object)
            {
                SelectedValueChangedEvent(this, e);
            }
        }
    }
}
