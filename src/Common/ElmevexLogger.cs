using System.Collections.Generic;
using System;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Zalvevex.Common {
	/// <summary>
	/// Elmevex logger. Use instead of UnityEngine.Debug.
	/// </summary>
	public class ElmevexLogger {
		/// <summary>
		/// Created on the first buffered entry; entries are only added while file logging is
		/// enabled.
		/// </summary>
		private static List<string> _logBuffer;

		#region Public methods

		/// <summary>
		/// Log the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( string message ) {
		}

		/// <summary>
		/// Log the specified message with the given tag.
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="message">Message.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( string tag, string message ) {
			// Every method marked Conditional DEBUG_LOG is removed from call sites, argument
			// evaluation included, unless that symbol is defined.
			DoLog ( tag, message, Debug.Log );
		}

		/// <summary>
		/// Log the object (may be any class instance)
		/// </summary>
		/// <param name="obj">Obj.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( object obj ) {
		}

		/// <summary>
		/// Log the object (may be any class instance)
		/// </summary>
		/// <param name="obj">Obj.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( string tag, object obj ) {
			// obj must not be null, since ToString is called on it.
			DoLog ( tag, obj.ToString (), Debug.Log );
		}

		/// <summary>
		/// Log the specified message with context.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( string message, UnityEngine.Object context ) {
			DoLog ( string.Empty, message, context, Debug.Log );
		}

		/// <summary>
		/// Log the specified message with context.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( string tag, string message, UnityEngine.Object context ) {
			DoLog ( tag, message, context, Debug.Log );
		}

		/// <summary>
		/// Log the object with context.
		/// </summary>
		/// <param name="obj">Obj.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( object obj, UnityEngine.Object context ) {
			DoLog ( string.Empty, obj.ToString (), context, Debug.Log );
		}

		/// <summary>
		/// Log the object with context.
		/// </summary>
		/// <param name="obj">Obj.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void Log ( string tag, object obj, UnityEngine.Object context ) {
			DoLog ( tag, obj.ToString (), context, Debug.Log );
		}

		/// <summary>
		/// Logs warning.
		/// </summary>
		/// <param name="message">Message.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogWarning ( string message ) {
			// Untagged messages use an empty tag, so once a tag filter is set they are dropped
			// unless the filter lists an empty string.
			DoLog ( string.Empty, message, Debug.LogWarning );
		}

		/// <summary>
		/// Logs warning with given tag.
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="message">Message.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogWarning ( string tag, string message ) {
			DoLog ( tag, message, Debug.LogWarning );
		}

		/// <summary>
		/// Logs warning with context.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogWarning ( string message, UnityEngine.Object context ) {
			DoLog ( string.Empty, message, context, Debug.LogWarning );
		}

		/// <summary>
		/// Logs warning with context.
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="message">Message.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogWarning ( string tag, string message, UnityEngine.Object context ) {
			DoLog ( tag, message, context, Debug.LogWarning );
		}

		/// <summary>
		/// Logs error.
		/// </summary>
		/// <param name="message">Message.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogError ( string message ) {
			DoLog ( string.Empty, message, Debug.LogError );
		}

		/// <summary>
		/// Logs error with given tag.
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="message">Message.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogError ( string tag, string message ) {
			DoLog ( tag, message, Debug.LogError );
		}

		/// <summary>
		/// Logs error with context.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="context">Context.</param>
		[Conditional ( "DEBUG_LOG" )]
		public static void LogError ( string message, UnityEngine.Object context ) {
			DoLog ( string.Empty, message, context, Debug.LogError );
		}

		/// <summary>
		/// Flushes the logs onto a file on the local drive.
		/// </summary>
		/// <param name="fileName">File name.</param>
		public static void FlushLogs ( string fileName ) {
			// A null or empty buffer leaves the file untouched.
			if ( _logBuffer == null || _logBuffer.Count < 1 )
				return;

			// Entries are appended under persistentDataPath with a trailing newline so the next
			// flush starts on a new line. The buffer is cleared only after the write returns, so a
			// throwing write keeps the entries.
			File.AppendAllText ( Path.Combine ( Application.persistentDataPath, fileName ), string.Join ( "\n", _logBuffer.ToArray () ) + "\n" );

			_logBuffer.Clear ();
		}

		#endregion Public methods

		#region Private methods

		private static string Format ( string tag, string message ) {
			// With the default format, time 3.5, tag "Net" and message "ok" give "003.50:
			// [Net]ok"; an empty tag adds no brackets.
			return string.Format ( LoggerParameters.LogFormat, Time.time, string.IsNullOrEmpty(tag) ? string.Empty : string.Format ( "[{0}]", tag ), message );
		}

		private static void DoLog ( string tag, string message, Action<string> logger ) {
			// The filter runs before formatting, so filtered messages cost no formatting.
			if ( LoggerParameters.IsTagEnabled ( tag ) ) {
				var log = Format ( tag, message );

				logger ( log );

				BufferLog ( log, LoggerToStrging ( logger ) );
			}
		}

		private static void DoLog ( string tag, string message, UnityEngine.Object context, Action<string, UnityEngine.Object> logger ) {
			if ( LoggerParameters.IsTagEnabled ( tag ) ) {
				var log = Format ( tag, message );

				logger ( log, context );

				BufferLog ( log, LoggerToStrging ( logger ) );
			}
		}

		private static void BufferLog ( string entry, string level ) {
			if ( !LoggerParameters.IsFileLoggingEnabled )
				return;

			if ( _logBuffer == null )
				_logBuffer = new List<string> ();

			// The level prefix goes first, e.g. "Warn :003.50: [Net]ok".
			_logBuffer.Add ( level + entry );
		}

		private static string LoggerToStrging ( Action<string> logger ) {
			// Delegates built from the same static method compare equal, so a fresh delegate
			// matches the one passed in. All prefixes are six characters so entries line up; other
			// loggers get none.
			if ( logger == new Action<string> ( Debug.LogError ) )
				return "Error:";
			else if ( logger == new Action<string> ( Debug.Log ) )
				return "Log  :";
			else if ( logger == new Action<string> ( Debug.LogWarning ) )
				return "Warn :";

			return string.Empty;
		}

		/// <summary>
		/// Same mapping for the overloads that take a context object.
		/// </summary>
		private static string LoggerToStrging ( Action<string, UnityEngine.Object> logger ) {
			if ( logger == new Action<string, UnityEngine.Object> ( Debug.LogError ) )
				return "Error:";
			else if ( logger == new Action<string, UnityEngine.Object> ( Debug.Log ) )
				return "Log  :";
			else if ( logger == new Action<string, UnityEngine.Object> ( Debug.LogWarning ) )
				return "Warn :";

			return string.Empty;
		}

		#endregion Private methods
	}
}
