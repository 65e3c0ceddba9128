using System;

/// <summary>
/// Dynamically created icon lists of a UI controller.
/// </summary>
public class DyIcons
{
    /// <summary>
    /// Names one icon list to create.
    /// </summary>
    [Serializable]
    public class DyIconsConfig
    {
        public string name;
    }
}
