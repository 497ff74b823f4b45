using UnityEngine;

public class ArrowDirection : MonoBehaviour {

	private Transform m_target;

	public void UpdateTarget( Transform pTarget )
	{
		// Unity's overloaded bool check also skips a target that has since been destroyed.
		m_target = pTarget;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_target) {
			transform.LookAt(m_target);
		}
	}
}
