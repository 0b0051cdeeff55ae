// Stand-in for TheNextFlow's Android native popups (TheNextFlow.UnityPlugins): there is no device toast
// here, so a toast is logged.
using UnityEngine;

namespace TheNextFlow.UnityPlugins
{
    public class AndroidNativePopups
    {
        public enum ToastDuration
        {
            SHORT,
            LONG
        }

        public static void OpenToast(string message, ToastDuration duration)
        {
            Debug.Log("Toast (" + duration + "): " + message);
        }
    }
}
