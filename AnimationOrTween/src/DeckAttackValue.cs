/*
 * Holds a value text and an icon, and destroys its own GameObject 1.5 seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class DeckAttackValue : MonoBehaviour {
	public Text attackValue;
	public Image Icon;

	void Start(){
		Destroy (this.gameObject,1.5f);
	}
}
