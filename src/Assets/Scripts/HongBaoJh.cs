/*
 * Holds two text references and, on close, removes its panel through the shared UI manager.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class HongBaoJh : MonoBehaviour
{
	public Text textHb;

	public Text zuanShiTxt;



	public void closeHb ()
	{
		AppGlobal.UM.destroyGm (this.gameObject);
	}
}
