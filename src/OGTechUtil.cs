using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class OGTechUtil
{
	/// <summary>
	/// The shortest time between two full ads with the same identifier.
	/// </summary>
	const float MinSecondsBetweenAds = 60f;

	Dictionary<string, float> m_lastAdTimes = new Dictionary<string, float>();

	/// <summary>
	/// True at most once per MinSecondsBetweenAds for each identifier; a true answer starts the
	/// next wait.
	/// </summary>
	public bool CheckShouldShowAd(string identifier)
	{
		float now = Time.realtimeSinceStartup;
		float lastTime;
		if (m_lastAdTimes.TryGetValue(identifier, out lastTime) && now - lastTime < MinSecondsBetweenAds)
		{
			return false;
		}
		m_lastAdTimes[identifier] = now;
		return true;
	}

	/// <summary>
	/// "3,60,1,180" gives {3, 60, 1, 180}. Spaces and empty entries are skipped; null gives an
	/// empty array.
	/// </summary>
	public static int[] ConvertStringtoIntArray(string str)
	{
		List<int> result = new List<int>();
		if (!string.IsNullOrEmpty(str))
		{
			foreach (string part in str.Split(','))
			{
				string trimmed = part.Trim();
				if (trimmed.Length > 0)
				{
					result.Add(int.Parse(trimmed));
				}
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// The smallest step that is not below the value, e.g. 2 with {0, 1, 3, 5} gives 3. A value
	/// above every step gives the last step.
	/// </summary>
	public static int RoundUpToNearestNumber(float value, int[] steps)
	{
		foreach (int step in steps)
		{
			if (value <= step)
			{
				return step;
			}
		}
		return steps[steps.Length - 1];
	}

	public static string ConvertObjectToXmlString<T>(object obj, string title = null, bool printLog = false)
	{
		return ConvertObjectToXmlString(typeof(T), obj, title, printLog);
	}

	public static string ConvertObjectToXmlString(object obj, string title)
	{
		return ConvertObjectToXmlString(obj == null ? typeof(object) : obj.GetType(), obj, title, false);
	}

	static string ConvertObjectToXmlString(Type type, object obj, string title, bool printLog)
	{
		string xml;
		try
		{
			XmlSerializer serializer = new XmlSerializer(type);
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, obj);
			xml = writer.ToString();
		}
		catch (Exception e)
		{
			xml = "Unable to serialize " + type.Name + ": " + e.Message;
		}

		if (!string.IsNullOrEmpty(title))
		{
			xml = "[ " + title + " ]\n" + xml;
		}
		if (printLog)
		{
			Debug.Log(xml);
		}
		return xml;
	}
}
