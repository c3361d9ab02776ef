using UnityEngine;
using UnityEngine.EventSystems;

namespace IXVITOR.FR
{
	/// <summary>
	/// Provides defaults for Unity's non-mandatory EventTrigger so that simple Button clicks
	/// Always provide a valid EventSystem focus
	/// </summary>
	public class MainMenuTrigger : EventTrigger
	{
		MainMenu _mainMenu;
		
		void Awake ()
		{
			_mainMenu = GetComponent<MainMenu>();
		}
	
		/// <summary>
		/// Clicks on empty space would otherwise clear the EventSystem selection; this puts a valid
		/// selection back.
		/// </summary>
		public override void OnPointerClick (PointerEventData data)
		{
			_mainMenu.SelectDefault();
		}
	}
}
