/// <summary>
/// Holds one country name per language as public strings, each empty rather than null until
/// assigned.
/// </summary>
public class GeoipData
{
	public class Names {
		public string ja = string.Empty;
		public string es = string.Empty;
		public string zh_CN = string.Empty;
		public string en = string.Empty;
		public string de = string.Empty;
		public string fr = string.Empty;
		public string pt_BR = string.Empty;
		public string ru = string.Empty;
	}
}
