/*
 * Serializable buff type and parameter pair; the string constructor parses an enum name and throws
 * on unknown names.
 */
using UnityEngine;
using System;
using Zalvevex.Common;

namespace Zalvevex{
	[Serializable]
	public struct BuffEntry
	{
		public BuffType buff;
		public float param;

		public BuffEntry(string buff, float param)
		{
			this.buff = (BuffType)Enum.Parse(typeof(BuffType), buff);
			this.param = param;
		}
	}
}
