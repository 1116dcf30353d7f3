// Stand-in for the toolkit's visual factory (Tizen.NUI.VisualFactory).
namespace Tizen.NUI
{
    /// <summary>The toolkit's visual factory: an app may ask for the shaders to be compiled ahead (nothing to compile here).</summary>
    public class VisualFactory
    {
        public static VisualFactory Instance { get; } = new VisualFactory();

        public bool PreCompiledShaderUsed { get; private set; }

        public void UsePreCompiledShader() => PreCompiledShaderUsed = true;
    }
}
