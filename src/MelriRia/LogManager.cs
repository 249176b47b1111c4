/*
 * Captures Unity log output in a bounded in-memory history and lets other code subscribe to the
 * same stream. The singleton's constructor hooks Application.logMessageReceived and subscribes its
 * own list-appending handler first, so each message that reaches logHandler is stored before later
 * subscribers see it. Only the newest 200 entries are kept, and readers get copies or a formatted
 * string. The Log methods either go through Unity's Debug calls, which come back in through the
 * hook, or, when shouldLog is off, raise the event directly with a placeholder stack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One captured log entry; the copy constructor lets the history be handed out without sharing
	/// the stored objects.
	/// </summary>
	public class LogData
	{
		public string message;
		public string stack;
		public LogType type;
		
		public LogData(string message, string stack, LogType type)
		{
			this.message = message;
			this.stack = stack;
			this.type = type;
		}
		
		public LogData(LogData other)
		{
			message = other.message;
			stack = other.stack;
			type = other.type;
		}
	}
	
	public class LogManager 
	{
		public static readonly int MAX_NUMBER_OF_LOGS = 200;
		
		public static LogManager instance;
		
		/// <summary>
		/// When false, the Log methods bypass Unity's console and raise onMessageLogged directly
		/// with a stack of N/A.
		/// </summary>
		private bool shouldLog = true;
		
		private event Action<string, string, LogType> onMessageLogged;
		
		private List<LogData> recentLogs;
		
		private LogManager()
		{
			recentLogs = new List<LogData>();
			Application.logMessageReceived += logHandler;
			onMessageLogged += addLogToListOfLogs;
		}
		
		public static LogManager sharedManager 
		{ 
			get
			{
				if(instance == null)
				{
					instance = new LogManager();
				}
				return instance;
			}
		}
		
		public void RegisterForLogs(Action<string, string, LogType> action)
		{
			onMessageLogged += action;
		}
		
		public void deregisterForLogs(Action<string, string, LogType> action)
		{
			onMessageLogged -= action;
		}
		
		void logHandler(string name, string stack, LogType type)
		{
			StackTrace stackTrace = new StackTrace();
			// The stack Unity supplies is forwarded; the one captured here at handler time is
			// used only when Unity supplies none.
			onMessageLogged(name, string.IsNullOrEmpty(stack) ? stackTrace.ToString() : stack, type);
		}
		
		void addLogToListOfLogs(string name, string stack, LogType type)
		{
			recentLogs.Add(new LogData(name, stack, type));
			// With a cap of 200, adding the 201st entry drops the oldest one, so the list holds at
			// most 200 entries in arrival order.
			if(recentLogs.Count > MAX_NUMBER_OF_LOGS)
			{
				recentLogs.RemoveAt (0);
			}
		}
		public List<LogData> getRecentLogs()
		{
			// Returns fresh LogData copies, so callers can change them without altering the stored
			// history.
			List<LogData> list = new List<LogData>();
			for(int i=0; i < recentLogs.Count; i++)
			{
				list.Add(new LogData(recentLogs[i]));
			}
			return list;
		}
		
		public string getLogsAsString()
		{
			StringBuilder builder = new StringBuilder();
			
			for(int i=0; i < recentLogs.Count; i++)
			{
				// Entries are written oldest first.
				appendLogToStringBuilder(builder, recentLogs[i], i+1);
			}
			return builder.ToString();
		}
		
		private void appendLogToStringBuilder(StringBuilder stringBuilder, LogData data, int logNumber)
		{
			string logString;
			
			// Only exceptions, errors and warnings carry their stack trace; other types get just
			// the type and the message.
			if(data.type == LogType.Exception || data.type == LogType.Error || data.type == LogType.Warning)
			{
				logString = string.Format("{0}:  {1}\nstack trace:\n{2}\n\n", data.type.ToString(), data.message, data.stack);
			}
			else
			{
				
				logString = string.Format("{0}:  {1}\n\n", data.type.ToString(), data.message);
			}
			stringBuilder.Append(logString);
		}
		
		public void Log(object message)
		{	
			// With logging on, the message reaches the history only through Unity's
			// logMessageReceived callback into logHandler.
			if(shouldLog)
				UnityEngine.Debug.Log(message);
			else 
				onMessageLogged(message.ToString(), "N/A", LogType.Log);
		}
		
		public void LogError(object message)
		{	
			if(shouldLog)
				UnityEngine.Debug.LogError(message);
			else 
				onMessageLogged(message.ToString(), "N/A", LogType.Error);
		}
		
		public void LogWarnning(object message)
		{	
			if(shouldLog)
				UnityEngine.Debug.LogWarning(message);
			else 
				onMessageLogged(message.ToString(), "N/A", LogType.Warning);
		}
		
		public void LogWarnning(object message, UnityEngine.Object obj)
		{	
			if(shouldLog)
				UnityEngine.Debug.LogWarning(message, obj);
			else 
				onMessageLogged(message.ToString(), "N/A", LogType.Warning);
		}
	}
}
