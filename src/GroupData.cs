using System.Collections.Generic;

/// <summary>
/// The variations one group may draw from, built from GroupJson.
/// </summary>
public class GroupData
{
	public List<FirstVariation> FirstVariation = new List<FirstVariation>();
	public List<SecondVariation> SecondVariation = new List<SecondVariation>();
}
