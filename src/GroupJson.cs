using System;
using System.Collections.Generic;

/// <summary>
/// The group table as JSON: each group names the variation numbers it may draw from.
/// </summary>
[Serializable]
public class GroupJson
{
	[Serializable]
	public class GroupJsonObjs
	{
		public string GroupName = string.Empty;
		public List<int> FirstVariationIndexs = new List<int>();
		public List<int> SecondVariationIndexs = new List<int>();
	}

	public List<GroupJsonObjs> GroupJsonLists = new List<GroupJsonObjs>();
}
