using UnityEngine;

/// <summary>
/// Context menu for a photo; holds the photo it applies to.
/// </summary>
public class PhotoContextMenu : ContextMenu
{
    /// <summary>
    /// Set by Photo.ShowContextMenu just before the menu opens or closes.
    /// </summary>
    public Photo current;    //The current photo we are modifying
}
