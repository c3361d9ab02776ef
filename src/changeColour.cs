/*
 * Recolours a car in one of two ways: by replacing strongly red texels in a copy of its renderer's
 * main texture, or by tinting the body materials on a list of objects.
 */
using System;
using Photon;
using UnityEngine;

public class changeColour : PunBehaviour
{
	public GameObject[] changecolourobjects;

	private Texture2D recolouredTexture;

	private void Start()
	{
	}

	public void textureColour(Color newcolour)
	{
		Renderer renderer = base.GetComponent<Renderer>();
		// Requires the main texture to be a readable Texture2D; working on a copy leaves the asset
		// itself unchanged.
		Texture2D texture2D = Instantiate(renderer.material.mainTexture) as Texture2D;
		renderer.material.mainTexture = texture2D;
		// The copy from an earlier recolour is no longer shown; the shared asset is never destroyed.
		if (this.recolouredTexture != null)
		{
			Destroy(this.recolouredTexture);
		}
		this.recolouredTexture = texture2D;
		for (int i = 0; i < texture2D.mipmapCount; i++)
		{
			Color[] pixels = texture2D.GetPixels(i);
			for (int j = 0; j < pixels.Length; j++)
			{
				// Any texel with red at least 0.95 is replaced whole, alpha included.
				if (pixels[j].r >= 0.95f)
				{
					pixels[j] = newcolour;
				}
			}
			texture2D.SetPixels(pixels, i);
		}
		// Each mip level was written directly, so mipmaps are not regenerated.
		texture2D.Apply(false);
	}

	public void carColour(Color newcolour)
	{
		foreach (GameObject changecolourobject in this.changecolourobjects)
		{
			foreach (Material material in changecolourobject.GetComponent<Renderer>().materials)
			{
				// Renderer.materials gives this renderer its own material instances, so other
				// objects sharing the material keep their colour.
				if (material.name.StartsWith("carrosserie"))
				{
					material.color = newcolour;
				}
			}
		}
	}

	private void Update()
	{
	}
}
