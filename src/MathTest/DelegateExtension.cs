/*
 * Calls an instance method of any object by its name through reflection, whether public or not,
 * and rethrows whatever the called method throws as itself rather than wrapped.
 */
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace MathTest
{
    /// <summary>Calls a method of an object by name, private ones too.</summary>
    public class DelegateExtension
    {
        public static readonly DelegateExtension reference = new DelegateExtension();

        public object InvokePrivateMethod(object target, string methodName, object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the called method's own exception with its original stack trace kept,
                // so the return after it never runs.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }
    }
}
