/*
 * Lets scripts run by the ILRuntime interpreter call the host iTweenUtil type through registered
 * handlers instead of reflection. Register looks up thirteen helper methods by exact signature and
 * binds each to a same-named handler with a numeric suffix. It then registers default-instance and
 * array factories and redirects the parameterless constructor to Ctor_0. Ctor_0 builds a new
 * iTweenUtil and pushes it onto the interpreter stack. Register has to run on the AppDomain before
 * the redirections take effect.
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
    unsafe partial class iTweenUtil_Binding
    {
        /// <summary>
        /// Every lookup passes an explicit type array, so only the overload whose parameters match
        /// that array exactly is bound.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly keeps lookups to members declared on iTweenUtil, so helpers inherited
            // from a base type are not found. Instance and Static together allow either kind of
            // method to match.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            Type[] args;
            // All lookups target iTweenUtil. args is rebuilt before each lookup even where the
            // signature repeats the previous one.
            Type type = typeof(iTweenUtil);

            // The ten move, scale and rotate helpers share one eight-parameter signature. In
            // order, it takes two GameObjects, a Vector3, two floats, a string, an iTween.EaseType
            // and an iTween.LoopType. A method whose parameters differ in type or order is not
            // matched by this lookup.
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("MoveTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MoveTo_0);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("MoveFrom", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MoveFrom_1);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("ScaleTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ScaleTo_2);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("ScaleFrom", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ScaleFrom_3);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("ScaleAdd", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ScaleAdd_4);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("ScaleBy", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ScaleBy_5);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("RotateTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RotateTo_6);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("RotateFrom", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RotateFrom_7);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("RotateAdd", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RotateAdd_8);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(UnityEngine.Vector3), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("RotateBy", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RotateBy_9);
            // FadeTo, FadeFrom and ValueTo put a float in third place instead of the Vector3,
            // giving three floats in a row before the string.
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(System.Single), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("FadeTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FadeTo_10);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(System.Single), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("FadeFrom", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FadeFrom_11);
            args = new Type[]{typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(System.Single), typeof(System.Single), typeof(System.Single), typeof(System.String), typeof(global::iTween.EaseType), typeof(global::iTween.LoopType)};
            method = type.GetMethod("ValueTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ValueTo_12);


            // Lets the interpreter create a default iTweenUtil, or an array of length s, without
            // reflection.
            app.RegisterCLRCreateDefaultInstance(type, () => new iTweenUtil());
            app.RegisterCLRCreateArrayInstance(type, s => new iTweenUtil[s]);

            // An empty type array selects only the parameterless constructor, which is redirected
            // to Ctor_0.
            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        /// <summary>
        /// Constructor redirect. The constructor takes no arguments, so no slots are read or freed,
        /// and Minus with 0 makes __ret equal to __esp.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = new iTweenUtil();

            // The new instance is written at __ret, the current top of the stack. The pointer
            // PushObject returns becomes the new stack top the interpreter continues from.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }
}
