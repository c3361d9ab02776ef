/*
 * Stores the player's name, last car, last car color and draw distance in PlayerPrefs, falling
 * back to defaults when nothing is saved. The name is cut to 20 characters on write, and the car
 * type is checked against CarTypes on every read.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Text;
	
namespace IXVITOR.FR
{
	public static class PlayerPrefsManager
	{
		const string KEY_PLAYER_NAME = "PLAYER_NAME";
		const string KEY_LAST_CAR_TYPE = "LAST_CAR_TYPE";
		const string KEY_LAST_CAR_COLOR = "LAST_CAR_COLOR";
		const string KEY_DRAW_DISTANCE = "DRAW_DISTANCE";

		static string DefaultPlayerName {
			get {
				// The default name is the operating system user name.
				return Environment.UserName;
			}
		}

		/// <summary>
		/// Orange, as CarColors has it.
		/// </summary>
		static Color32 DefaultCarColor {
			get {
				return new Color32(250, 115, 0, 255);
			}
		}

		static string DefaultCarType {
			get {
				return "FRCar";
			}
		}

		public static string PlayerName {
			get {
				return PlayerPrefs.GetString(KEY_PLAYER_NAME, DefaultPlayerName);
			}
			
			set {
				var clean = value;
				// A name that is empty or only spaces after truncation is replaced by the default.
				clean = clean.Truncate(20);
				
				if (clean.Trim().Length == 0) {
					clean = DefaultPlayerName;
				}

				PlayerPrefs.SetString(KEY_PLAYER_NAME, clean);
			}
		}

		public static string LastCarType {
			get {
				var carType = PlayerPrefs.GetString(KEY_LAST_CAR_TYPE, DefaultCarType);
				var carTypes = CarTypes.Get();
				
				// A saved type no longer found in CarTypes.Get() falls back to the default.
				if (carTypes.Any(o => o.Name == carType)) {
					return carType;
				}

				return DefaultCarType;
			}
			
			set {
				PlayerPrefs.SetString(KEY_LAST_CAR_TYPE, value);
			}
		}

		public static Color LastCarColor {
			get {
				return PlayerPrefsExtra.Get<Color>(KEY_LAST_CAR_COLOR, DefaultCarColor);
			}
			
			set {
				PlayerPrefsExtra.Set(KEY_LAST_CAR_COLOR, value);
			}
		}

		public static int DrawDistance {
			get {
				// Index 2 into the draw distance list is used when nothing is saved.
				return PlayerPrefs.GetInt(KEY_DRAW_DISTANCE, 2);
			}
			
			set {
				PlayerPrefs.SetInt(KEY_DRAW_DISTANCE, value);
			}
		}
	}
}
