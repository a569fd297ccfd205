/*
 * A string-keyed cache over a Hashtable; Search and Set ignore null names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonCache
{
	private Hashtable m_Hash = new Hashtable();

	public CommonCache()
	{
	}

	//--------------------------------------------
	// General
	//--------------------------------------------
	public object Search(string name)
	{
		if (name == null)
		{
			return null;
		}
		// A missing name returns null, the same as a stored null.
		return m_Hash[name];
	}

	//--------------------------------------------
	// ハッシュアクセス
	//--------------------------------------------
	public Hashtable Hash()
	{
		return m_Hash;
	}

	//--------------------------------------------
	// キャッシュアクセス
	//--------------------------------------------
	public void Set(string name, object data)
	{
		if (name == null)
		{
			return;
		}
		// Setting an existing name overwrites its value.
		m_Hash[name] = data;
	}

	public void Set(GameObject data)
	{
		if (data == null)
		{
			return;
		}
		// Keyed by the object's name, so objects with the same name replace each other.
		m_Hash[data.name] = data;
	}

	public void Remove(string name)
	{
		// A missing name is ignored, but Hashtable.Remove throws for a null one.
		m_Hash.Remove(name);
	}

	public void Clear()
	{
		m_Hash.Clear();
	}
}
