/*
 * Keeps the cursor visibility and lock state last set through it, starting from those found in
 * Start, and reapplies them whenever the application regains focus.
 */
using UnityEngine;

namespace IXVITOR.FR
{
	public class MouseUtils : Singleton<MouseUtils>
	{
	   	CursorLockMode _lastLockState;
		bool _lastVisibility;

		void Start ()
		{
			_lastLockState = Cursor.lockState;
			_lastVisibility = Cursor.visible;
		}

		void OnApplicationFocus (bool hasFocus)
		{
			if (hasFocus) {
				Cursor.lockState = _lastLockState;
				Cursor.visible = _lastVisibility;
			}
		}

		public void SetVisible (bool visible)
		{
			Cursor.visible = visible;
			_lastVisibility = visible;
		}

		public void SetLockState (CursorLockMode mode)
		{
			Cursor.lockState = mode;
			_lastLockState = mode;
		}
	}
}
