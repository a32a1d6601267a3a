using System;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// Prompts already shown once. Persisted as an integer, so keep the values stable.
    /// </summary>
    [Flags]
    public enum RunOnceFlags
    {
        None                     = 0,
        DoneSwitchLanguagePrompt = 1,
    }
}
