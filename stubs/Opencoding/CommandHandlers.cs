// Replacement for the in-game debug console's command handlers: registers the [CommandHandler]
// methods of a type or object, and Run executes a typed command line against them (the host's
// "console <command line>" input).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Opencoding.CommandHandlerSystem
{
    public static class CommandHandlers
    {
        private const BindingFlags AnyMethod =
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        private sealed class Handler
        {
            public MethodInfo Method;
            public object Target; // null for a static method
        }

        // Command name (the method name, matched case-insensitively) -> handler; a later
        // registration under the same name replaces the earlier one.
        private static readonly Dictionary<string, Handler> _handlers =
            new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the static [CommandHandler] methods of a type.</summary>
        public static void RegisterCommandHandlers(Type type)
        {
            Register(type, null, BindingFlags.Static);
        }

        /// <summary>Registers the instance [CommandHandler] methods of an object, plus its static ones.</summary>
        public static void RegisterCommandHandlers(object obj)
        {
            Register(obj.GetType(), obj, BindingFlags.Static | BindingFlags.Instance);
        }

        private static void Register(Type type, object target, BindingFlags scope)
        {
            foreach (var method in type.GetMethods(AnyMethod | scope))
            {
                if (!method.IsDefined(typeof(CommandHandlerAttribute), true))
                    continue;
                _handlers[method.Name] = new Handler { Method = method, Target = method.IsStatic ? null : target };
            }
        }

        /// <summary>
        /// Runs a typed command line: the first word names the command, the rest are its arguments
        /// (double quotes group words). Returns the command's return value as text, "ok" for a void
        /// command, or an error text.
        /// </summary>
        public static string Run(string commandLine)
        {
            var words = Split(commandLine ?? "");
            if (words.Count == 0)
                return "error: empty command line";

            Handler handler;
            if (!_handlers.TryGetValue(words[0], out handler) || IsDestroyed(handler.Target))
            {
                if (handler != null)
                    _handlers.Remove(words[0]);
                return "error: unknown command '" + words[0] + "'";
            }

            var method = handler.Method;
            var parameters = method.GetParameters();
            var args = words.Skip(1).ToList();
            bool hasParams = parameters.Length > 0 &&
                             parameters[parameters.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            int fixedCount = hasParams ? parameters.Length - 1 : parameters.Length;
            int required = parameters.Take(fixedCount).Count(p => !p.HasDefaultValue);
            if (args.Count < required || (!hasParams && args.Count > fixedCount))
            {
                return "error: " + method.Name + " takes " + (hasParams ? required + " or more" :
                       required == fixedCount ? required.ToString() : required + " to " + fixedCount) +
                       " argument(s) (" + Describe(parameters) + "), got " + args.Count;
            }

            var values = new object[parameters.Length];
            for (int i = 0; i < fixedCount; i++)
            {
                if (i >= args.Count)
                {
                    values[i] = parameters[i].DefaultValue;
                    continue;
                }
                string error;
                if (!TryConvert(args[i], parameters[i].ParameterType, out values[i], out error))
                    return "error: bad value '" + args[i] + "' for " + parameters[i].Name + " (" + error + ")";
            }
            if (hasParams)
            {
                var elementType = parameters[fixedCount].ParameterType.GetElementType();
                var rest = Array.CreateInstance(elementType, Math.Max(0, args.Count - fixedCount));
                for (int i = 0; i < rest.Length; i++)
                {
                    object value;
                    string error;
                    if (!TryConvert(args[fixedCount + i], elementType, out value, out error))
                        return "error: bad value '" + args[fixedCount + i] + "' for " + parameters[fixedCount].Name + " (" + error + ")";
                    rest.SetValue(value, i);
                }
                values[fixedCount] = rest;
            }

            object result;
            try
            {
                result = method.Invoke(handler.Target, values);
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException ?? e;
                return "error: " + method.Name + " threw " + inner.GetType().Name + ": " + inner.Message;
            }
            if (method.ReturnType == typeof(void))
                return "ok";
            return result == null ? "null" : result.ToString();
        }

        // A target that is a destroyed UnityEngine.Object compares equal to null, as in Unity.
        private static bool IsDestroyed(object target)
        {
            var unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool inQuotes = false, inWord = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (inWord)
                        words.Add(current.ToString());
                    current.Clear();
                    inWord = false;
                }
                else
                {
                    current.Append(c);
                    inWord = true;
                }
            }
            if (inWord)
                words.Add(current.ToString());
            return words;
        }

        private static bool TryConvert(string text, Type type, out object value, out string error)
        {
            value = null;
            error = null;
            try
            {
                if (type == typeof(string))
                    value = text;
                else if (type.IsEnum)
                {
                    if (!Enum.TryParse(type, text, true, out value))
                    {
                        error = "one of " + string.Join(", ", Enum.GetNames(type));
                        return false;
                    }
                }
                else
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                error = "expected " + type.Name;
                return false;
            }
        }

        private static string Describe(ParameterInfo[] parameters)
        {
            return string.Join(", ", parameters.Select(p => p.ParameterType.Name + " " + p.Name));
        }
    }
}
