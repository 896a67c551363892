using System.Collections.Generic;
using System.Collections;
using System;

namespace Zalvevex.Common {
	/// <summary>
	/// Provides methods useful when dealing with lists of asynchronous actions.
	/// </summary>
	public class AsyncHelper : Manager<AsyncHelper> {

		/// <summary>
		/// Asynchronous function type - looks just like usual IEnumerator.
		/// </summary>
		public delegate IEnumerator AsyncFunction ( Action<bool> callback );

		/// <summary>
		/// Asynchronous function type, that receive an object and returns object.
		/// </summary>
		public delegate IEnumerator AsyncFunction<T, TResult> ( Action<TResult> callback, T parameter = default(T) );

		/// <summary>
		/// Runs given IEnumerators in parallel and waits until all of them are finished or one of them fails.
		/// </summary>
		/// <param name="functions">Functions.</param>
		/// <param name="finishedCallback">Finished callback.</param>
		public static void Series ( AsyncFunction[] functions, Action<bool> finishedCallback ) {
			// Each function must call its callback exactly once, or the countdown never reaches
			// zero. An empty array starts nothing and never calls finishedCallback.
			var waitingFor = functions.Length;
			bool finishedCalled = false;

			foreach ( var function in functions ) {
				// Coroutines run on the shared instance, so they stop if its GameObject is
				// deactivated or destroyed.
				Instance.StartCoroutine ( function ( delegate( bool operationSuccess ) {
					waitingFor--;

					// The first failure reports false once and silences later completions; if none
					// fail, the last completion reports true.
					if ( !finishedCalled ) {
						if ( waitingFor == 0 ) {
							finishedCallback ( operationSuccess );
						} else if ( !operationSuccess ) {
							finishedCallback ( false );
							finishedCalled = true;
						}
					}
				} ) );
			}
		}

		/// <summary>
		/// Runs given IEnumerators in parallel and wait until all of them are finished, catching return values in order of completion.
		/// </summary>
		/// <param name="functions">Functions.</param>
		/// <param name="finishedCallback">Finished callback.</param>
		public static void Series<TArg, TResult> ( AsyncFunction<TArg, TResult>[] functions, Action<ICollection<TResult>> finishedCallback ) {
			var waitingFor = functions.Length;
			// Results are in completion order, not array order. There is no failure path; the
			// callback fires once all have reported.
			var results = new List<TResult> ();

			foreach ( var function in functions ) {
				Instance.StartCoroutine ( function ( delegate( TResult result ) {
					waitingFor--;

					results.Add ( result );

					if ( waitingFor == 0 ) {
						finishedCallback ( results );
					}
				} ) );
			}
		}


		/// <summary>
		/// Runs instance of given AsyncFunction for each of given arguments and waits until all of them have been finished.
		/// Return values are being caught and returned in the order in which the functions finish.
		/// </summary>
		/// <param name="args">Arguments.</param>
		/// <param name="function">Function.</param>
		/// <param name="finishedCallback">Finished callback.</param>
		/// <typeparam name="TArg">Type of function parameter.</typeparam>
		/// <typeparam name="TResult">Type of function return value.</typeparam>
		public static void ForEach<TArg, TResult> ( ICollection<TArg> args, AsyncFunction<TArg, TResult> function, Action<ICollection<TResult>> finishedCallback ) {
			// One coroutine per argument; an empty collection never calls finishedCallback.
			var waitingFor = args.Count;
			var results = new List<TResult> ();

			foreach ( var arg in args ) {
				Instance.StartCoroutine ( function ( delegate( TResult result ) {
					waitingFor--;

					results.Add ( result );

					if ( waitingFor == 0 ) {
						finishedCallback ( results );
					}
				}, arg ) );
			}
		}
	}
}
