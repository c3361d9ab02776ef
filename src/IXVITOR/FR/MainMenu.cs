/*
 * Drives a front-end and in-game menu built from sibling page objects. It switches pages, moves
 * focus for keyboard, gamepad and mouse, spins the car preview turntable and applies the options
 * screen. Start shows the home page, then wires the option buttons and restores the saved car and
 * settings. Update polls all three input sources each frame and routes them into a few actions:
 * move focus, cycle an option, click, or go back. Focus is always resolved through
 * GetCurrentSelectable, and the car option's index doubles as a child index of the turntable, so
 * both lists must stay in the same order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Xbox = XboxCtrlrInput.XCI;

namespace IXVITOR.FR
{
	public class MainMenu : MonoBehaviour
	{
		/// <summary>
		/// Directions passed to SelectDirection; Left and Right only reach it when the focused
		/// control is not a ButtonOption.
		/// </summary>
		enum NavigationDirections
		{
			Up,
			Down,
			Left,
			Right
		}
		
		public GameObject Pages;
		public GameObject ChangeBox, UpdateBox, SteamBox;
		public AudioClip ClipClick;
		public Text TxtMotd, TxtVersion, TxtCredits, TxtChanges;
		public TextAsset TaCredits, TaChanges;
		public InputField InputPlayerName;
		public ButtonOption BtnCarType, BtnCarColor, BtnResolution, BtnWindowed, BtnQuality, BtnDrawDistance;
		public Image Wallpaper;
		public Transform CarTurnTable;
		public Session CurrentSession;

		/// <summary>
		/// Starts true so the page change and car refreshes made during setup play no click; Start
		/// clears it as its last step.
		/// </summary>
		bool _muteSfx = true;
		/// <summary>
		/// One latch per left-stick axis, set when a push past 0.5 fires a move, so a held stick
		/// moves focus only once.
		/// </summary>
		bool gamepadLeftStickActiveX, gamepadLeftStickActiveY;
		GraphicRaycaster _graphicRaycaster = null;
		AudioSource _audioClick = null;
		int _colorIndex = 0;
		bool _inputTextFocus = false;
		bool _inGameMode = false;
		/// <summary>
		/// Selection remembered between calls so focus can be restored after the event system loses
		/// it; cleared on each page change.
		/// </summary>
		Selectable _lastSelectable = null;
		string _pageName = null;
		/// <summary>
		/// Page shown on enable and by GoBack from Options; SetInGameMode switches it to the
		/// in-game menu page.
		/// </summary>
		string _defaultHomePage = "Home";
		/// <summary>
		/// Shared index into the car option's values and the turntable's children.
		/// </summary>
		int _selectedCarIndex = 0;
		List<Resolution> _resolutions;
		int _resolutionIndex;
		bool _isWindowed;
		int _qualityLevelIndex;
		int _drawDistanceIndex;
		WebInfo _webInfo;
		bool _mouseEnabled;
		
		void Awake ()
		{
	        _audioClick = gameObject.AddComponent<AudioSource>();
	        _graphicRaycaster = GetComponent<GraphicRaycaster>();
	        _webInfo = Singleton<WebInfo>.Instance;

	        if (CurrentSession == null) {
	        	CurrentSession = FindObjectOfType<Session>();
	        }
		}
		
		void Start ()
		{
			SteamBox.SetActive(false);
			UpdateBox.SetActive(false);
			ChangeBox.SetActive(true);

			// Unity's own navigation events are switched off, so focus moves only through
			// SelectDirection, driven by KeyboardInput and GamePadInput.
			EventSystem.current.sendNavigationEvents = false;

	    	// Runs first so surplus turntable children are gone before the car option is indexed
	    	// against them and LoadLastSettings reads sibling indices.
	    	SetupCarAvailability();
			
	        _resolutions = ScreenUtils.GetResolutions();
	        _qualityLevelIndex = QualitySettings.GetQualityLevel();

			TxtVersion.text = "Version " + About.GameVersion;
			TxtCredits.text = TaCredits.text;
			TxtChanges.text = TaChanges.text;

			InputPlayerName.text = PlayerPrefsManager.PlayerName;
						
			ChangePage(_defaultHomePage);

			// Order matters: BindButtonOptions fills the car and color value lists that
			// LoadLastSettings then indexes, and it needs the resolution list loaded above.
			SetInitialMouseState();
			BindButtonOptions();
			LoadLastSettings();
			LoadOptions();

			StartCoroutine(DisplayWebInfo());
	        _muteSfx = false;
	    }

		void OnEnable ()
		{
			// On the first enable this runs before Start while _muteSfx is still true, so there is
			// no click; Start's own ChangePage then returns early because the page is unchanged.
			if (_pageName != _defaultHomePage) {
		        ChangePage(_defaultHomePage);
			}
			
	        // Invoke finds the method by name, so renaming SelectDefault would break this call
	        // without a compile error.
	        Invoke("SelectDefault", 0.1f);
		}

	    void BindButtonOptions ()
	    {
	        BtnCarType.Values = CarTypes.Get().Select(o => o.FullName).ToArray();
			BtnCarColor.Values = CarColors.All.Select(o => o.Name).ToArray();
	        // Labels follow the order of the deduplicated, sorted list, so an option index is also
	        // an index into _resolutions, which ApplyOptionChanges relies on.
	        BtnResolution.Values = _resolutions.Select(ResolutionExtensions.GetShortName).ToArray();
			
			_resolutionIndex = _resolutions.FindIndex(ResolutionExtensions.IsCurrent);
			// FindIndex gives -1 when the current mode is not in the list; that is clamped to the
			// first entry.
			_resolutionIndex = Math.Max(0, _resolutionIndex);
	        
	        BtnResolution.SelectedIndex = _resolutionIndex;
	        
	        _isWindowed = !Screen.fullScreen;
	        // Convert.ToInt32 maps fullscreen to index 0 and windowed to 1; ApplyOptionChanges
	        // reverses this with Convert.ToBoolean.
	        BtnWindowed.SelectedIndex = Convert.ToInt32(_isWindowed);

	        BtnQuality.Values = QualitySettings.names;
	        // Quality labels come straight from QualitySettings.names, so the option index equals
	        // the quality level.
	        BtnQuality.SelectedIndex = _qualityLevelIndex;
	    }
			
		void LoadLastSettings ()
		{
			var carType = PlayerPrefsManager.LastCarType;
			// The saved name is looked up among the turntable children, and its sibling index
			// becomes the car option index, which only lines up because the children follow the
			// order of CarTypes.Get().
			_selectedCarIndex = CarTurnTable.Find(carType).GetSiblingIndex();
			BtnCarType.SelectedIndex = _selectedCarIndex;
			// RefreshCarType also repaints using whatever color index the button holds at this
			// moment; the saved color is applied just below.
			RefreshCarType();

			var carColorValue = PlayerPrefsManager.LastCarColor;
			_colorIndex = CarColors.All.FindIndex(o => o.Value == carColorValue);
			// A saved color that matches no entry (FindIndex gives -1) falls back to the first
			// color.
			_colorIndex = Mathf.Max(0, _colorIndex);
			BtnCarColor.SelectedIndex = _colorIndex;
			RefreshCarColor();
		}

		void LoadOptions ()
		{
			// Stored as an index into DrawDistances.Get().
			_drawDistanceIndex = PlayerPrefsManager.DrawDistance;

			var drawDistances = DrawDistances.Get();
			BtnDrawDistance.Values = drawDistances.Select(o => o.Description).ToArray();

			BtnDrawDistance.SelectedIndex = _drawDistanceIndex;
		}
				
		/// <summary>
		/// Removes turntable children whose object name matches no entry of CarTypes.Get(), so the
		/// remaining children and the car list can share indices.
		/// </summary>
		void SetupCarAvailability ()
		{
			var carTypes = CarTypes.Get();
			// Names are collected first and removed afterwards, so children are not destroyed
			// while the transform is being iterated.
			var carsToDestroy = new List<string>();
		
			foreach (Transform t in CarTurnTable) {
				if (!carTypes.Any(o => o.Name == t.name)) {
					carsToDestroy.Add(t.name);
				}
			}

			foreach (var carName in carsToDestroy) {
				var child = CarTurnTable.Find(carName);
				if (child != null) {
					// DestroyImmediate rather than Destroy, so the children are gone before later
					// steps in Start count sibling indices.
					DestroyImmediate(child.gameObject);
				}
			}
		}
		
		void SetInitialMouseState ()
		{
			var joysticks = Input.GetJoystickNames();
			// Any reported joystick starts the menu with the cursor hidden; moving the mouse later
			// turns it back on.
			if (joysticks.Length > 0) {
				MouseEnabled = false;
			}
			else {
				MouseEnabled = true;
			}
		}

		/// <summary>
		/// Setting this shows or hides the cursor through MouseUtils and enables or disables the
		/// GraphicRaycaster, so with the mouse off the pointer can neither hover nor click UI.
		/// </summary>
		bool MouseEnabled {
			get {
				return _mouseEnabled;
			}
			set {
				_mouseEnabled = value;
				if (value) {
					Singleton<MouseUtils>.Instance.SetVisible(true);
					_graphicRaycaster.enabled = true;
				}
				else {
					Singleton<MouseUtils>.Instance.SetVisible(false);
					_graphicRaycaster.enabled = false;
				}
			}
		}
		
		public void ChangePage (string pageName)
		{
			// Asking for the page already shown does nothing, including no click sound.
			if (_pageName == pageName)
				return;

			_pageName = pageName;
			// Forgetting the last selection makes SelectDefault pick a control on the new page
			// rather than one on the page just hidden.
			_lastSelectable = null;
			
		    foreach (Transform page in Pages.transform) {
		        // Pages are matched by child name; a name with no matching child leaves every page
		        // hidden.
		        var pageIsActive = page.name == pageName;
		        page.gameObject.SetActive(pageIsActive);
		    }
		    
			SelectDefault();
			PlayClickSfx();
		}

		/// <summary>
		/// Polls the shared WebInfo once per second until its requests are complete. It then shows
		/// the update box when the game is out of date, the store box when a store link came back,
		/// and the message of the day. With no WebInfo it ends at once.
		/// </summary>
		public IEnumerator DisplayWebInfo ()
		{
			if (_webInfo == null)
				yield break;

			while (true) {
				if (_webInfo.Complete) {
					if (_webInfo.ReleaseState == WebInfo.ReleaseStates.OutOfDate) {
						ChangeBox.SetActive(false);
						UpdateBox.SetActive(true);
					}

					if (_webInfo.AvailableOnSteam) {
						SteamBox.SetActive(true);
					}

					TxtMotd.text = _webInfo.MessageOfTheDay;
					break;
				}

				yield return new WaitForSeconds(1f);
			}
		}

		public void SetInGameMode ()
		{
			_defaultHomePage = "GameMenu";
			_inGameMode = true;
			
			Wallpaper.sprite = null;
			// A half-transparent black (alpha 0.5) replaces the wallpaper image.
			Wallpaper.color = new Color(0, 0, 0, .5f);
		}

		public void GoBack ()
		{
			// Pages not listed here, such as Home, ignore back.
			switch (_pageName) {
			
			case "Options":
				ChangePage(_defaultHomePage);
				break;
			
			case "Play":
				ChangePage("Home");
				break;
				
			case "Car":
				// In game, back from Car goes to the default page (the in-game menu after
				// SetInGameMode); otherwise it goes to Play.
				if (_inGameMode) {
					ChangePage(_defaultHomePage);
				}
				else {
					ChangePage("Play");
				}
				break;
				
			case "GameMenu":
				var ev = new ShowMenuEvent(false);
	      		EventManager.Instance.Broadcast(ev);
	      		break;
			}
		}

		/// <summary>
		/// Resolves the focused control in this order: the event system's selection if active in
		/// the hierarchy, else the remembered one, else the first Selectable under the active
		/// pages. Example: after a page switch the old selection is inactive and _lastSelectable
		/// was cleared, so the new page's first control is chosen. Only that last case calls Select
		/// itself.
		/// </summary>
		Selectable GetCurrentSelectable ()
		{
			Selectable selectable = null;
			
			var go = EventSystem.current.currentSelectedGameObject;
			// If the selected object is active but has no Selectable, the result is null here and
			// the remembered selection is skipped, going straight to the page search.
			if (go != null && go.activeInHierarchy) {
				selectable = go.GetComponent<Selectable>();
			}
			
			else if (_lastSelectable != null) {
				selectable = _lastSelectable;
			}

			if (selectable == null) {
				// GetComponentInChildren skips inactive objects, so hidden pages are not searched;
				// on a page with no controls the result stays null.
				selectable = Pages.GetComponentInChildren<Selectable>();
				if (selectable != null) {
					selectable.Select();
				}
			}
			
			_lastSelectable = selectable;
			return selectable;
		}
		
		void Update ()
		{
			// Read before KeyboardInput so the W, A, S and D keys are ignored while the player
			// name is being typed.
			_inputTextFocus = InputPlayerName.isFocused;
			
			MouseInput();
			KeyboardInput();
			GamePadInput();
			TurnCars();
		}

		public void SelectDefault ()
		{
			var selectable = GetCurrentSelectable();
			if (selectable == null)
				return;
		
			// Clearing first makes the Select below a real change, so the control gets its select
			// event and highlight again even when it was already selected.
			EventSystem.current.SetSelectedGameObject(null);
			selectable.Select();
		}
		
		void TurnCars ()
		{
			// 50 degrees per second about the turntable's up axis, scaled by frame time so the
			// speed does not depend on frame rate.
			CarTurnTable.Rotate((Vector3.up * 50f) * Time.deltaTime);
		}

		public void ConfirmCar ()
		{
			// In game, a ShowMenuEvent(false) and a ChangeCarEvent are broadcast; the Session
			// already holds the type and color set by RefreshCarType and RefreshCarColor.
			if (_inGameMode) {
				var ev = new ShowMenuEvent(false);
	      		EventManager.Instance.Broadcast(ev);
	      		
	      		var ev2 = new ChangeCarEvent();
	      		EventManager.Instance.Broadcast(ev2);
			}
			else {
				// Outside the game, the choice is saved for the next launch, and the scene loads
				// one second after the Loading page appears.
				PlayerPrefsManager.LastCarColor = CarColors.All[_colorIndex].Value;
				PlayerPrefsManager.LastCarType = CarTurnTable.GetChild(_selectedCarIndex).gameObject.name;
				
	            ChangePage("Loading");
	            Invoke("LoadGameScene", 1);
			}
		}

		void LoadGameScene ()
		{
			// About.Demo picks which of two scenes to load.
			if (About.Demo) {
				SceneManager.LoadScene("Glendale");
			}
			else {
				SceneManager.LoadScene("GlendaleBigScene");
			}
		}

		public void ApplyOptionChanges ()
		{
			// Reads every option button, applies resolution and quality at once, saves the draw
			// distance and announces the change with GameOptionsEvent.
			_resolutionIndex = BtnResolution.SelectedIndex;
			_isWindowed = Convert.ToBoolean(BtnWindowed.SelectedIndex);
			_qualityLevelIndex = BtnQuality.SelectedIndex;
			_drawDistanceIndex = BtnDrawDistance.SelectedIndex;
			
			var res = _resolutions[_resolutionIndex];
			// Fullscreen is the inverse of the windowed option; the quality level is applied with
			// expensive changes allowed.
			Screen.SetResolution(res.width, res.height, !_isWindowed);
			QualitySettings.SetQualityLevel(_qualityLevelIndex, true);

			PlayerPrefsManager.DrawDistance = _drawDistanceIndex;

			var ev = new GameOptionsEvent(); 
      		EventManager.Instance.Broadcast(ev);

			// In game, a ShowMenuEvent(false) is broadcast; otherwise the Home page is shown.
			if (_inGameMode) {
				var ev2 = new ShowMenuEvent(false);
	      		EventManager.Instance.Broadcast(ev2);
			}
			else {
	       		ChangePage("Home");
			}
		}

		public void RefreshCarColor ()
		{
			_colorIndex = BtnCarColor.SelectedIndex;
			// The color is stored in the Session, then painted onto the selected turntable car.
			var carColor = CarColors.All[_colorIndex];
			CurrentSession.CarColor = carColor.Value;
			
			var renderers = CarTurnTable.GetChild(_selectedCarIndex).GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers) {
				// renderer.materials returns per-renderer material instances, so only this preview
				// car changes; only materials whose name starts with "carrosserie" are painted.
				foreach (var material in renderer.materials) {
					if (material.name.StartsWith("carrosserie")) {
						material.color = carColor.Value;
					}
				}
			}
		}
		
		/// <summary>
		/// Acts on the focused control for Return, keypad Enter and gamepad A. A Button is clicked
		/// through its onClick event, and an InputField moves focus down to the next control. Any
		/// other control is left alone.
		/// </summary>
		void ClickButton ()
		{
			var selectable = GetCurrentSelectable();
			if (selectable != null) {
				var button = selectable.GetComponent<Button>();
				if (button != null) {
					button.onClick.Invoke();
				}
				else {
					var inputField = selectable.GetComponent<InputField>();
					if (inputField != null) {
						SelectDirection(NavigationDirections.Down);
					}
				}
			}
		}

		void PlayClickSfx ()
		{
			// Muted only during setup in Start.
			if (!_muteSfx) {
	        	_audioClick.PlayOneShot(ClipClick);
	        }
		}

		void KeyboardInput ()
		{
			if (Input.GetKeyDown(KeyCode.Escape)) {
				GoBack();
			}

			if (Input.GetKeyDown(KeyCode.Return)) {
				ClickButton();
			}
			
			if (Input.GetKeyDown(KeyCode.KeypadEnter)) {
				ClickButton();
			}
			
			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				SelectDirection(NavigationDirections.Up);
			}
			
			if (Input.GetKeyDown(KeyCode.DownArrow)) {
				SelectDirection(NavigationDirections.Down);
			}

			if (Input.GetKeyDown(KeyCode.LeftArrow)) {
				MoveLeft();
			}
			
			if (Input.GetKeyDown(KeyCode.RightArrow)){
				MoveRight();
			}
			
			// Letter keys duplicate the arrow keys but only while the name field lacks focus, so
			// typing a name does not move the menu.
			if (Input.GetKeyDown(KeyCode.W) && !_inputTextFocus) {
				SelectDirection(NavigationDirections.Up);
			}

			if (Input.GetKeyDown(KeyCode.S) && !_inputTextFocus) {
				SelectDirection(NavigationDirections.Down);
			}

			if (Input.GetKeyDown(KeyCode.A) && !_inputTextFocus) {
				MoveLeft();
			}
			
			if (Input.GetKeyDown(KeyCode.D) && !_inputTextFocus) {
				MoveRight();
			}
		}

		/// <summary>
		/// On a ButtonOption, left steps its value back instead of moving focus; elsewhere it moves
		/// focus left. MoveRight mirrors this.
		/// </summary>
		void MoveLeft ()
		{
			var selectable = GetCurrentSelectable();
			var buttonOption = selectable.GetComponent<ButtonOption>();
			if (buttonOption != null) {
				buttonOption.Previous();
			}
			else {
				SelectDirection(NavigationDirections.Left);
			}
		}

		void MoveRight ()
		{
			var selectable = GetCurrentSelectable();
			var buttonOption = selectable.GetComponent<ButtonOption>();
			if (buttonOption != null) {
				buttonOption.Next();
			}
			else {
				SelectDirection(NavigationDirections.Right);
			}
		}

		void MouseInput ()
		{
			// Any mouse movement switches to mouse mode; nothing here switches it off, which
			// SelectDirection and the gamepad handlers do.
			var usingMouse = false;
			
			if (Input.GetAxis("Mouse X") != 0) {
				usingMouse = true;
			}
			
			if (Input.GetAxis("Mouse Y") != 0) {
				usingMouse = true;
			}

			if (usingMouse) {
				MouseEnabled = true;
			}
		}

		void GamePadInput ()
		{
			if (Xbox.GetDPadDown(XboxCtrlrInput.XboxDPad.Up)) {
				SelectDirection(NavigationDirections.Up);
				MouseEnabled = false;
			}

			if (Xbox.GetDPadDown(XboxCtrlrInput.XboxDPad.Down)) {
				SelectDirection(NavigationDirections.Down);
			}

			if (Xbox.GetDPadDown(XboxCtrlrInput.XboxDPad.Left)){
				MoveLeft();
			}

			if (Xbox.GetDPadDown(XboxCtrlrInput.XboxDPad.Right)){
				MoveRight();
			}

			// A and B do not go through SelectDirection, so they switch mouse mode off here.
			if (Xbox.GetButtonDown(XboxCtrlrInput.XboxButton.A)) {
				ClickButton();
				MouseEnabled = false;
			}
				
			if (Xbox.GetButtonDown(XboxCtrlrInput.XboxButton.B)) {
				GoBack();
				MouseEnabled = false;
			}

			var leftStickValue = Xbox.GetAxis(XboxCtrlrInput.XboxAxis.LeftStickY);

			// Exact zero is needed to re-arm; a stick resting slightly off centre keeps the latch
			// set, and a push past 0.5 the other way does not clear it either.
			if (leftStickValue == 0) {
				gamepadLeftStickActiveY = false;
			}

			else if (!gamepadLeftStickActiveY && leftStickValue > 0.5f) {
				gamepadLeftStickActiveY = true;
				SelectDirection(NavigationDirections.Up);
			}

			else if (!gamepadLeftStickActiveY && leftStickValue < -0.5f) {
				gamepadLeftStickActiveY = true;
				SelectDirection(NavigationDirections.Down);
			}

			// The horizontal axis uses the same latch as the vertical one. Example: a push to 0.8
			// fires one MoveRight, and nothing more happens until the axis reads exactly zero
			// again.
			var leftStickValueX = Xbox.GetAxis(XboxCtrlrInput.XboxAxis.LeftStickX);

			if (leftStickValueX == 0) {
				gamepadLeftStickActiveX = false;
			}

			else if (!gamepadLeftStickActiveX && leftStickValueX > 0.5f) {
				gamepadLeftStickActiveX = true;
				MoveRight();
			}

			else if (!gamepadLeftStickActiveX && leftStickValueX < -0.5f) {
				gamepadLeftStickActiveX = true;
				MoveLeft();
			}
		}

		public void Play (bool online)
		{
			// An online game on an out-of-date build is sent to the OldVersionPlay page instead of
			// car selection.
			if (online && _webInfo.ReleaseState == WebInfo.ReleaseStates.OutOfDate) {
				ChangePage("OldVersionPlay");
				return;
			}

			// Saving then reading back shows the cleaned name: the setter cuts it to 20 characters
			// and swaps a blank one for the default, so "   " becomes the system user name.
			PlayerPrefsManager.PlayerName = InputPlayerName.text;
			InputPlayerName.text = PlayerPrefsManager.PlayerName;
			CurrentSession.PlayerName = PlayerPrefsManager.PlayerName;
			CurrentSession.Online = online;
			ChangePage("Car");
		}

		public void QuitGame ()
		{
			Application.Quit();
		}

		public void ContinueGame ()
		{
			var ev = new ShowMenuEvent(false);
      		EventManager.Instance.Broadcast(ev);
		}

		public void ResetToTrack ()
		{
			var ev1 = new ShowMenuEvent(false);
      		EventManager.Instance.Broadcast(ev1);
      		
      		var ev2 = new ResetToTrackEvent();
      		EventManager.Instance.Broadcast(ev2);
		}

		public void QuitToMenu ()
		{
			// Leaves the network session before reloading the main menu scene.
			PhotonNetwork.Disconnect();
			SceneManager.LoadScene("SCN_MainMenu");
		}

		public void SteamStorePage ()
		{
			// The store box is shown only when this text is a well-formed absolute URI.
			var url = _webInfo.SteamUrl;
			Application.OpenURL(url);
		}
		
		public void DownloadUpdate ()
		{
			var url = "https://studio.example/foreveracers";
			Application.OpenURL(url);
		}
		
		/// <summary>
		/// Shows only the selected car by deactivating every child and activating the one at the
		/// option's index. It then repaints that car with the current color and records its object
		/// name in the Session, the same name LastCarType saves.
		/// </summary>
		public void RefreshCarType ()
		{
			_selectedCarIndex = BtnCarType.SelectedIndex;
			
			foreach (Transform t in CarTurnTable) {
				t.gameObject.SetActive(false);
			}

			var carGo = CarTurnTable.GetChild(_selectedCarIndex).gameObject;
			carGo.SetActive(true);
			RefreshCarColor();
			CurrentSession.CarType = carGo.name;

			PlayClickSfx();
		}
		
		/// <summary>
		/// Moves focus along the navigation each Selectable is configured with in Unity; with no
		/// neighbour in that direction the current control is selected again, so focus stays put.
		/// Calling it always turns mouse mode off.
		/// </summary>
		void SelectDirection (NavigationDirections dir)
		{
			MouseEnabled = false;
			
			var currentSelectable = GetCurrentSelectable();
			Selectable next = null;
			
			switch (dir) {
				case NavigationDirections.Up:
					next = currentSelectable.FindSelectableOnUp();
					break;

				case NavigationDirections.Down:
					next = currentSelectable.FindSelectableOnDown();
					break;

				case NavigationDirections.Left:
					next = currentSelectable.FindSelectableOnLeft();
					break;

				case NavigationDirections.Right:
					next = currentSelectable.FindSelectableOnRight();
					break;
			}

			if (next != null) {
				next.Select();
			}
			else {
				currentSelectable.Select();
			}
		}
	}
}
