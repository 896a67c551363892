using Zalvevex;

namespace Host
{
    /// <summary>
    /// The outfit and location managers of the boot scene, with their settings from
    /// src/Resources/Scene.
    /// </summary>
    public static partial class BootScene
    {
        static partial void BuildAvatar()
        {
            Child(Managers, "Appearance", typeof(AppearanceManager));
            Child(Managers, "Locations", typeof(LocationManager));
        }
    }
}
