using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Diagnostics;
using Zalvevex.Common.PropertyDrawers;

namespace Zalvevex.Common {
	public class LoggerParameters : Manager <LoggerParameters> {
		#region Inspector fields

		/// <summary>
		/// Default log format. {0} - time; {1} - [tag]; {2} - message
		/// </summary>
		protected const string DEFAULT_LOG_FORMAT = "{0:000.00}: {1}{2}";

		/// <summary>
		/// List of tags messages with which must be logged. 
		/// If it is empty, all tags are being logged; otherwise only specific tags will be logged.
		/// </summary>
		[Tooltip("Leave it empty to log everything; Otherwise only specified tags will be logged")]
		[SerializeField]
		protected List<string> _tagFilter;

		/// <summary>
		/// Whether the all logs must be dropped to a local file in addition to a console log or not.
		/// </summary>
		[SerializeField, Tooltip("Set it to true to drop logs to a local file in addition to a Debug.Log call")]
		protected bool _logToFile;

		/// <summary>
		/// Name of the file containing logs.
		/// </summary>
		private string _logFileName;

		/// <summary>
		/// Log message format.
		/// </summary>
		[SerializeField, Tooltip("Parameters: 0 - time; 1 - tag; 2 - message")]
		protected string _logFormat = DEFAULT_LOG_FORMAT;

		/// <summary>
		/// Interval to flush logs at.
		/// </summary>
		[Toggle("_logToFile")]
		[SerializeField, Tooltip("Interval at which the logs will be flushed to a file")]
		protected float _flushInterval = 1f;
		#endregion Inspector fields

		#region Public static methods

		/// <summary>
		/// Before an instance exists every tag is logged. Afterwards a null or empty filter logs
		/// all, otherwise only exact tag matches.
		/// </summary>
		public static bool IsTagEnabled ( string tag ) {
			if ( !HasInstance )
				return true;

			return Instance._tagFilter == null || Instance._tagFilter.Count == 0 || Instance._tagFilter.Contains ( tag );
		}

		/// <summary>
		/// File logging stays off until an instance exists.
		/// </summary>
		public static bool IsFileLoggingEnabled {
			get {
				if ( !HasInstance )
					return false;

				return Instance._logToFile;
			}
		}

		/// <summary>
		/// A custom format must use string.Format placeholders 0 to 2; an invalid one makes Format
		/// throw for every message that passes the filter.
		/// </summary>
		public static string LogFormat {
			get {
				if ( !HasInstance )
					return DEFAULT_LOG_FORMAT;

				return Instance._logFormat;
			}
		}

		#endregion

		private IEnumerator FlushRoutine () {
			// The enabled check runs only after each wait and flush. WaitForSeconds uses scaled
			// time, so a time scale of zero stalls flushing.
			while ( enabled ) {
				yield return new WaitForSeconds ( _flushInterval );

				ElmevexLogger.FlushLogs ( _logFileName );
			}
		}



	}
}
