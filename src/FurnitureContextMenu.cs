using UnityEngine;

/// <summary>
/// Context menu (the item details panel) for a furniture item; holds the item it applies to.
/// </summary>
public class FurnitureContextMenu : ContextMenu
{
    /// <summary>
    /// Set by Furniture.ShowContextMenu just before the menu opens or closes.
    /// </summary>
    public Furniture current;
}
