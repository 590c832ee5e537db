/*
 * Holds a date value. SetValue and GetValue exchange it as a System.DateTime, which interop
 * converts to and from the COM date form.
 */
namespace QBFC13Lib {
	using System;
	
	
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("07854CBB-01EF-4DF1-A92E-78CEC69FEFE9")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBDateType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(System.DateTime val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		System.DateTime GetValue();
	}
}
