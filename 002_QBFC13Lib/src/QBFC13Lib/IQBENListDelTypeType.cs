/*
 * Holds a value of the ENListDelType enum. Only SetValue is declared, so code can set the value
 * but cannot read it back through this interface.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330296-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBENListDelTypeType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(ENListDelType val);
	}
}
