/*
 * Turns authored text into NGUI-style color markup: literal "\n" sequences become line breaks,
 * ColorEndTag becomes "[-]", and each configured key becomes the hex tag of the color at the same
 * index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ColorTagMaker : MonoBehaviour {

	[SerializeField]
	public List<string> ColorTagKey = new List<string>();
	[SerializeField]
	public List<Color> ColorTagColor = new List<Color>();
	public string ColorEndTag = "|";
	
	/// <summary>
	/// ColorTagKey and ColorTagColor are parallel lists, so every non-empty key needs a color at
	/// the same index, and empty keys are skipped. Keys are replaced in list order after the end
	/// tag. For example, Color.red becomes "[FF0000]" and its alpha is dropped.
	/// </summary>
	public string TransHexToTag(string target) {
	
		//개행은 replace로 된다.
		target = target.Replace("\\n", "\n");
		
		//컬러 끝 태그를 변경한다.
		target = target.Replace(ColorEndTag, "[-]");

		//컬러 시작태그를 변경한다.
		for (int i = 0; i < ColorTagKey.Count; i++) {
			if (ColorTagKey[i] != string.Empty) {
				target = target.Replace(ColorTagKey[i], ColorToHex(ColorTagColor[i]));
			}
		}

		return target;
	}

	private string ColorToHex(Color32 color) {
		string hex = "[" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + "]";
		return hex;
	}

	private Color HexToColor(string hex) {
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r, g, b, 255);
	}
}
