// Replacement for the in-game debug console's command system: the [CommandHandler] attribute that
// marks a method as a console command named after the method.
using System;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class CommandHandlerAttribute : Attribute
    {
    }
}
