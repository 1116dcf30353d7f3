using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static class Style
    {
        /// <summary>The alpha function of a named motion curve.</summary>
        public static AlphaFunction GetAlphaFunction(AnimationStyle style)
        {
            switch (style)
            {
                case AnimationStyle.In:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseIn);
                case AnimationStyle.Out:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);
                case AnimationStyle.Elastic:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
                default:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOut);
            }
        }
    }
}
