/*
 * Holds one meta-wide map from notification name to the time it should fire.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace Zalvevex
{
	[Meta]
	[Unique]
	public class ScheduleNotificationComponent : IComponent
	{
		public Dictionary<string, DateTime> scheduledNotifications;
	}
}
