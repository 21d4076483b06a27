using UnityEngine;

/// <summary>
/// One item of the shop: its code, whether it is bought and in use, and the object it shows on the
/// hero.
/// </summary>
public class ShopItem : MonoBehaviour {
	public string codeItem;
	public bool buyed;
	public bool use;
	public GameObject Attach;
}
