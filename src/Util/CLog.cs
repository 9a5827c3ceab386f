/*
 * Writes timestamped LOG and ERROR lines to a file opened with Open, or to the Unity console while
 * no file is open. A single lock guards the writer, so Open, Close and writes from several threads
 * do not interleave. ErrorLog tags each line with the calling method's type and name. The file is
 * closed when the application quits.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.IO;

public class CLog : MonoSingleton<CLog>
{
	public enum ErrorCode
	{
		None = 0,
		TrainingChapter01Wnd_OnInit_NULL01,
		TrainingChapter01Wnd_OnInit_NULL02,
		TrainingChapter01Wnd_OnInit_NULL03,
		TrainingChapter01Wnd_OnInit_NULL04,
		TrainingChapter01Wnd_OnInit_NULL05,
		TrainingChapter01Wnd_OnShow_NULL01,
		TrainingItemSetter_Init_NULL01,
		TrainingItemSetter_FindInfo_NULL01,
		TrainingItemSetter_SetMessageBox_NULL02,
		GameTrainingLabelUpdater_InitCollider_NULL02,
	}

	public enum TYPE
	{
		NONE = 0,
		THE_TRAINING_CONTROL_INIT_USE_OBJECT_FILE_NULL,
		THE_GAME_WND_NULL,
		THE_TURN_COMPLETE_WND_NULL,
		THE_UNIT_MANAGER_NULL,
		THE_SELECTOR_NULL,
		THE_MAP_MANAGER_NULL,
		THE_UI_CAMERA_NULL,
	}

	//***********************************************************
	// Fields
	//***********************************************************

	private	StreamWriter	writer	= null;
	/// <summary>
	/// Guards writer. Open calls Close while already holding it, which works because C# locks are
	/// reentrant.
	/// </summary>
	private	readonly object	locker	= new object();

	//***********************************************************
	// Funtions
	//***********************************************************

	public void Open(string path)
	{
		lock (locker)
		{
			Close();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The file is opened in append mode, so earlier logs are kept. With AutoFlush set,
			// each line reaches the file as soon as it is written.
			writer = new StreamWriter(path, true);
			writer.AutoFlush = true;
		}
	}

	public void Close()
	{
		lock (locker)
		{
			if (writer == null)
				return;
			writer.Dispose();
			writer = null;
		}
	}

	public void Log(string message)
	{
		Write("LOG", message);
	}

	// 호출한 메소드와 코드(번호, 문자열, enum)를 남긴다.
	public void ErrorLog(object code = null)
	{
		// Frame 1 is the method that called ErrorLog. A call from TimeWnd.OnInit with 2 logs
		// "TimeWnd.OnInit 2"; a call with no code logs only the caller.
		System.Reflection.MethodBase method = new StackFrame(1, false).GetMethod();
		string caller = method == null ? "?" : method.DeclaringType + "." + method.Name;
		Write("ERROR", caller + " " + code);
	}

	private void Write(string level, string message)
	{
		string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message;
		lock (locker)
		{
			// Without an open file, the same formatted line goes to Debug.Log.
			if (writer != null)
				writer.WriteLine(line);
			else
				UnityEngine.Debug.Log(line);
		}
	}

	void OnApplicationQuit()
	{
		Close();
	}
}
