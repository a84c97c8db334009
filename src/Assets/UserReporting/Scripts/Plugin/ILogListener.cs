/*
 * Declares a callback that receives a log message, its stack trace and the Unity log type.
 */
using UnityEngine;

namespace Assets.UserReporting.Scripts.Plugin
{
	public interface ILogListener
	{
		void ReceiveLogMessage(string logString, string stackTrace, LogType logType);
	}
}
