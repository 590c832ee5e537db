/*
 * Lets the user filter a product list by keyword and choose products, shown grouped by
 * ProductCategory. The constructor keeps the caller's collection as the master list and copies its
 * items into FilterList, which is what the list view shows. Each keystroke rebuilds FilterList
 * from the master list using ProductInfo.SearchString, so the master list itself is never changed.
 * Chosen products are appended to ResultList, which the caller reads after the dialog closes with
 * true. Cancel closes with false and adds nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSItemSearch.xaml
    /// </summary>
    public partial class WindowPOSItemSearch : Window
    {
        public ObservableCollection<ProductInfo> FilterList
        {
            get { return _oFilterList; }
            set { _oFilterList = value; }
        }

        public List<ProductInfo> ResultList
        {
            get { return _result; }
            set { _result = value; }
        }

        /// <summary>
        /// Only this collection is bound to the list view; _oProductList is the master set it is
        /// refilled from, and it is only read here.
        /// </summary>
        private ObservableCollection<ProductInfo> _oFilterList = new ObservableCollection<ProductInfo>();
        private ObservableCollection<ProductInfo> _oProductList = new ObservableCollection<ProductInfo>();
        /// <summary>
        /// Filled only just before the dialog closes with true.
        /// </summary>
        private List<ProductInfo> _result = new List<ProductInfo>();

       public WindowPOSItemSearch(ObservableCollection<ProductInfo> i_oProductList)
        {          
            InitializeComponent();
            _oProductList = i_oProductList;

            //need to copy all the items because the original list will be filtered as well
            foreach (ProductInfo oProduct in _oProductList)
            {
                FilterList.Add(oProduct);
            }
            lv_FilteredProducts.ItemsSource = FilterList;
            ICollectionView groupedView = CollectionViewSource.GetDefaultView(lv_FilteredProducts.ItemsSource);
            PropertyGroupDescription ppg = new PropertyGroupDescription("ProductCategory");
            // Grouping by the ProductCategory property gives one group per category value;
            // clearing first keeps a single level, because adding a second description would nest
            // groups inside groups.
            groupedView.GroupDescriptions.Clear();
            groupedView.GroupDescriptions.Add(ppg);
        }

        private void tb_KeywordValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string sKeyword = tb.Text;
            // The same collection is cleared and refilled so the binding stays live, and an empty
            // or null keyword restores the full master list.
            FilterList.Clear();

           
            if (sKeyword == "" || sKeyword == null)
            {
                foreach (ProductInfo oFilter in _oProductList )
                {
                    FilterList.Add(oFilter);
                }
            }
            else
            {
                foreach (ProductInfo oFilter in _oProductList)
                {
                    if (oFilter.SearchString(sKeyword))
                    {
                        FilterList.Add(oFilter);
                    }
                }
            }

            lv_FilteredProducts.ItemsSource = FilterList;
            ICollectionView groupedView = CollectionViewSource.GetDefaultView(lv_FilteredProducts.ItemsSource);
            PropertyGroupDescription ppg = new PropertyGroupDescription("ProductCategory");
            // The grouping is set again on the same default view, and the Clear keeps it at one
            // level instead of stacking another grouping on each keystroke.
            groupedView.GroupDescriptions.Clear();
            groupedView.GroupDescriptions.Add(ppg);

            // Items.Count counts products, not groups: for example, 4 matches across 2 categories
            // shows "4 Products Found" in green.
            if (lv_FilteredProducts.Items.Count > 0)
            {
                txt_SearchResultCount.Foreground = Brushes.Green;
                txt_SearchResultCount.Text = lv_FilteredProducts.Items.Count + " Products Found";
            }
            else
            {
                txt_SearchResultCount.Foreground = Brushes.Salmon;
                txt_SearchResultCount.Text = "0 Products Found";
            }
        }

        private void btn_AddSelected_Click(object sender, RoutedEventArgs e)
        {
            lock (Session.Instance.ShoppingCart)
               
            {
                foreach (object oItem in lv_FilteredProducts.SelectedItems)
                {
                    ProductInfo oProduct = (ProductInfo)oItem;
                    ResultList.Add(oProduct);
                }
            }
            // Every selected product is added first; with nothing selected, the dialog still
            // closes with true and ResultList stays empty.
            DialogResult = true;
        }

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
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = getPosition((IInputElement)target);
            return bounds.Contains(mousePos);
        }

        private ListViewItem GetListViewItem(int index)
        {
            if (index > lv_FilteredProducts.Items.Count || index < 0)
            {
                return null;
            }

            return (ListViewItem)lv_FilteredProducts.Items.GetItemAt(index);
        }

        private delegate Point GetPositionDelegate(IInputElement element);

        private void lv_FilteredProducts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            // Walks up from the clicked element to its ListViewItem container; a double-click on a
            // group header or on empty space finds none and is ignored.
            while ((originalSource != null) && !(originalSource is ListViewItem))
            {
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }

            if (originalSource == null)
            {
                return;
            }

            ListViewItem myListViewItem = (ListViewItem)originalSource;
            // The container's Content is the bound ProductInfo item itself.
            object content = myListViewItem.Content;
            ProductInfo oProdSelected = (ProductInfo)content;
            ResultList.Add(oProdSelected);

            foreach (object oItem in lv_FilteredProducts.SelectedItems)
            {
                ProductInfo oProd = (ProductInfo)oItem;
                if (oProd != oProdSelected)
                    ResultList.Add(oProd);
            }
            
            DialogResult = true;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
