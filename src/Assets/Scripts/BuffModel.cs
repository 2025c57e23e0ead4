/*
 * Holds buffs keyed by string, each mapped to its BuffData component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffModel : MonoBehaviour
{
	public Dictionary<string,BuffData> buffs=new Dictionary<string,BuffData>();
}
