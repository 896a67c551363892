namespace Zalvevex
{
    /// <summary>
    /// Names of the texture properties of the game's shaders.
    /// </summary>
    public static class ShaderParams
    {
        public const string mainTexture = "_MainTex";
        public const string rampTexture = "_RampTex";
        public const string rimTexture = "_RimTex";
    }
}
