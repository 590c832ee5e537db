/*
 * Runs a WPF dialog for picking products out of a list the caller supplies. The constructor copies
 * every product into FilterList, binds it to the list view and groups the rows by ProductCategory.
 * Each keyword change rebuilds FilterList from the full list and updates the found-count label.
 * The Add button or a double-click on a row appends products to ResultList and closes the dialog
 * with true; Cancel closes it with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSItemSearch.xaml
    /// </summary>
    public partial class WindowPOSItemSearch : Window
    {
        /// <summary>
        /// FilterList is the collection the list view shows. It is cleared and refilled in place,
        /// so the bound view follows each change without a new source.
        /// </summary>
        ObservableCollection<ProductInfo> _oFilterList = new ObservableCollection<ProductInfo>();
        ObservableCollection<ProductInfo> _oProductList = new ObservableCollection<ProductInfo>();
        /// <summary>
        /// Collects the chosen products. It starts empty, and nothing in this class clears it.
        /// </summary>
        List<ProductInfo> _result = new List<ProductInfo>();

        //properties
        public ObservableCollection<ProductInfo> FilterList { get { return this._oFilterList; } set { this._oFilterList = value; } }
        public List<ProductInfo> ResultList { get { return this._result; } set { this._result = value; } }

        //constructor
        public WindowPOSItemSearch(ObservableCollection<ProductInfo> i_oProductList)
        {
            InitializeComponent();

            // Keeps the caller's collection reference rather than a copy, and every filter pass
            // reads from it.
            this._oProductList = i_oProductList;

            foreach (ProductInfo productItem in this._oProductList)
                this.FilterList.Add(productItem);
            lv_FilteredProducts.ItemsSource = FilterList;

            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lv_FilteredProducts.ItemsSource);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("ProductCategory");
            // Clearing first keeps a single ProductCategory grouping on the default view, which
            // belongs to this collection.
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(groupDescription);
        }

        private void tb_KeywordValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            String filter = box.Text;
            // Emptying the list first stops one keystroke's matches from piling onto the previous
            // results.
            this.FilterList.Clear();

            // Empty text brings back the whole list; any other text keeps only the products whose
            // SearchString accepts it.
            if (filter == "" || filter == null)
            {
                foreach (ProductInfo productItem in this._oProductList)
                    this.FilterList.Add(productItem);
            }
            else
            {
                foreach (ProductInfo productItem in this._oProductList)
                {
                    if (productItem.SearchString(filter))
                    {
                        this.FilterList.Add(productItem);
                    }
                }
            }
            // The same collection is assigned again, so the same default view comes back, and the
            // grouping is cleared and re-added rather than doubled.
            lv_FilteredProducts.ItemsSource = FilterList;
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lv_FilteredProducts.ItemsSource);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("ProductCategory");
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(groupDescription);

            // Items.Count counts the filtered rows. For example, 3 matches show "3 Products Found"
            // in green, and none shows the salmon zero text.
            if (lv_FilteredProducts.Items.Count > 0)
            {
                this.txt_SearchResultCount.Foreground = Brushes.Green;
                this.txt_SearchResultCount.Text = lv_FilteredProducts.Items.Count + " Products Found";
            }
            else
            {
                this.txt_SearchResultCount.Foreground = Brushes.Salmon;
                this.txt_SearchResultCount.Text = "0 Products Found";
            }
        }

        private void btn_AddSelected_Click(object sender, RoutedEventArgs e)
        {
            lock (Session.Instance.ShoppingCart)
            {
                foreach (var item in lv_FilteredProducts.SelectedItems)
                {
                    ResultList.Add((ProductInfo)item);
                }
            }
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        /// <summary>
        /// Given an element, returns the pointer position relative to that element.
        /// </summary>
        delegate Point GetPositionDelegate(IInputElement element);

        /// <summary>
        /// Scans the rows in order and returns the index of the first one whose bounds contain the
        /// pointer, or -1 if none does.
        /// </summary>
        private int GetCurrentIndex(GetPositionDelegate getPosition)
        {
            int index = -1;
            for (int i = 0; i < this.lv_FilteredProducts.Items.Count; ++i)
            {
                ListViewItem item = GetListViewItem(i);
                if (this.IsMouseOverTarget(item, getPosition))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        private bool IsMouseOverTarget(Visual target, GetPositionDelegate getPosition)
        {
            // The descendant bounds are in the target's own coordinates, so the pointer is
            // measured relative to the target as well.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = getPosition((IInputElement)target);
            return bounds.Contains(mousePos);
        }

        private ListViewItem GetListViewItem(int index)
        {
            // Negative indexes and indexes above Count give null.
            if (index > lv_FilteredProducts.Items.Count)
                return null;
            if (index < 0)
                return null;

            return (ListViewItem)this.lv_FilteredProducts.Items.GetItemAt(index);
        }

        private void lv_FilteredProducts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var oSource = (DependencyObject)e.OriginalSource;

            // Climbs the visual tree from the element that was hit, such as text inside a cell, up
            // to its row. A click outside any row reaches null and does nothing.
            while (oSource != null && !(oSource is ListViewItem))
            {
                oSource = VisualTreeHelper.GetParent(oSource);
            }

            if (oSource == null)
                return;

            var item = (ListViewItem)oSource;

            // Content is the ProductInfo bound to that row.
            var data = item.Content;

            // The clicked product is added first, then every other selected product. The clicked
            // row, which the double-click also selects, is not added a second time.
            ResultList.Add((ProductInfo)data);
            foreach (var oSelected in lv_FilteredProducts.SelectedItems)
            {
                // This is a reference comparison, so only the same object is skipped.
                if (oSelected != data)
                    ResultList.Add((ProductInfo)oSelected);
            }

            DialogResult = true;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with false and leaves ResultList unchanged.
            DialogResult = false;
        }
    }
}
