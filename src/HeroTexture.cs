using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hero illustration on a UITexture. The illustrations are loaded once from the "illust" bundle
/// into textures (colour) and alpha_textures (alpha mask), keyed by hero avaid.
/// </summary>
public class HeroTexture : MonoBehaviour
{
	public static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	public static Dictionary<string, Texture2D> alpha_textures = new Dictionary<string, Texture2D>();

	public int heroInfoNo4Texture;
	public HeroInfo heroData;
	public UITexture texture;

	/// <summary>
	/// Puts the illustration of heroData on the texture; nothing when it was not loaded.
	/// </summary>
	public void Load()
	{
		if (heroData == null || texture == null) {
			return;
		}
		string avaid = heroData.mForm.avaid;
		if (!textures.ContainsKey(avaid)) {
			return;
		}
		texture.mainTexture = textures[avaid];
		if (alpha_textures.ContainsKey(avaid) && alpha_textures[avaid] != null) {
			texture.material.SetTexture("_AlphaTex", alpha_textures[avaid]);
		}
	}
}
