/*
 * Setting servers rebuilds the list: the old rows under content are destroyed and each entry gets
 * a fresh row, in the dictionary's enumeration order. A tapped row passes its key to Select, which
 * raises OnSelect only when that key exists and a listener is attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the servers as buttons under content, one copy of rowPrefab each with its text mesh
/// showing the server's name, and reports the one tapped.
/// </summary>
public class ServerSelectController : MonoBehaviour
{
	public tk2dUIItem rowPrefab;
	public Transform content;
	public float rowHeight = 100f;

	public event Action<ServerConnectionData> OnSelect;

	private Dictionary<int, ServerConnectionData> m_Servers = new Dictionary<int, ServerConnectionData>();

	public Dictionary<int, ServerConnectionData> servers
	{
		set
		{
			m_Servers = value ?? new Dictionary<int, ServerConnectionData>();
			BuildList();
		}
	}

	public void Select(int id)
	{
		ServerConnectionData server;
		if (m_Servers.TryGetValue(id, out server) && OnSelect != null)
		{
			OnSelect(server);
		}
	}

	private void BuildList()
	{
		if (rowPrefab == null || content == null)
		{
			return;
		}
		foreach (Transform child in content)
		{
			Destroy(child.gameObject);
		}
		int i = 0;
		foreach (KeyValuePair<int, ServerConnectionData> pair in m_Servers)
		{
			GameObject row = Instantiate(rowPrefab.gameObject);
			row.transform.parent = content;
			// Rows stack downward: with rowHeight 100, the third row (i = 2) sits at y = -200.
			row.transform.localPosition = new Vector3(0f, -i * rowHeight, 0f);
			row.SetActive(true);
			tk2dTextMesh label = row.GetComponentInChildren<tk2dTextMesh>();
			if (label != null)
			{
				label.text = pair.Value.name;
				label.Commit();
			}
			// Copied per entry so each click handler keeps its own server id.
			int id = pair.Key;
			row.GetComponent<tk2dUIItem>().OnClick += () => Select(id);
			i++;
		}
	}
}
