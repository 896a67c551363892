/*
 * Single Meta-context record of the current and oldest supported versions and whether the current
 * one is supported.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace Zalvevex
{
    [Meta, Unique]
    public class VersionInfoComponent : IComponent
    {
        public string currentVersion;
        public string lastSupportedVersion;
        public bool isCurrentVersionSupported;
    }
}
