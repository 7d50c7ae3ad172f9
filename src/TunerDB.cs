using System;
using System.Collections.Generic;

/// <summary>
/// The A/B tuning sets, read from Resources/TunerDB (JSON) or the tuning sheet.
/// </summary>
[Serializable]
public class TunerDB
{
	public List<ABSet> ABSet = new List<ABSet>();
}
