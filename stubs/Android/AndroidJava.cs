// Stands in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject): UnityPlayer.currentActivity is the Android-side stand-in, AndroidSide.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        internal AndroidJavaObject(string className)
        {
            if (Application.platform != RuntimePlatform.Android) throw new Exception("AndroidJavaObject is only available on Android.");
            this.className = className;
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        object Invoke(string methodName, object[] args)
        {
            // Unlike Unity, which calls into any Java class, this stub answers only the activity
            // class and throws NoSuchMethodError for every other.
            if (className == AndroidSide.ActivityClass) return AndroidSide.Call(methodName, args);
            throw new Exception("java.lang.NoSuchMethodError: no non-static method with name='" + methodName + "' in class " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject(AndroidSide.ActivityClass);
            throw new Exception("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
