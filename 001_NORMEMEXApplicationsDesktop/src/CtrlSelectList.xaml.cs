/*
 * Shows key/value pairs as checkboxes and sets or reads which ones are ticked. SetList builds the
 * items, and the list view shows them through its binding to ObjectList. SetCheckedValues and
 * Reset change the ticks, and GetCheckedValues reads them back as text. The items raise no change
 * events, so any code that changes ticks must refresh the view afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NORMEMEX.Applications.Desktop {
	/// <summary>
	/// Interaction logic for CtrlSelectList.xaml
	/// </summary>
    public partial class CtrlSelectList : UserControl {
        private ObservableCollection<CheckListObject> _oObjectList = new ObservableCollection<CheckListObject>();
        public ObservableCollection<CheckListObject> ObjectList
        {
            get { return _oObjectList; }
        }

        public CtrlSelectList(){
           InitializeComponent();
        }
      
        public void SetList(Dictionary<string, string> i_oValueDictionary) {
            // Rebuilds the list from scratch with every item unticked; a null dictionary leaves
            // the list empty.
            ObjectList.Clear();
            if (i_oValueDictionary != null) {
                foreach (string key in i_oValueDictionary.Keys) {
                    CheckListObject c = new CheckListObject();
                    c.Key = key;
                    c.Value = i_oValueDictionary[key];
                    c.IsChecked = false;
                    ObjectList.Add(c);
                }
            }
        }

        public string GetCheckedValues() {
            System.Text.StringBuilder sFinalString = new System.Text.StringBuilder();
            // Reads the list view's items, which are the bound ObjectList entries; for example,
            // ticked keys "a" and "c" give "a,c," with a comma after each key.
            for (int i = 0; i < lv_CheckList.Items.Count; i++) {
                CheckListObject item = (CheckListObject)lv_CheckList.Items[i];
                if (item.IsChecked) {
                    sFinalString.Append(item.Key + ",");
                }
            }

            return sFinalString.ToString();
        }

        public void SetCheckedValues(string i_sKeyPipeSeperated)
        {
            if (i_sKeyPipeSeperated == null)
            {
                MessageBox.Show("Contact is missing a group list please be sure to update this information");
                return;
            }

            // Each piece is compared with an item's Value (the Key is shown). Matching items are
            // ticked and nothing is unticked, so call Reset first to get an exact set.
            string[] sValues = i_sKeyPipeSeperated.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var s in sValues)
            {
                foreach (var o in ObjectList)
                {
                    if (o.Value == s)
                    {
                        o.IsChecked = true;
                    }
                }
            }

            // Needed because CheckListObject has no change notification; without it the checkboxes
            // keep showing their old state.
            var itemsViewOriginal = CollectionViewSource.GetDefaultView(ObjectList);
            itemsViewOriginal.Refresh();
        }

        public void Reset(){
            foreach(CheckListObject o in ObjectList){
                o.IsChecked = false;
                }
            var itemsViewOriginal = CollectionViewSource.GetDefaultView(ObjectList);
            itemsViewOriginal.Refresh();
        }

        public class CheckListObject{
            public string Key{get;set;}
            public string Value {get;set;}
            public bool IsChecked {get;set;}
        }
    }
}
