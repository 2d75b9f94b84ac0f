using UnityEngine;

/// <summary>
/// Requires a single method that returns a Material.
/// </summary>
public interface IMaskedImages
{
    Material GetModifiedMaterialByMask();
}
