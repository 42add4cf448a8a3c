/*
 * Lets ILRuntime-interpreted scripts use DragonBonesDORSAVIK.EventObject by calling its real
 * members directly instead of through reflection. Register must run on the AppDomain before
 * scripts touch EventObject. It maps the static method ActionDataToInstance and the parameterless
 * constructor to redirection functions, the nine static event-name fields to getters, and the nine
 * instance fields to getter and setter pairs. Redirections read their arguments from the
 * interpreter's evaluation stack at offsets below __esp, free those slots, call the real member,
 * and return the new stack top. Field accessors pass values boxed as object and cast them back to
 * the field's type.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Bridges DragonBonesDORSAVIK.EventObject into the ILRuntime interpreter: method redirections,
    /// field accessors and instance and array factories. unsafe is needed because redirections work
    /// on raw StackObject pointers.
    /// </summary>
    unsafe class DragonBonesDORSAVIK_EventObject_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Public excludes non-public members, and DeclaredOnly limits lookups to members
            // declared on EventObject itself, so inherited members are not matched here.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(DragonBonesDORSAVIK.EventObject);
            // The order of the Type array must match the parameter order of ActionDataToInstance
            // exactly, because GetMethod selects the overload by this signature.
            args = new Type[] { typeof(DragonBonesDORSAVIK.ActionData), typeof(DragonBonesDORSAVIK.EventObject), typeof(DragonBonesDORSAVIK.Armature) };
            method = type.GetMethod("ActionDataToInstance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ActionDataToInstance_0);
            field = type.GetField("START", flag);
            // The static constant fields get only getters, so scripts can read these event names
            // but have no registered path to assign them.
            app.RegisterCLRFieldGetter(field, get_START_0);
            field = type.GetField("LOOP_COMPLETE", flag);
            app.RegisterCLRFieldGetter(field, get_LOOP_COMPLETE_1);
            field = type.GetField("COMPLETE", flag);
            app.RegisterCLRFieldGetter(field, get_COMPLETE_2);
            field = type.GetField("FADE_IN", flag);
            app.RegisterCLRFieldGetter(field, get_FADE_IN_3);
            field = type.GetField("FADE_IN_COMPLETE", flag);
            app.RegisterCLRFieldGetter(field, get_FADE_IN_COMPLETE_4);
            field = type.GetField("FADE_OUT", flag);
            app.RegisterCLRFieldGetter(field, get_FADE_OUT_5);
            field = type.GetField("FADE_OUT_COMPLETE", flag);
            app.RegisterCLRFieldGetter(field, get_FADE_OUT_COMPLETE_6);
            field = type.GetField("FRAME_EVENT", flag);
            app.RegisterCLRFieldGetter(field, get_FRAME_EVENT_7);
            field = type.GetField("SOUND_EVENT", flag);
            app.RegisterCLRFieldGetter(field, get_SOUND_EVENT_8);
            // Each instance field from here on gets both a getter and a setter, so scripts can
            // read and assign it on an EventObject created natively.
            field = type.GetField("time", flag);
            app.RegisterCLRFieldGetter(field, get_time_9);
            app.RegisterCLRFieldSetter(field, set_time_9);
            field = type.GetField("type", flag);
            app.RegisterCLRFieldGetter(field, get_type_10);
            app.RegisterCLRFieldSetter(field, set_type_10);
            field = type.GetField("name", flag);
            app.RegisterCLRFieldGetter(field, get_name_11);
            app.RegisterCLRFieldSetter(field, set_name_11);
            field = type.GetField("armature", flag);
            app.RegisterCLRFieldGetter(field, get_armature_12);
            app.RegisterCLRFieldSetter(field, set_armature_12);
            field = type.GetField("bone", flag);
            app.RegisterCLRFieldGetter(field, get_bone_13);
            app.RegisterCLRFieldSetter(field, set_bone_13);
            field = type.GetField("slot", flag);
            app.RegisterCLRFieldGetter(field, get_slot_14);
            app.RegisterCLRFieldSetter(field, set_slot_14);
            field = type.GetField("animationState", flag);
            app.RegisterCLRFieldGetter(field, get_animationState_15);
            app.RegisterCLRFieldSetter(field, set_animationState_15);
            field = type.GetField("actionData", flag);
            app.RegisterCLRFieldGetter(field, get_actionData_16);
            app.RegisterCLRFieldSetter(field, set_actionData_16);
            field = type.GetField("data", flag);
            app.RegisterCLRFieldGetter(field, get_data_17);
            app.RegisterCLRFieldSetter(field, set_data_17);


            // These factories let the interpreter create an EventObject, or an EventObject array
            // of length s, by direct construction instead of reflection.
            app.RegisterCLRCreateDefaultInstance(type, () => new DragonBonesDORSAVIK.EventObject());
            app.RegisterCLRCreateArrayInstance(type, s => new DragonBonesDORSAVIK.EventObject[s]);
            // An empty Type array selects the parameterless constructor, which is then redirected
            // to Ctor_0.
            args = new Type[] { };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }


        /// <summary>
        /// The interpreter pushes arguments left to right, so the last parameter lies nearest the
        /// top. With three arguments, esp-1 holds armature, esp-2 holds instance and esp-3 holds
        /// actionData. Each slot is read, converted and freed before the call.
        /// </summary>
        static StackObject* ActionDataToInstance_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The method returns void, so the new stack top is the slot of the first argument:
            // returning esp-3 pops all three arguments and pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // CheckCLRTypes turns the value read from the slot into the CLR form expected for
            // Armature before the cast. A value of the wrong type makes the cast throw.
            DragonBonesDORSAVIK.Armature @armature = (DragonBonesDORSAVIK.Armature)typeof(DragonBonesDORSAVIK.Armature).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Freeing the slot as soon as it has been read releases what the slot holds before the
            // stack area is reused by the result.
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            DragonBonesDORSAVIK.EventObject @instance = (DragonBonesDORSAVIK.EventObject)typeof(DragonBonesDORSAVIK.EventObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            DragonBonesDORSAVIK.ActionData @actionData = (DragonBonesDORSAVIK.ActionData)typeof(DragonBonesDORSAVIK.ActionData).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            // ActionDataToInstance is static, so no this pointer sits on the stack; the
            // EventObject is passed as an ordinary argument.
            DragonBonesDORSAVIK.EventObject.ActionDataToInstance(actionData, instance, armature);
            return __ret;
        }

        /// <summary>
        /// Static field getters ignore o, since no instance is needed to read the value.
        /// </summary>
        static object get_START_0(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.START;
        }

        static object get_LOOP_COMPLETE_1(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.LOOP_COMPLETE;
        }

        static object get_COMPLETE_2(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.COMPLETE;
        }

        static object get_FADE_IN_3(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.FADE_IN;
        }

        static object get_FADE_IN_COMPLETE_4(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.FADE_IN_COMPLETE;
        }

        static object get_FADE_OUT_5(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.FADE_OUT;
        }

        static object get_FADE_OUT_COMPLETE_6(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.FADE_OUT_COMPLETE;
        }

        static object get_FRAME_EVENT_7(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.FRAME_EVENT;
        }

        static object get_SOUND_EVENT_8(ref object o)
        {
            return DragonBonesDORSAVIK.EventObject.SOUND_EVENT;
        }

        /// <summary>
        /// The float field is returned boxed as object.
        /// </summary>
        static object get_time_9(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).time;
        }
        /// <summary>
        /// The unboxing cast needs v to be a boxed float exactly; a boxed double or int throws
        /// InvalidCastException rather than being converted.
        /// </summary>
        static void set_time_9(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).time = (System.Single)v;
        }
        static object get_type_10(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).type;
        }
        /// <summary>
        /// A null v casts to string without error, so scripts can set type to null.
        /// </summary>
        static void set_type_10(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).type = (System.String)v;
        }
        static object get_name_11(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).name;
        }
        static void set_name_11(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).name = (System.String)v;
        }
        static object get_armature_12(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).armature;
        }
        /// <summary>
        /// Reference casts accept null and throw InvalidCastException when v is some other type.
        /// The same applies to bone, slot, animationState, actionData and data below.
        /// </summary>
        static void set_armature_12(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).armature = (DragonBonesDORSAVIK.Armature)v;
        }
        static object get_bone_13(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).bone;
        }
        static void set_bone_13(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).bone = (DragonBonesDORSAVIK.Bone)v;
        }
        static object get_slot_14(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).slot;
        }
        static void set_slot_14(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).slot = (DragonBonesDORSAVIK.Slot)v;
        }
        static object get_animationState_15(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).animationState;
        }
        static void set_animationState_15(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).animationState = (DragonBonesDORSAVIK.AnimationState)v;
        }
        static object get_actionData_16(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).actionData;
        }
        static void set_actionData_16(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).actionData = (DragonBonesDORSAVIK.ActionData)v;
        }
        static object get_data_17(ref object o)
        {
            return ((DragonBonesDORSAVIK.EventObject)o).data;
        }
        static void set_data_17(ref object o, object v)
        {
            ((DragonBonesDORSAVIK.EventObject)o).data = (DragonBonesDORSAVIK.UserData)v;
        }


        /// <summary>
        /// With no arguments, the result slot is esp itself. PushObject stores the new object there
        /// and returns the pointer one slot above it, so the stack grows by one.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            // The object is created natively, so scripts receive a real CLR EventObject that the
            // field accessors above can cast.
            var result_of_this_method = new DragonBonesDORSAVIK.EventObject();

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
