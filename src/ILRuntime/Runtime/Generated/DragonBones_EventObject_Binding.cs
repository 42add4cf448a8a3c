/*
 * Exposes DragonBones.EventObject to ILRuntime-interpreted code through fixed delegates instead of
 * per-call reflection. Register looks up each public field and the parameterless constructor on
 * EventObject and passes a getter, a setter or a redirection delegate for each to the AppDomain.
 * The interpreter later calls these delegates when script code reads or writes one of those
 * fields, or constructs an EventObject. The static event-name fields get getters only, while each
 * instance field gets a getter and setter pair that casts the boxed object to EventObject.
 * Register is the entry point, and the other methods are reached only through the delegates it
 * registers.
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
    /// Declared unsafe because Ctor_0 works with raw StackObject pointers into the interpreter's
    /// evaluation stack.
    /// </summary>
    unsafe class DragonBones_EventObject_Binding
    {
        /// <summary>
        /// Every member is found by its name string, so if a member is renamed or removed, GetField
        /// or GetConstructor returns null for that entry.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Public together with Static and Instance finds both the event-name fields and the
            // per-event fields, and DeclaredOnly limits the lookup to members declared on
            // EventObject itself, leaving out those of any base class.
            BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::DragonBones.EventObject);

            // START through SOUND_EVENT are static and are registered with getters only, so
            // scripts can read them but no setter exists for assigning them.
            field = type.GetField("START", flag);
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
            // From here on the fields belong to each instance and get a getter and a setter. Each
            // setter casts the boxed value to the field's declared type, so a value of an
            // unrelated type throws InvalidCastException, while null passes through.
            field = type.GetField("type", flag);
            app.RegisterCLRFieldGetter(field, get_type_9);
            app.RegisterCLRFieldSetter(field, set_type_9);
            field = type.GetField("name", flag);
            app.RegisterCLRFieldGetter(field, get_name_10);
            app.RegisterCLRFieldSetter(field, set_name_10);
            field = type.GetField("frame", flag);
            app.RegisterCLRFieldGetter(field, get_frame_11);
            app.RegisterCLRFieldSetter(field, set_frame_11);
            field = type.GetField("data", flag);
            app.RegisterCLRFieldGetter(field, get_data_12);
            app.RegisterCLRFieldSetter(field, set_data_12);
            field = type.GetField("armature", flag);
            app.RegisterCLRFieldGetter(field, get_armature_13);
            app.RegisterCLRFieldSetter(field, set_armature_13);
            field = type.GetField("bone", flag);
            app.RegisterCLRFieldGetter(field, get_bone_14);
            app.RegisterCLRFieldSetter(field, set_bone_14);
            field = type.GetField("slot", flag);
            app.RegisterCLRFieldGetter(field, get_slot_15);
            app.RegisterCLRFieldSetter(field, set_slot_15);
            field = type.GetField("animationState", flag);
            app.RegisterCLRFieldGetter(field, get_animationState_16);
            app.RegisterCLRFieldSetter(field, set_animationState_16);


            // Registers a factory that builds an EventObject with its parameterless constructor,
            // and the next line registers one that builds an EventObject array of length s.
            app.RegisterCLRCreateDefaultInstance(type, () => new global::DragonBones.EventObject());
            app.RegisterCLRCreateArrayInstance(type, s => new global::DragonBones.EventObject[s]);

            // An empty Type array selects the parameterless constructor, which is then redirected
            // to Ctor_0 so that a script's new EventObject() runs through that stub.
            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }

        /// <summary>
        /// EventObject.START 0
        /// </summary>
        static object get_START_0(ref object o)
        {
            // o is not read here because the field is static, and every call returns the field's
            // current value as object.
            return global::DragonBones.EventObject.START;
        }

        /// <summary>
        /// EventObject.LOOP_COMPLETE 0
        /// </summary>
        static object get_LOOP_COMPLETE_1(ref object o)
        {
            return global::DragonBones.EventObject.LOOP_COMPLETE;
        }

        /// <summary>
        /// EventObject.COMPLETE 0
        /// </summary>
        static object get_COMPLETE_2(ref object o)
        {
            return global::DragonBones.EventObject.COMPLETE;
        }

        /// <summary>
        /// EventObject.FADE_IN 0
        /// </summary>
        static object get_FADE_IN_3(ref object o)
        {
            return global::DragonBones.EventObject.FADE_IN;
        }

        /// <summary>
        /// EventObject.FADE_IN_COMPLETE 0
        /// </summary>
        static object get_FADE_IN_COMPLETE_4(ref object o)
        {
            return global::DragonBones.EventObject.FADE_IN_COMPLETE;
        }

        /// <summary>
        /// EventObject.FADE_OUT 0
        /// </summary>
        static object get_FADE_OUT_5(ref object o)
        {
            return global::DragonBones.EventObject.FADE_OUT;
        }

        /// <summary>
        /// EventObject.FADE_OUT_COMPLETE 0
        /// </summary>
        static object get_FADE_OUT_COMPLETE_6(ref object o)
        {
            return global::DragonBones.EventObject.FADE_OUT_COMPLETE;
        }

        /// <summary>
        /// EventObject.FRAME_EVENT 0
        /// </summary>
        static object get_FRAME_EVENT_7(ref object o)
        {
            return global::DragonBones.EventObject.FRAME_EVENT;
        }

        /// <summary>
        /// EventObject.SOUND_EVENT 0
        /// </summary>
        static object get_SOUND_EVENT_8(ref object o)
        {
            return global::DragonBones.EventObject.SOUND_EVENT;
        }

        /// <summary>
        /// EventObject.type 1
        /// </summary>
        static object get_type_9(ref object o)
        {
            // o must be an EventObject. Any other object makes the cast throw
            // InvalidCastException, and a null o gets through the cast but throws
            // NullReferenceException on the field access.
            return ((global::DragonBones.EventObject)o).type;
        }
        /// <summary>
        /// The assignment goes through the cast reference, so it changes the object that o refers
        /// to and o itself needs no write-back.
        /// </summary>
        static void set_type_9(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).type = (System.String)v;
        }

        /// <summary>
        /// EventObject.name 1
        /// </summary>
        static object get_name_10(ref object o)
        {
            return ((global::DragonBones.EventObject)o).name;
        }
        static void set_name_10(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).name = (System.String)v;
        }

        /// <summary>
        /// EventObject.frame 1
        /// </summary>
        static object get_frame_11(ref object o)
        {
            return ((global::DragonBones.EventObject)o).frame;
        }
        /// <summary>
        /// frame, data, armature, bone, slot and animationState follow the same pattern with
        /// DragonBones types, and each cast accepts null and stores it unchanged.
        /// </summary>
        static void set_frame_11(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).frame = (global::DragonBones.AnimationFrameData)v;
        }

        /// <summary>
        /// EventObject.data 1
        /// </summary>
        static object get_data_12(ref object o)
        {
            return ((global::DragonBones.EventObject)o).data;
        }
        static void set_data_12(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).data = (global::DragonBones.CustomData)v;
        }

        /// <summary>
        /// EventObject.armature 1
        /// </summary>
        static object get_armature_13(ref object o)
        {
            return ((global::DragonBones.EventObject)o).armature;
        }
        static void set_armature_13(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).armature = (global::DragonBones.Armature)v;
        }

        /// <summary>
        /// EventObject.bone 1
        /// </summary>
        static object get_bone_14(ref object o)
        {
            return ((global::DragonBones.EventObject)o).bone;
        }
        static void set_bone_14(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).bone = (global::DragonBones.Bone)v;
        }

        /// <summary>
        /// EventObject.slot 1
        /// </summary>
        static object get_slot_15(ref object o)
        {
            return ((global::DragonBones.EventObject)o).slot;
        }
        static void set_slot_15(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).slot = (global::DragonBones.Slot)v;
        }

        /// <summary>
        /// EventObject.animationState 1
        /// </summary>
        static object get_animationState_16(ref object o)
        {
            return ((global::DragonBones.EventObject)o).animationState;
        }
        static void set_animationState_16(ref object o, object v)
        {
            ((global::DragonBones.EventObject)o).animationState = (global::DragonBones.AnimationState)v;
        }

        /// <summary>
        /// Runs in place of a script's new EventObject(). The constructor has no parameters, so no
        /// slot is read from or freed on the stack.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With zero arguments the return slot is esp itself, so the new object goes into the
            // current top slot and the stack grows by one entry.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = new global::DragonBones.EventObject();

            // PushObject writes the new object into the slot at __ret, keeps the reference in
            // __mStack, and returns the address just above that slot as the new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
