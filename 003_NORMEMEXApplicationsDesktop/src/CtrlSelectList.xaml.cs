/*
 * WPF user control that shows one checkbox per key/value pair, with the ListView bound to
 * ObjectList. SetList fills the list, Reset and SetCheckedValues tick boxes, and GetCheckedValues
 * collects the ticked keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NORMEMEX.Applications.Desktop
{
	/// <summary>
	/// Interaction logic for CtrlSelectList.xaml
	/// </summary>
	public partial class CtrlSelectList : UserControl
	{
		
		/// <summary>
		/// Raises no change notification, so IsChecked changes made in code show only after the
		/// view is refreshed.
		/// </summary>
		public class CheckListObject
		{
		
			public string								Key {get; set;}
			public string								Value {get; set;}
			public bool									IsChecked {get; set;}
		}
		
		private ObservableCollection<CheckListObject>	_oObjectList = new ObservableCollection<CheckListObject>();
		
		public ObservableCollection<CheckListObject> ObjectList
		{
			get { return _oObjectList; }
		}
		
		public CtrlSelectList ()
		{
			InitializeComponent ();
		}
		
		/// <summary>
		/// Rebuilds the list from scratch with every item unchecked, in the dictionary's
		/// enumeration order; a null dictionary leaves the list empty.
		/// </summary>
		public void SetList (Dictionary<string, string> i_oValueDictionary)
		{
			ObjectList.Clear ();
			if ( i_oValueDictionary != null )
			{
				foreach ( string sKey in i_oValueDictionary.Keys )
				{
					CheckListObject		oObject = new CheckListObject ();
					oObject.Key = sKey;
					oObject.Value = i_oValueDictionary [sKey];
					oObject.IsChecked = false;	
					ObjectList.Add (oObject);
				}
			}
		}
		
		/// <summary>
		/// Walks the ListView items, which mirror ObjectList through the binding, and joins each
		/// checked Key with a trailing comma: keys "2" and "5" give "2,5,", and nothing checked
		/// gives "".
		/// </summary>
		public string GetCheckedValues ()
		{
			StringBuilder		oCheckedKeys = new StringBuilder ();
			for ( int iIdx = 0; iIdx < lv_CheckList.Items.Count; iIdx++ )
			{
				CheckListObject		oObject = (CheckListObject) lv_CheckList.Items [iIdx];
				if ( oObject.IsChecked )
					oCheckedKeys.Append (oObject.Key + ",");
			}
			return oCheckedKeys.ToString ();
		}
		
		/// <summary>
		/// Only adds checks and never clears them, so call Reset first to replace a selection.
		/// Entries are matched against Value, not Key: "Sales|Support" ticks the items whose Value
		/// is "Sales" or "Support". A null argument shows a warning and changes nothing.
		/// </summary>
		public void SetCheckedValues (string i_sKeyPipeSeperated)
		{
			if (i_sKeyPipeSeperated == null)
			{
				MessageBox.Show("Contact is missing a group list please be sure to update this information");
				return;
			}
			string[]		arrValues = i_sKeyPipeSeperated.Split (new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
			foreach ( string sValue in arrValues )
			{
				foreach ( CheckListObject oObject in ObjectList )
				{
					if ( oObject.Value == sValue )
						oObject.IsChecked = true;				
				}
			}
			// The refresh re-renders the items so the new IsChecked values appear.
			ICollectionView		oView = CollectionViewSource.GetDefaultView (ObjectList);
			oView.Refresh ();		
		}
		
		public void Reset ()
		{
			foreach ( CheckListObject oObject in ObjectList )
			{
				oObject.IsChecked = false;		
			}
			ICollectionView		oView = CollectionViewSource.GetDefaultView (ObjectList);
			oView.Refresh ();		
		}
	}

}
