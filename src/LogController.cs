/*
 * Static wrapper over Unity's Debug logging. Log sends a message to the Debug call that matches
 * its LogType, and Break pauses the editor. StartTimer and EndTimer share one Stopwatch to time a
 * span.
 */
using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
///  Provides interface to the unity debug functionality.
///  Makes use of proper unity checking for debug builds.
/// </summary>

public class LogController{
	public enum LogType {Info, Warning, Error, Exception};
	static Stopwatch timer = null;
	public LogController() {
	}

	public static void Log(object message, LogType logType = LogType.Info){
		// Outside debug builds, only Exception entries get through.
		if(!UnityEngine.Debug.isDebugBuild && logType != LogType.Exception){
			return;
		}

		switch(logType){
		case LogType.Info:
			UnityEngine.Debug.Log(message);
			break;
		case LogType.Warning:
			UnityEngine.Debug.LogWarning(message);
			break;
		case LogType.Error:
			UnityEngine.Debug.LogError(message);
			break;
		case LogType.Exception:
			UnityEngine.Debug.LogException(new Exception(message.ToString()));
			break;
		}
	}

	public static void Break(){
		if(!UnityEngine.Debug.isDebugBuild){
			return;
		}

		UnityEngine.Debug.Break();
	}

	public static void StartTimer(){
		timer = Stopwatch.StartNew();
	}

	public static float EndTimer(){
		timer.Stop();
		// Converts whole milliseconds to seconds, so 1500 ms gives 1.5; StartTimer must run first
		// because timer starts null.
		return timer.ElapsedMilliseconds/1000f;
	}
}
