// Stand-in for the TV platform's Tizen.TV.Application.NativeCustom.EnvironmentVariable: sets an environment
// variable of the process (the native toolkit reads its settings from them).
using System;

namespace Tizen.TV.Application.NativeCustom
{
    public static class EnvironmentVariable
    {
        public static void SetEnvironmentVariable(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
        }
    }
}
