/*
 * Binds DragonBones.LanbetroFactory for ILRuntime scripts. Register resolves four instance
 * methods, three fields and the DataParser constructor by name and parameter list, and attaches a
 * stub to each one. Each method stub reads its values from the interpreter stack from the top
 * down: the last argument first and the instance last. It converts each value with CheckCLRTypes
 * and frees its slot, then calls the real factory method. A method with a result pushes it into
 * the slot the instance used. Scripts can read and replace the two asset dictionaries, but can
 * only read the static shared factory.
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
    /// <summary>
    /// Declared unsafe because every stub reads and writes raw StackObject pointers, and the stubs
    /// are reached only through the delegates that Register hands to the AppDomain.
    /// </summary>
    unsafe class DragonBones_LanbetroFactory_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Only members declared on LanbetroFactory itself are found. An inherited method or field
            // would resolve to null here.
            BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::DragonBones.LanbetroFactory);

            // Parameter types must match exactly. If the LanbetroFactory signature changes, GetMethod
            // returns null for that entry.
            args = new Type[]{typeof(System.String), typeof(UnityEngine.TextAsset)};
            // The stub's stack offsets assume exactly this parameter list (string, TextAsset), so
            // the args array and AddTextAsset_0 have to change together.
            method = type.GetMethod("AddTextAsset", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, AddTextAsset_0);
            args = new Type[]{typeof(System.String), typeof(UnityEngine.Texture2D)};
            method = type.GetMethod("AddTexture2D", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, AddTexture2D_1);
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("LoadTextAsset", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, LoadTextAsset_2);
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("LoadTexture2D", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, LoadTexture2D_3);

            // Both dictionary fields are instance fields. Their getter and setter cast o to
            // LanbetroFactory before touching the field.
            field = type.GetField("textAssetList", flag);
            app.RegisterCLRFieldGetter(field, get_textAssetList_0);
            app.RegisterCLRFieldSetter(field, set_textAssetList_0);
            field = type.GetField("texture2DList", flag);
            app.RegisterCLRFieldGetter(field, get_texture2DList_1);
            app.RegisterCLRFieldSetter(field, set_texture2DList_1);
            // lanbetroFactory is static and gets only a getter, so scripts can read the shared instance
            // but cannot replace it.
            field = type.GetField("lanbetroFactory", flag);
            app.RegisterCLRFieldGetter(field, get_lanbetroFactory_2);


            // Only array creation is registered, with no default instance. Constructing a
            // LanbetroFactory goes through the DataParser constructor bound below.
            app.RegisterCLRCreateArrayInstance(type, s => new global::DragonBones.LanbetroFactory[s]);

            args = new Type[]{typeof(DragonBones.DataParser)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        /// <summary>
        /// Stack on entry, from the top down: esp-1 holds data, esp-2 holds textAssetName and esp-3
        /// holds the factory instance, because the instance is pushed first and the arguments
        /// follow from left to right.
        /// </summary>
        static StackObject* AddTextAsset_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // AddTextAsset returns void, so __ret is the lowest of the three slots, and returning
            // it pops the instance and both arguments. For example, if esp is at slot 10, the new
            // top is slot 7.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.TextAsset data = (UnityEngine.TextAsset)typeof(UnityEngine.TextAsset).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Each slot is freed as soon as its value has been converted into a local, so by the
            // time the call runs, the locals hold the only references taken from the stack.
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String textAssetName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The instance is read last because it lies deepest, below both arguments.
            DragonBones.LanbetroFactory instance_of_this_method = (DragonBones.LanbetroFactory)typeof(DragonBones.LanbetroFactory).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.AddTextAsset(textAssetName, data);

            return __ret;
        }

        /// <summary>
        /// Same layout as AddTextAsset_0: texture at esp-1, fileName at esp-2 and the instance at
        /// esp-3, with a void result that pops all three slots.
        /// </summary>
        static StackObject* AddTexture2D_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Texture2D texture = (UnityEngine.Texture2D)typeof(UnityEngine.Texture2D).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String fileName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            DragonBones.LanbetroFactory instance_of_this_method = (DragonBones.LanbetroFactory)typeof(DragonBones.LanbetroFactory).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.AddTexture2D(fileName, texture);

            return __ret;
        }

        /// <summary>
        /// Instance at esp-2 and textAssetName at esp-1. The result overwrites the instance slot,
        /// so two slots shrink to one.
        /// </summary>
        static StackObject* LoadTextAsset_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // __ret is the instance slot. For example, if esp is at slot 10, the result lands in
            // slot 8 and the new top is slot 9.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String textAssetName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            DragonBones.LanbetroFactory instance_of_this_method = (DragonBones.LanbetroFactory)typeof(DragonBones.LanbetroFactory).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.LoadTextAsset(textAssetName);

            object obj_result_of_this_method = result_of_this_method;
            // If the returned object is a cross-binding adaptor that wraps a script object, its
            // ILInstance is pushed so that interpreted code gets its own object back. Otherwise
            // the CLR object is pushed as it is.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same stack layout as LoadTextAsset_2, but the Texture2D result is pushed directly
        /// without the adaptor check.
        /// </summary>
        static StackObject* LoadTexture2D_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String textAssetName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            DragonBones.LanbetroFactory instance_of_this_method = (DragonBones.LanbetroFactory)typeof(DragonBones.LanbetroFactory).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.LoadTexture2D(textAssetName);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// LanbetroFactory.textAssetList 2
        /// </summary>
        static object get_textAssetList_0(ref object o)
        {
            // Returns the dictionary reference held by the factory, so entries that a script adds
            // or removes change the factory's own dictionary.
            return ((global::DragonBones.LanbetroFactory)o).textAssetList;
        }
        /// <summary>
        /// Replaces the whole dictionary. The value must be a Dictionary&lt;string, TextAsset&gt;
        /// or null, and any other object throws InvalidCastException.
        /// </summary>
        static void set_textAssetList_0(ref object o, object v)
        {
            ((global::DragonBones.LanbetroFactory)o).textAssetList = (System.Collections.Generic.Dictionary<System.String, UnityEngine.TextAsset>)v;
        }

        /// <summary>
        /// LanbetroFactory.texture2DList 2
        /// </summary>
        static object get_texture2DList_1(ref object o)
        {
            return ((global::DragonBones.LanbetroFactory)o).texture2DList;
        }
        /// <summary>
        /// Same as the text-asset setter, but the value must be a Dictionary&lt;string,
        /// Texture2D&gt; or null.
        /// </summary>
        static void set_texture2DList_1(ref object o, object v)
        {
            ((global::DragonBones.LanbetroFactory)o).texture2DList = (System.Collections.Generic.Dictionary<System.String, UnityEngine.Texture2D>)v;
        }

        /// <summary>
        /// LanbetroFactory.lanbetroFactory 2
        /// </summary>
        static object get_lanbetroFactory_2(ref object o)
        {
            // The field is static, so o is not read and each call returns the shared instance that
            // the field holds at that moment.
            return global::DragonBones.LanbetroFactory.lanbetroFactory;
        }

        /// <summary>
        /// Handles script calls to new LanbetroFactory(dataParser). The argument is converted with
        /// CheckCLRTypes before the real constructor runs.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // A constructor has no instance slot, so __ret and the single argument slot are both
            // esp-1. The new factory takes the place of dataParser in that slot, and the stack
            // height stays the same.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            DragonBones.DataParser dataParser = (DragonBones.DataParser)typeof(DragonBones.DataParser).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = new global::DragonBones.LanbetroFactory(dataParser);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }
}
