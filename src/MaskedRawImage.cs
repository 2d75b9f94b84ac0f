/*
 * A RawImage whose GetModifiedMaterialByMask returns the material that the base RawImage modifier
 * pipeline produces from its own material.
 */
using UnityEngine.UI;
using UnityEngine;

public class MaskedRawImage : RawImage, IMaskedImages
{
	public override Material GetModifiedMaterial(Material baseMaterial)
	{
		return base.GetModifiedMaterial(baseMaterial);
	}

	public Material GetModifiedMaterialByMask()
	{
		return GetModifiedMaterial( this.material );
	}

}
