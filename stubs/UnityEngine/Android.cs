// Stand-in for the phone's Java side and the game's Android code (AndroidJavaObject, AndroidJavaClass): Unity2AndroidAD
// answers this machine's ids; the UnityPlayer activity answers VisitorsLogin at once with CallbackVisitorsLogin, prints
// that its WeChat and real-name dialogs are open (a person answers from the host's console with SendMessage), and
// prints its toasts.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        /// <summary>
        /// The arguments are ignored and no Java object is made, unlike Unity, which creates the
        /// Java object with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "com.selviro.adunitylib.Unity2AndroidAD.GetPhoneBaseData":
                    return (T)(object)(AndroidId + "," + Mac);
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return (T)(object)new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.VisitorsLogin":
                    GameObject.Find("GameManager").SendMessage("CallbackVisitorsLogin", Mac + "," + AndroidId);
                    break;
                case "android.app.Activity.SdkLogin":
                    Debug.Log("[Android] WeChat login open: send GameManager CallbackWxLogin CODE, or WXUninstall CODE");
                    break;
                case "android.app.Activity.RealnameLogin":
                    Debug.Log("[Android] real-name check open: send GameManager ReadyToLogin DEVICE (an adult), or StopLogin TYPE,TITLE,DEVICE,LOGINTYPE (a minor)");
                    break;
                case "android.app.Activity.ShowToast":
                    Debug.Log("[toast] " + args[0]);
                    break;
                default:
                    // An unknown method is only logged and returns the default value, where Unity
                    // throws an AndroidJavaException.
                    Debug.Log("[Android] " + className + "." + methodName + " is not on this machine");
                    break;
            }
            return default(T);
        }

        /// <summary>
        /// Releases nothing, unlike Unity, which frees the Java reference.
        /// </summary>
        public void Dispose() { }

        static string AndroidId
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim().Substring(0, 16) : Environment.MachineName; }
        }

        static string Mac
        {
            get
            {
                byte[] address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                    .Select(n => n.GetPhysicalAddress().GetAddressBytes()).FirstOrDefault(a => a.Length > 0) ?? new byte[6];
                return string.Join(":", address.Select(b => b.ToString("x2")));
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        /// <summary>
        /// Reads no Java static field; Call handles the field name as if it were a method name.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return Call<T>(fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
    }
}
