using UnityEngine.UI;
using UnityEngine;

public class MaskedRawImage : RawImage, IMaskedImages
{
	/// <summary>
	/// Returns the base result unchanged.
	/// </summary>
	public override Material GetModifiedMaterial(Material baseMaterial)
	{
		Material material = base.GetModifiedMaterial(baseMaterial);
		return material;
	}

	public Material GetModifiedMaterialByMask()
	{
		return GetModifiedMaterial( this.material );
	}

}
