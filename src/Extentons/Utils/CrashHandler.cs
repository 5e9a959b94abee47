using Extentons.Bridge;
using UnityEngine;

namespace Extentons.Utils
{
    /// <summary>
    /// From its construction on, sends each exception that the game logs to the phone's crash reporter.
    /// </summary>
    public class CrashHandler
    {
        private readonly INativeBridge _bridge = new AndroidStaticBridge("sdk.CrashReporter");

        public CrashHandler(MonoBehaviour listener)
        {
            Application.logMessageReceived += OnLogMessage;
        }

        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                _bridge.Invoke("reportException", condition, stackTrace);
            }
        }
    }
}
