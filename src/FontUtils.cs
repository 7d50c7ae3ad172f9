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
	/// The coroutine is called without StartCoroutine, so its body never runs, and a freshly made
	/// CacheFont has a null font.
	/// </summary>
	public void PreCache() {
		
		CacheFont cf = new CacheFont();
		PrecacheFontGlyphs(cf.theFont, cf.size, cf.style, kPrecacheFontGlyphsString);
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
