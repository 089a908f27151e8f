using UnityEngine;

// turns the view with the mouse
public class MouseLook : MonoBehaviour
{
	public static bool canControl = true;

	void Update()
	{
		if (canControl)
		{
			transform.eulerAngles += new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0);
		}
	}
}
