/*
 * Saved player record with defaults and a validity check. isValid rejects a level outside 1 to 5,
 * a record level outside 0 to 5, any negative token, an unparseable When or Valid, or an invalid
 * score.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Quixo.Model
{
		public class PlayerData
		{
				public int CurrentLevel;
				public string When;
				public int RecordLevel;
				public bool IsRecRegistered;
				public int WizardToken;
				public int DuelToken;
				public int DataToken;
				public string Valid;
				public bool NewDevice;
				public PlayerScore Score;

				public PlayerData ()
				{
						CurrentLevel = 1;
						When = "1/1/2000";
						RecordLevel = 0;
						IsRecRegistered = false;
						WizardToken = 280;
						DuelToken = 490;
						DataToken = 280;
						// This default is one of the values MainMenu treats as unpaid.
						Valid = "1/1/2000";
						NewDevice = true;
						Score = new PlayerScore();
				}

				public bool isValid()
				{
						if (CurrentLevel < 1 || CurrentLevel > 5) {
								return false;
						}
						DateTime date;
						// When is parsed with the invariant culture, but Valid below uses the
						// current culture, as MainMenu does when reading it.
						if (!DateTime.TryParse (When, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
								return false;
						}
						if (RecordLevel < 0 || RecordLevel > 5) {
								return false;
						}
						if (WizardToken < 0) {
								return false;
						}
						if (DuelToken < 0) {
								return false;
						}
						if (DataToken < 0) {
								return false;
						}
						if (!DateTime.TryParse (Valid, out date)) {
								return false;
						}
						if (!Score.isValid()) {
								return false;
						}
						return true;
				}
		}
}
