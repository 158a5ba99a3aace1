/*
 * Shared list of card prefab names, indexed by a card string's first field.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabRef : MonoBehaviour
{
	public static PrefabRef _instance;

    public List<string> totalPrefabCardArr;

	void Awake () 
	{
		_instance = this;
	}

	void Start()
    {
       
    }
}
