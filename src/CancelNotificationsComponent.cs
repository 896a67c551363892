/*
 * Declares a single meta-wide flag that requests cancelling every configured notification.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace Zalvevex
{
	[Meta]
	[Unique]
	[CustomPrefix("flag")]
	public class CancelNotificationsComponent : IComponent {}
}
