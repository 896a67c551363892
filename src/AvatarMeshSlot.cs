namespace Zalvevex
{
    /// <summary>
    /// The parts of the avatar mesh. Each outfit piece fills one slot; the Eyes slot is filled by
    /// the body asset.
    /// </summary>
    public enum AvatarMeshSlot
    {
        Body,
        Eyes,
        Feet,
        Hair,
        Legs,
        Torso
    }
}
