/*
 * Lets scripts run by the ILRuntime interpreter call the host iTweenPath type directly instead of
 * through reflection. Register looks up the bound methods, fields and the parameterless
 * constructor of iTweenPath and gives the interpreter a static handler for each. Each method
 * handler reads its arguments and the target instance off the interpreter's evaluation stack and
 * frees those slots. It then makes the real call and writes any result at the slot where the
 * arguments began. Field handlers pass values boxed as object, and the static paths dictionary is
 * reached without an instance. The handlers only take effect once Register has run on the
 * AppDomain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class iTweenPath_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits every lookup to members declared on iTweenPath itself, so
            // inherited members are not found here. Public with both Instance and Static covers
            // instance members as well as statics such as GetPath and paths.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(iTweenPath);

            // An empty type array matches only the parameterless overload. args is reassigned
            // before every lookup, so each GetMethod call selects the overload with exactly that
            // signature.
            args = new Type[]{};
            method = type.GetMethod("RefreshLocalPoint", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RefreshLocalPoint_0);
            args = new Type[]{};
            method = type.GetMethod("RefreshPoint", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RefreshPoint_1);
            args = new Type[]{};
            method = type.GetMethod("SaveNodes", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SaveNodes_2);
            // InitPath is bound only to the overload taking a single WordStrokes argument.
            args = new Type[]{typeof(WordStrokes)};
            method = type.GetMethod("InitPath", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, InitPath_3);
            // GetPath and GetPathReversed are called without an instance in the handlers below,
            // and each takes the requested name string as its only argument.
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("GetPath", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetPath_4);
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("GetPathReversed", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetPathReversed_5);

            // Each field gets both a getter and a setter, so script reads and writes of these
            // iTweenPath fields go through the accessor handlers below rather than reflection.
            field = type.GetField("pathName", flag);
            app.RegisterCLRFieldGetter(field, get_pathName_0);
            app.RegisterCLRFieldSetter(field, set_pathName_0);
            field = type.GetField("pathColor", flag);
            app.RegisterCLRFieldGetter(field, get_pathColor_1);
            app.RegisterCLRFieldSetter(field, set_pathColor_1);
            field = type.GetField("nodes", flag);
            app.RegisterCLRFieldGetter(field, get_nodes_2);
            app.RegisterCLRFieldSetter(field, set_nodes_2);
            field = type.GetField("nodeCount", flag);
            app.RegisterCLRFieldGetter(field, get_nodeCount_3);
            app.RegisterCLRFieldSetter(field, set_nodeCount_3);
            field = type.GetField("paths", flag);
            app.RegisterCLRFieldGetter(field, get_paths_4);
            app.RegisterCLRFieldSetter(field, set_paths_4);
            field = type.GetField("initialized", flag);
            app.RegisterCLRFieldGetter(field, get_initialized_5);
            app.RegisterCLRFieldSetter(field, set_initialized_5);
            field = type.GetField("initialName", flag);
            app.RegisterCLRFieldGetter(field, get_initialName_6);
            app.RegisterCLRFieldSetter(field, set_initialName_6);
            field = type.GetField("pathVisible", flag);
            app.RegisterCLRFieldGetter(field, get_pathVisible_7);
            app.RegisterCLRFieldSetter(field, set_pathVisible_7);
            field = type.GetField("m_localPoint", flag);
            app.RegisterCLRFieldGetter(field, get_m_localPoint_8);
            app.RegisterCLRFieldSetter(field, set_m_localPoint_8);
            field = type.GetField("m_IsMotionNodes", flag);
            app.RegisterCLRFieldGetter(field, get_m_IsMotionNodes_9);
            app.RegisterCLRFieldSetter(field, set_m_IsMotionNodes_9);
            field = type.GetField("m_offset", flag);
            app.RegisterCLRFieldGetter(field, get_m_offset_10);
            app.RegisterCLRFieldSetter(field, set_m_offset_10);


            // Lets the interpreter build a default iTweenPath, or an array of length s, without
            // reflection.
            app.RegisterCLRCreateDefaultInstance(type, () => new iTweenPath());
            app.RegisterCLRCreateArrayInstance(type, s => new iTweenPath[s]);

            // The parameterless constructor is looked up with the same flags and redirected to
            // Ctor_0, so constructing an iTweenPath from script runs the host constructor.
            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        /// <summary>
        /// Redirect for the instance method RefreshLocalPoint. The only stack slot is the instance
        /// at __esp - 1, so __ret points at that slot. Returning it consumes the call's arguments
        /// and pushes no result.
        /// </summary>
        static StackObject* RefreshLocalPoint_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A null instance passes the cast and then fails at the call with
            // NullReferenceException. A non-null value that is not an iTweenPath makes the cast
            // throw InvalidCastException.
            iTweenPath instance_of_this_method = (iTweenPath)typeof(iTweenPath).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot can be freed before the call because the instance is already held in a
            // local.
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.RefreshLocalPoint();

            return __ret;
        }

        /// <summary>
        /// Same stack layout as RefreshLocalPoint_0: one instance slot, no result, and __ret
        /// returned unchanged.
        /// </summary>
        static StackObject* RefreshPoint_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            iTweenPath instance_of_this_method = (iTweenPath)typeof(iTweenPath).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.RefreshPoint();

            return __ret;
        }

        /// <summary>
        /// SaveNodes returns a value, so after the call the result is written at __ret, in the slot
        /// the instance occupied.
        /// </summary>
        static StackObject* SaveNodes_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            iTweenPath instance_of_this_method = (iTweenPath)typeof(iTweenPath).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SaveNodes();

            object obj_result_of_this_method = result_of_this_method;
            // If the result is a cross-binding adaptor wrapping a script-side instance, the
            // wrapped ILInstance is pushed instead. The script then receives its own object rather
            // than the host adaptor.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Instance method with one argument. Arguments sit above the instance, so the WordStrokes
        /// value is at __esp - 1 and the instance is at __esp - 2. With __esp at slot 10, _node is
        /// read from 9 and the instance from 8. The returned __ret is 8, which removes both slots.
        /// </summary>
        static StackObject* InitPath_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The argument is read and freed before the instance, working down from the top of the
            // stack.
            WordStrokes _node = (WordStrokes)typeof(WordStrokes).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            iTweenPath instance_of_this_method = (iTweenPath)typeof(iTweenPath).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.InitPath(_node);

            return __ret;
        }

        /// <summary>
        /// Redirect for a call with no instance slot. The single string argument at __esp - 1 is
        /// also the slot that receives the result.
        /// </summary>
        static StackObject* GetPath_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String _requestedName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = iTweenPath.GetPath(_requestedName);

            // The result replaces the name argument in the same slot, so the stack ends one slot
            // above where the call began.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same stack layout as GetPath_4, calling GetPathReversed instead.
        /// </summary>
        static StackObject* GetPathReversed_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String _requestedName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = iTweenPath.GetPathReversed(_requestedName);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// Accessors receive the target boxed as object in o. Getters box value-type fields on
        /// return, and setters cast or unbox v to the field's exact type, so a boxed value of a
        /// different type throws InvalidCastException.
        /// </summary>
        static object get_pathName_0(ref object o)
        {
            return ((iTweenPath)o).pathName;
        }
        static void set_pathName_0(ref object o, object v)
        {
            ((iTweenPath)o).pathName = (System.String)v;
        }
        /// <summary>
        /// Color is a struct, so the getter returns a boxed copy and only the setter changes the
        /// stored colour.
        /// </summary>
        static object get_pathColor_1(ref object o)
        {
            return ((iTweenPath)o).pathColor;
        }
        static void set_pathColor_1(ref object o, object v)
        {
            ((iTweenPath)o).pathColor = (UnityEngine.Color)v;
        }
        static object get_nodes_2(ref object o)
        {
            return ((iTweenPath)o).nodes;
        }
        /// <summary>
        /// The setter stores the list reference itself. Later changes to the list made through
        /// either reference are seen through both.
        /// </summary>
        static void set_nodes_2(ref object o, object v)
        {
            ((iTweenPath)o).nodes = (System.Collections.Generic.List<UnityEngine.Vector3>)v;
        }
        static object get_nodeCount_3(ref object o)
        {
            return ((iTweenPath)o).nodeCount;
        }
        static void set_nodeCount_3(ref object o, object v)
        {
            ((iTweenPath)o).nodeCount = (System.Int32)v;
        }
        /// <summary>
        /// paths is static, so both accessors ignore o and act on the single dictionary shared by
        /// every iTweenPath. A value assigned here replaces it for all instances.
        /// </summary>
        static object get_paths_4(ref object o)
        {
            return iTweenPath.paths;
        }
        static void set_paths_4(ref object o, object v)
        {
            iTweenPath.paths = (System.Collections.Generic.Dictionary<System.String, iTweenPath>)v;
        }
        static object get_initialized_5(ref object o)
        {
            return ((iTweenPath)o).initialized;
        }
        static void set_initialized_5(ref object o, object v)
        {
            ((iTweenPath)o).initialized = (System.Boolean)v;
        }
        static object get_initialName_6(ref object o)
        {
            return ((iTweenPath)o).initialName;
        }
        static void set_initialName_6(ref object o, object v)
        {
            ((iTweenPath)o).initialName = (System.String)v;
        }
        static object get_pathVisible_7(ref object o)
        {
            return ((iTweenPath)o).pathVisible;
        }
        static void set_pathVisible_7(ref object o, object v)
        {
            ((iTweenPath)o).pathVisible = (System.Boolean)v;
        }
        /// <summary>
        /// Like nodes, m_localPoint is a list reference, so the getter gives the script the live
        /// list, not a copy.
        /// </summary>
        static object get_m_localPoint_8(ref object o)
        {
            return ((iTweenPath)o).m_localPoint;
        }
        static void set_m_localPoint_8(ref object o, object v)
        {
            ((iTweenPath)o).m_localPoint = (System.Collections.Generic.List<UnityEngine.Vector3>)v;
        }
        static object get_m_IsMotionNodes_9(ref object o)
        {
            return ((iTweenPath)o).m_IsMotionNodes;
        }
        static void set_m_IsMotionNodes_9(ref object o, object v)
        {
            ((iTweenPath)o).m_IsMotionNodes = (System.Boolean)v;
        }
        /// <summary>
        /// m_offset is a Vector3 struct. The getter returns a boxed copy, so editing that copy
        /// leaves the field unchanged until the setter writes a value back.
        /// </summary>
        static object get_m_offset_10(ref object o)
        {
            return ((iTweenPath)o).m_offset;
        }
        static void set_m_offset_10(ref object o, object v)
        {
            ((iTweenPath)o).m_offset = (UnityEngine.Vector3)v;
        }


        /// <summary>
        /// Redirect for the parameterless constructor. With no argument slots, __ret equals __esp
        /// and the new object is pushed on top of the stack.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = new iTweenPath();

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
