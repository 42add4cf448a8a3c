/*
 * Registers UnityEngine.WaitForSeconds with the ILRuntime app domain. Interpreted code can then
 * allocate native arrays of it, and its public constructor that takes one Single is routed to
 * Ctor_0.
 */
using System;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class UnityEngine_WaitForSeconds_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(UnityEngine.WaitForSeconds);
            // The factory builds a native WaitForSeconds[] of length s whenever interpreted code
            // allocates an array of this type.
            app.RegisterCLRCreateArrayInstance(type, s => new UnityEngine.WaitForSeconds[s]);
            args = new Type[] { typeof(System.Single) };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }
    }
}
