/*
 * Maps GameState values to subscene names through a serializable list; GetSubsceneName scans it in
 * order, returns the first matching entry's subscene and throws when the state has no entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{
	[Serializable]
	public class GameStateConfig
	{
		[Serializable]
		public class State2Subscene
		{
			public GameState state;
			public string subscene;
		}

		public List<State2Subscene> subscenes;

		public string GetSubsceneName(GameState state)
		{
			foreach (var ss in subscenes)
			{
				if (ss.state == state)
				{
					return ss.subscene;
				}
			}

			throw new Exception("Subscene not found for state: " + state);
		}
	}
}
