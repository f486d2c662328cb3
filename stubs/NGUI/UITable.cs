// Stand-in for NGUI's UITable: Reposition lays the active child rows out top-down, sorted by name.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	const float RowHeight = 100f;

	public void Reposition()
	{
		List<Transform> rows = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf)
				rows.Add(transform.GetChild(i));
		rows.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < rows.Count; i++)
			rows[i].localPosition = new Vector3(0f, -i * RowHeight, 0f);
	}
}
