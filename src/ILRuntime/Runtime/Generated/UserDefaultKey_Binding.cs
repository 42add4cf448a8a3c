/*
 * Exposes the public static string field Gold of UserDefaultKey to the ILRuntime app domain by
 * registering a getter and a setter delegate, so interpreted reads and writes of Gold run these
 * methods.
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
    unsafe class UserDefaultKey_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            FieldInfo field;
            Type type = typeof(UserDefaultKey);

            field = type.GetField("Gold", flag);
            app.RegisterCLRFieldGetter(field, get_Gold_0);
            app.RegisterCLRFieldSetter(field, set_Gold_0);
        }



        /// <summary>
        /// The ref instance argument is ignored because Gold is static; the current string is
        /// returned boxed as object.
        /// </summary>
        static object get_Gold_0(ref object o)
        {
            return UserDefaultKey.Gold;
        }
        /// <summary>
        /// The cast accepts a string or null; any other value throws InvalidCastException.
        /// </summary>
        static void set_Gold_0(ref object o, object v)
        {
            UserDefaultKey.Gold = (System.String)v;
        }


    }
}
