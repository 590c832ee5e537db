/*
 * Holds a quantity as a double. Only SetValue is declared, so a quantity set here cannot be read
 * back through this interface.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("7270D1C3-CEB2-4149-92FF-C8DFA8950907")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBQuanType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(double val);
	}
}
