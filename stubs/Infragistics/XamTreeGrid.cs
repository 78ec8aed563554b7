// Stand-in for Infragistics.Windows.DataPresenter.XamTreeGrid: a tree of the data items, one row of their plain values each.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
    public class XamTreeGrid : TreeView
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IEnumerable), typeof(XamTreeGrid), new PropertyMetadata(null, OnDataSourceChanged));

        public static readonly DependencyProperty ActiveDataItemProperty = DependencyProperty.Register(
            nameof(ActiveDataItem), typeof(object), typeof(XamTreeGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => Select(((XamTreeGrid)d).Items, e.NewValue)));

        public XamTreeGrid()
        {
            Records = new RecordCollection(this);
        }

        public event RoutedPropertyChangedEventHandler<IEnumerable> DataSourceChanged;

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public RecordCollection Records { get; }

        /// <summary>
        /// The data item of the selected record.
        /// </summary>
        public object ActiveDataItem
        {
            get => GetValue(ActiveDataItemProperty);
            set => SetValue(ActiveDataItemProperty, value);
        }

        public object SelectedDataItem
        {
            get => ActiveDataItem;
            set => ActiveDataItem = value;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            ActiveDataItem = (e.NewValue as TreeViewItem)?.DataContext;
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (XamTreeGrid)d;
            grid.Items.Clear();
            AddRecords(grid.Items, (IEnumerable)e.NewValue);
            grid.DataSourceChanged?.Invoke(grid, new RoutedPropertyChangedEventArgs<IEnumerable>((IEnumerable)e.OldValue, (IEnumerable)e.NewValue));
        }

        /// <summary>
        /// Adds a record for each data item: its plain values in a row, the items of its collection property below it.
        /// </summary>
        private static void AddRecords(ItemCollection records, IEnumerable dataItems)
        {
            foreach (var dataItem in dataItems?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var properties = dataItem.GetType().GetProperties();
                // In this stub a record is a tree item whose header is its non-null string and
                // value-type property values joined by four spaces, while the Infragistics grid
                // shows one cell per field in columns.
                var record = new TreeViewItem
                {
                    DataContext = dataItem,
                    Header = string.Join("    ", properties.Where(p => p.PropertyType == typeof(string) || p.PropertyType.IsValueType)
                        .Select(p => p.GetValue(dataItem)).Where(v => v != null))
                };
                records.Add(record);
                AddRecords(record.Items, properties.Where(p => p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                    .Select(p => (IEnumerable)p.GetValue(dataItem)).FirstOrDefault());
            }
        }

        private static bool Select(ItemCollection records, object dataItem)
        {
            foreach (TreeViewItem record in records)
            {
                if (record.DataContext == dataItem)
                {
                    record.IsSelected = true;
                    return true;
                }

                if (Select(record.Items, dataItem))
                {
                    return true;
                }
            }

            return false;
        }

        public class RecordCollection
        {
            private readonly XamTreeGrid _grid;

            public RecordCollection(XamTreeGrid grid)
            {
                _grid = grid;
            }

            public void ExpandAll(bool includeDescendants)
            {
                Expand(_grid.Items, includeDescendants);
            }

            private static void Expand(ItemCollection records, bool includeDescendants)
            {
                foreach (TreeViewItem record in records)
                {
                    record.IsExpanded = true;
                    if (includeDescendants)
                    {
                        Expand(record.Items, true);
                    }
                }
            }
        }
    }
}
