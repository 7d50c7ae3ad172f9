using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FontUtils : MonoBehaviour {

	[System.Serializable]
	public class CacheFont
	{
		public Font theFont;
		public int size;
		public FontStyle style;
	}
	
	/// <summary>
	/// Covers ASCII letters, digits, punctuation and space, so these glyphs are in the font texture
	/// before any text first draws them.
	/// </summary>
	private static readonly string kPrecacheFontGlyphsString = 
		"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=~`[]{}|\\:;\"'<>,.?/ ";

	public CacheFont FontTmp;

	/// <summary>
	/// Starts the coroutine that caches the glyphs for the font, size and style set in FontTmp.
	/// </summary>
	public void PreCache() {
		
		CacheFont cf = FontTmp;
		StartCoroutine(PrecacheFontGlyphs(cf.theFont, cf.size, cf.style, kPrecacheFontGlyphsString));
	}

	/// <summary>
	/// Requests one glyph per frame so the texture work is spread out instead of stalling a single
	/// frame.
	/// </summary>
	private IEnumerator PrecacheFontGlyphs(Font theFont, int fontSize, FontStyle style, string glyphs) {
		for (int ii = 0; ii < glyphs.Length; ++ii) {
			theFont.RequestCharactersInTexture(glyphs[ii].ToString(), fontSize, style);
			yield return null;
		}
	}

}
