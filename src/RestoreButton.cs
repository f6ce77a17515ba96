/*
 * Hides its own object on Start; when pressed, it asks GameScene to restore transactions.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestoreButton : MonoBehaviour {
	
	public RectTransform BackButton;
	public RectTransform OffersButton;
	
	public RectTransform MyRectT;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	public void Pressed(){
		GameScene.RestoreTransactions();
	}
	
}
