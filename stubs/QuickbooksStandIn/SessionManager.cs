// Stand-in for the QuickBooks host program, which cannot be had here: the session manager QBDAL creates
// where COM finds no class for its CLSID. C# cannot name the QBFC13Lib interfaces from another assembly
// (they are embedded interop types), so the class that implements QBSessionManager and carries the CLSID
// is made when the stand-in loads; its methods hand their calls to Call below.
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace QuickbooksStandIn;

public class SessionManager
{
    public object Call(string i_sName, object[] i_oArgs)
    {
        if (i_sName == "CreateMsgSetRequest")
            return QBObject.New(QBObject.QBType("IMsgSetRequest"), true);
        return i_sName == "DoRequests" ? CompanyFile.Answer((QBObject)i_oArgs[0]) : null;
    }

    internal static Type Emit()
    {
        Type oInterface = QBObject.QBType("QBSessionManager");
        TypeBuilder oType = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("QuickbooksStandIn.Session"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("Session").DefineType("QuickbooksStandIn.QBSessionManagerClass", TypeAttributes.Public, typeof(SessionManager), new[] { oInterface });
        oType.SetCustomAttribute(new CustomAttributeBuilder(typeof(GuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { "22E885D7-FB0B-49E3-B905-CCA6BD526B52" }));
        foreach (MethodInfo oMethod in oInterface.GetMethods())
        {
            Type[] oParams = oMethod.GetParameters().Select(p => p.ParameterType).ToArray();
            MethodBuilder oBuilder = oType.DefineMethod(oMethod.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot, oMethod.ReturnType, oParams);
            ILGenerator il = oBuilder.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldstr, oMethod.Name);
            il.Emit(OpCodes.Ldc_I4, oParams.Length);
            il.Emit(OpCodes.Newarr, typeof(object));
            for (int i = 0; i < oParams.Length; i++)
            {
                il.Emit(OpCodes.Dup);
                il.Emit(OpCodes.Ldc_I4, i);
                il.Emit(OpCodes.Ldarg, i + 1);
                if (oParams[i].IsValueType)
                    il.Emit(OpCodes.Box, oParams[i]);
                il.Emit(OpCodes.Stelem_Ref);
            }
            il.Emit(OpCodes.Call, typeof(SessionManager).GetMethod("Call"));
            if (oMethod.ReturnType == typeof(void))
                il.Emit(OpCodes.Pop);
            else
                il.Emit(OpCodes.Castclass, oMethod.ReturnType);
            il.Emit(OpCodes.Ret);
            oType.DefineMethodOverride(oBuilder, oMethod);
        }
        return oType.CreateType();
    }
}
