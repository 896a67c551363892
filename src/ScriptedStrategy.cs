using UnityEngine;
using System;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex
{
	public class ScriptedStrategy : Manager<ScriptedStrategy>, NextStateStrategy
	{
		protected List<TrickParameters> _tricks;
		protected int _current = 0;

		void Start()
		{
			_current = 0;
		}

		public void SetScript(StageScript script)
		{
			_tricks = script.tricks;
			TrickManager.SetState(Manager<TrickManager>.Instance.startState.CreateState());
			Restart();
		}

		public void Restart()
		{
			_current = 0;
		}

		public TrickParameters Evaluate(TrickState fromState)
		{
			if(fromState is IdleTrickState)
			{
				return _tricks[0];
			}

			// Finds the step by reference equality, so fromState must carry the exact parameter
			// object from the script. A state built from any other object falls back to the start
			// state.
			int idx = _tricks.FindIndex(t => t == fromState.Parameters);
			if(idx < 0)
			{
				return new TrickParameters()
				{
					trickHash = Manager<TrickManager>.Instance.startState.IdHash
				};
			}

			// The steps up to idx are played; the index goes on to the one chosen next, past the
			// last step once the script is completed.
			_current = idx + 1;
			if(idx + 1 < _tricks.Count)
			{
				return _tricks[idx + 1];
			}

			// After the last scripted trick, play moves to the success state.
			return new TrickParameters()
			{
				trickHash = Manager<TrickManager>.Instance.successState.IdHash
			};
		}

		public int CurrentIdx
		{
			get { return _current; }
		}

		public bool IsCompleted
		{
			get { return _current >= _tricks.Count; }
		}
	}
}
