using System.Collections.Generic;
using UnityEngine;

public class OGAnimation : Singleton<OGAnimation>
{
	/// <summary>
	/// Where each object rests while it shakes, so a second shake on a shaking object still ends
	/// at the right place.
	/// </summary>
	Dictionary<GameObject, Vector3> m_restPositions = new Dictionary<GameObject, Vector3>();

	/// <summary>
	/// Jolts the object around its position for the given seconds. The offset starts at strength
	/// (world units, or local units when isLocal) and fades to zero, then the object is put back.
	/// </summary>
	public void Shake(GameObject target, float duration, float strength, bool isLocal)
	{
		if (target == null)
			return;

		Vector3 rest;
		if (!m_restPositions.TryGetValue(target, out rest))
		{
			rest = isLocal ? target.transform.localPosition : target.transform.position;
			m_restPositions[target] = rest;
		}

		LeanTween.value(target, (float fade) =>
		{
			if (target == null)
				return;
			Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * strength * fade;
			SetPosition(target, rest + offset, isLocal);
		}, 1f, 0f, duration).setOnComplete(() =>
		{
			m_restPositions.Remove(target);
			if (target != null)
				SetPosition(target, rest, isLocal);
		});
	}

	void SetPosition(GameObject target, Vector3 position, bool isLocal)
	{
		if (isLocal)
			target.transform.localPosition = position;
		else
			target.transform.position = position;
	}
}
