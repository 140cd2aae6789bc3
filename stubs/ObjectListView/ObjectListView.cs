// Stand-in for the ObjectListView control library, which no registry here serves. It holds only
// what the program calls: a ListView that makes one row per object, reading each column's text
// along the column's AspectName and the row's image key from the column's ImageGetter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        private readonly List<OLVColumn> m_allColumns = new List<OLVColumn>();

        public event EventHandler SelectionChanged;

        public virtual List<OLVColumn> AllColumns
        {
            get { return m_allColumns; }
        }

        public virtual bool ShowImagesOnSubItems { get; set; }

        /// <summary>
        /// The first selected row, or null when none is selected.
        /// </summary>
        public virtual OLVListItem SelectedItem
        {
            get { return SelectedItems.Count == 0 ? null : SelectedItems[0] as OLVListItem; }
        }

        /// <summary>
        /// Replaces the rows with one row per object.
        /// </summary>
        public virtual void SetObjects(IEnumerable objects)
        {
            BeginUpdate();
            Items.Clear();

            foreach (object rowObject in objects)
            {
                OLVListItem item = new OLVListItem(rowObject);

                for (int i = 0; i < Columns.Count; i++)
                {
                    OLVColumn column = Columns[i] as OLVColumn;
                    string text = column == null ? string.Empty : column.GetAspectText(rowObject);

                    if (i == 0)
                        item.Text = text;
                    else
                        item.SubItems.Add(text);

                    if (column != null && column.ImageGetter != null)
                        item.ImageKey = Convert.ToString(column.ImageGetter(rowObject));
                }

                Items.Add(item);
            }

            EndUpdate();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public delegate object ImageGetterDelegate(object rowObject);

    public class OLVColumn : ColumnHeader
    {
        public virtual string AspectName { get; set; }

        public virtual ImageGetterDelegate ImageGetter { get; set; }

        public virtual System.Drawing.Rectangle? CellPadding { get; set; }

        public virtual bool FillsFreeSpace { get; set; }

        public virtual HorizontalAlignment? HeaderTextAlign { get; set; }

        public virtual bool ShowTextInHeader { get; set; }

        /// <summary>
        /// Follows the dotted property path in AspectName from the row object; an empty path or a
        /// null on the way gives an empty text.
        /// </summary>
        protected internal virtual string GetAspectText(object rowObject)
        {
            if (string.IsNullOrEmpty(AspectName))
                return string.Empty;

            object value = rowObject;

            foreach (string part in AspectName.Split('.'))
            {
                if (value == null)
                    return string.Empty;

                PropertyInfo property = value.GetType().GetProperty(part);
                value = property == null ? null : property.GetValue(value, null);
            }

            return value == null ? string.Empty : value.ToString();
        }
    }

    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public virtual object RowObject { get; set; }
    }
}
