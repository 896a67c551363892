/*
 * Starts Unity crash reporting on Awake, passing the application version.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class CrashLogger : MonoBehaviour
{
    private void Awake()
    {
        CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", Application.version, "User01");
    }
}
