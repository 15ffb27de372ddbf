// Stand-in for the Unity engine's Android bridge and for the Android device behind it: the
// external storage folder, the game's activity (checkRes, showToast, showShare, newScreen) and
// UnityPlayer.UnitySendMessage.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;
        internal readonly object m_value;

        /// <summary>
        /// Only the first constructor argument is kept here and no Java object is created, while
        /// Unity calls the matching Java constructor with all the arguments.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            m_value = args.Length > 0 ? args[0] : null;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidDevice.Call(this, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)AndroidDevice.Call(this, methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidDevice.Call(this, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)AndroidDevice.Call(this, methodName, args);
        }

        /// <summary>
        /// A static field is answered by the same member lookup as a method in this stub, unlike
        /// Unity, which reads the Java field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return (T)AndroidDevice.Call(this, fieldName, new object[0]);
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's releases the Java object the wrapper
        /// holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidDevice
    {
        /// <summary>
        /// What Environment.getExternalStorageDirectory() names.
        /// </summary>
        public static string externalStorageDirectory = "sdcard";

        /// <summary>
        /// The open question of newScreen: the object and method that OK answers, or null.
        /// </summary>
        private static string[] s_question;

        public static bool questionOpen
        {
            get { return s_question != null; }
        }

        /// <summary>
        /// Answers the open question: OK sends its message with "", cancel drops it.
        /// </summary>
        public static void Answer(bool ok)
        {
            string[] question = s_question;
            s_question = null;
            if (question != null && ok)
            {
                UnitySendMessage(question[0], question[1], string.Empty);
            }
        }

        private static void UnitySendMessage(string objectName, string methodName, string text)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.LogWarning("UnitySendMessage: no object " + objectName);
                return;
            }
            go.SendMessage(methodName, text);
        }

        internal static object Call(AndroidJavaObject target, string member, object[] args)
        {
            switch (target.m_className + "." + member)
            {
                case "android.os.Environment.getExternalStorageDirectory":
                    return new AndroidJavaObject("java.io.File", externalStorageDirectory);
                case "java.io.File.toString":
                    return target.m_value;
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "com.unity3d.player.UnityPlayer.UnitySendMessage":
                    UnitySendMessage((string)args[0], (string)args[1], (string)args[2]);
                    return null;
                case "android.app.Activity.checkRes":
                    string source = Path.Combine(Application.dataPath, "assets", (string)args[1]);
                    if (!File.Exists((string)args[0]) && File.Exists(source))
                    {
                        File.Copy(source, (string)args[0]);
                    }
                    return null;
                case "android.app.Activity.showToast":
                    Debug.Log("Toast: " + args[0] + " (" + args[2] + ")");
                    return null;
                case "android.app.Activity.showShare":
                    Debug.Log("Share: " + args[1] + " " + args[2] + " " + args[3] + " (" + args[4] + ")");
                    return null;
                case "android.app.Activity.newScreen":
                    s_question = new string[] { (string)args[2], (string)args[3] };
                    Debug.Log("Question: " + args[1] + " (ok or cancel)");
                    return null;
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + target.m_className + "." + member);
        }
    }
}
