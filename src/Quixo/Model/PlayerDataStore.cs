/*
 * Persists one PlayerData object as XML in player.xml under Application.persistentDataPath. The
 * object sits in a static field shared by every instance, and checkPlayerData loads it on first
 * use. It falls back to a new PlayerData when the file is missing or unreadable, or fails isValid.
 * Each save method changes part of that object and starts a background thread that writes the
 * whole object. PlayerRecord carries a record's time, level and registration flag, and PlayerTime
 * turns a date into month/day/year text.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO; 
using System.Xml.Serialization;
using System.Threading;

using QGame.Const;


namespace Quixo.Model
{
	public class PlayerDataStore 
	{
		/// <summary>
		/// save writes here, while loading goes through getPath(); both name player.xml under
		/// persistentDataPath.
		/// </summary>
		string dataPath = Path.Combine(Application.persistentDataPath, "player.xml");
		/// <summary>
		/// Shared by all instances and null until the first checkPlayerData call.
		/// </summary>
		static PlayerData data = null;
		/// <summary>
		/// Static, so saves started from different instances also take turns.
		/// </summary>
		static readonly object saveLock = new object();



		public PlayerDataStore() 
		{
		}
		
		/// <summary>
		/// Runs on a fresh thread per save call; overlapping saves wait for each other, so each
		/// writes the whole file in turn. Any I/O or serialization error is swallowed.
		/// </summary>
		private void save() 
		{
			if(PlayerDataStore.data != null) {
				lock(saveLock) try {
					XmlSerializer dataSerializer = new XmlSerializer(typeof(PlayerData));
					// FileMode.Create truncates an existing file, so a shorter document leaves no
					// old bytes behind.
					using(FileStream stream = new FileStream(dataPath, FileMode.Create)) {
						dataSerializer.Serialize(stream, PlayerDataStore.data);
					}
				}
				catch {}
			}
		}

		private static PlayerData load(string path) 
		{
			try {
				if(File.Exists(path)) {
					XmlSerializer dataSerializer = new XmlSerializer(typeof(PlayerData));
					using(FileStream stream = new FileStream(path, FileMode.Open)) {
						PlayerData load_data = dataSerializer.Deserialize(stream) as PlayerData;
						// Data that deserializes but fails isValid is replaced by defaults.
						if(load_data != null && load_data.isValid()) {
							return load_data;
						}
						else {
							return new PlayerData();
						}
					}
				}
			}
			catch {}
			return new PlayerData();
		}

		private void checkPlayerData() 
		{
			if(PlayerDataStore.data == null) {
				PlayerDataStore.data = PlayerDataStore.load(this.getPath());
			}
		}

		public string getPath() 
		{
			return Path.Combine(Application.persistentDataPath, "player.xml");
		}

		public void saveScore(PlayerScore score) 
		{
			// Loading first means a save made before any read changes the stored values rather
			// than a fresh default object.
			checkPlayerData();
			PlayerDataStore.data.Score=score;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}

		public void saveRecord(PlayerRecord rec) 
		{
			checkPlayerData();
			// Only the date is kept, because TimeToText drops the time of day.
			PlayerDataStore.data.When = PlayerTime.TimeToText(rec.when);
			PlayerDataStore.data.RecordLevel = (int)(rec.level);
			PlayerDataStore.data.IsRecRegistered = rec.is_registered;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}

		public void savePlayerLevel(LevelAI lev) 
		{
			checkPlayerData();
			PlayerDataStore.data.CurrentLevel = (int)lev;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}

		public void saveWizardToken(int token) 
		{
			checkPlayerData();
			PlayerDataStore.data.WizardToken = token;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}

		public void saveDuelToken(int token) 
		{
			checkPlayerData();
			PlayerDataStore.data.DuelToken = token;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}

		public void saveDataToken(int token) 
		{
			checkPlayerData();
			PlayerDataStore.data.DataToken = token;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}

		public void saveValidityDate(DateTime valid) 
		{
			checkPlayerData();	
			PlayerDataStore.data.Valid = PlayerTime.TimeToText(valid);
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}
		
		public void saveNewDeviceUsed() 
		{
			checkPlayerData();	
			PlayerDataStore.data.NewDevice = false;
			Thread saveThread = new Thread(new ThreadStart(save));
			saveThread.Start();
		}
		
		public PlayerData Data
		{
			get {
				checkPlayerData();
				return PlayerDataStore.data;
			}
		}
		
		/// <summary>
		/// The When text is read month/day/year, as TimeToText writes it, whatever the culture.
		/// </summary>
		public PlayerRecord getRecord()
		{
			checkPlayerData();
			return new PlayerRecord {
				when = DateTime.Parse(PlayerDataStore.data.When, CultureInfo.InvariantCulture),
				level = (LevelAI)PlayerDataStore.data.RecordLevel,
				is_registered = PlayerDataStore.data.IsRecRegistered
			};
		}

	}
	
	
	public class PlayerRecord 
	{
		public DateTime when;
		public LevelAI level;
		public bool is_registered;
		
		/// <summary>
		/// A new record holds the current time, beginner level and no registration.
		/// </summary>
		public PlayerRecord() 
		{ 
			this.when = DateTime.Now; 
			this.level = LevelAI.AI_BEGINNER;
			this.is_registered = false;
		}
		
		/// <summary>
		/// Marks the record as registered at the current time with the given level.
		/// </summary>
		public void setNewRecord(LevelAI lev)
		{
			this.when = DateTime.Now;
			this.level = lev;
			this.is_registered = true;
		}
	}
	
	
	
	public class PlayerTime
	{
		public PlayerTime() {}
		
		/// <summary>
		/// Month first with no zero padding, so month and day take one or two digits.
		/// </summary>
		public static string TimeToText(DateTime when)
		{
			return string.Format("{0}/{1}/{2}",when.Month,when.Day,when.Year);
		}	
	}

	
}
