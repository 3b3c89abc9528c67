/*
 * Lets a child button ask the BottomScroll on its parent to scroll so that this button's own
 * transform is in view.
 */
using UnityEngine;

public class MenuWeaponServiceBtn : MonoBehaviour {
	public int handletype;
	
	BottomScroll m_Scroll;
	
	// Use this for initialization
	void Awake () {
		if ( transform.parent != null )
			m_Scroll = transform.parent.GetComponent<BottomScroll>();
	}
	
	public void GoToThisButton() {
		if( m_Scroll != null ) {
			m_Scroll.GoToElement(transform);
		}
	}
}
