/*
 * Property-only skill record whose fields, including mana cost and the active-skill flag, are all
 * kept as strings.
 */
using UnityEngine;

public class SkilsData {


    public string id { get; set; }
    public string name { get; set; }
	public string race { get; set; }
	public string description { get; set; }
	public string mp { get; set; }
	public string jiLv { get; set; }
	public string shiji { get; set; }
    public string zhongzu { get; set; }
    public string isZhuDong { get; set; }//表示吸血技能是不是主动技能
}//
