/*
 * Tracks trial usage for one ITrialStorage: first and last use dates plus day, run and use
 * counters, packed into a 28-byte record that the storage loads and saves. Fields load lazily on
 * first access through EnsureLoaded, and each counter setter, Reset, RecordUsage and
 * RevertIncrements writes the whole record back at once. RecordUsage counts a run and, once per
 * calendar date, a day, while RevertIncrements undoes the increments of the last RecordUsage. When
 * the storage enables tamper checks and a stored date lies after the current time, loading expires
 * the tracker by pushing every counter to 32767.
 */
using System;

namespace JalvoTo.Shared
{
	internal sealed class TrialTracker
	{
		#region Trial Variables
		private DateTime firstUseDate = DateTime.Now;
		private DateTime lastUseDate = EmptyDate;
		private int daysUsed = 0;
		private int runCount = 0;
		private int useCount = 0;

		private bool loaded = false;

		internal bool DayIncremented = false;
		internal bool RunIncremented = false;

		/// <summary>
		/// Cached result of DetectClockTamper: -1 means not yet checked, 1 tampered, 0 not
		/// tampered; it is computed once per tracker.
		/// </summary>
		internal int ClockTamperState = -1;
		private static DateTime EmptyDate = DateTime.FromFileTime(0);

		internal ITrialStorage Storage;					// The license that the serialized data belongs to.
		#endregion
		
		#region Constructor
		/// <summary>
		/// Constructs a trial tracker for the given storage.
		/// </summary>
		public TrialTracker(ITrialStorage storage)
		{
			this.Storage = storage;
		}
		#endregion

		private void EnsureLoaded()
		{
			if (!loaded)
			{
				Load();
				loaded = true;
			}
		}

		#region Trial Properties
		
		internal DateTime FirstUseDate
		{
			get
			{
				EnsureLoaded();
				return firstUseDate;
			}
		}

		internal DateTime LastUseDate
		{
			get
			{
				EnsureLoaded();
				return lastUseDate;
			}
		}

		internal int DaysUsed
		{
			get
			{
				EnsureLoaded();
				return daysUsed;
			}
			set
			{
				// Loading before assigning keeps a later lazy load from overwriting the new value;
				// the setter then persists it at once.
				EnsureLoaded();
				daysUsed = value;
				Save();
			}
		}

		internal int RunCount
		{
			get
			{
				EnsureLoaded();
				return runCount;
			}
			set
			{
				EnsureLoaded();
				runCount = value;
				Save();
			}
		}

		internal int DaysSinceFirstUse
		{
			get
			{
				EnsureLoaded();
				// Counts calendar days inclusively, so a first use today gives 1 and yesterday
				// gives 2; a first-use date in the future, or more than 32767 days back, yields
				// 32767.
				TimeSpan difference = DateTime.Now.Date - FirstUseDate.Date;
				int days = 0;
				if (difference.Days < 0 || difference.Days > 32767)
					days = 32767;
				else
					days = difference.Days + 1;

				return days;
			}
			set
			{
				EnsureLoaded();
				// Inverse of the getter: setting 0 stamps now, which then reads back as 1.
				firstUseDate = DateTime.Now.AddDays(-value);
				Save();
			}
		}

		internal int UseCount
		{
			get
			{
				EnsureLoaded();
				return useCount;
			}
			set
			{
				EnsureLoaded();
				useCount = value;
				Save();
			}
		}
		#endregion

		/// <summary>
		/// Resets the trial back to zero.
		/// </summary>
		public void Reset()
		{
			firstUseDate = DateTime.Now;
			lastUseDate = EmptyDate;
			daysUsed = 0;
			runCount = 0;
			useCount = 0;

			Save();
		}

		internal bool Save()
		{
			//We need to save the date here...
			byte[] saveIn = Serialize();
			if (saveIn != null)
				Storage.Save(saveIn);

			return false;		
		}

		/// <summary>
		/// Pins every counter at 32767 and moves the first-use date to file time zero, so
		/// DaysSinceFirstUse also reads 32767; nothing is saved here.
		/// </summary>
		private void Expire()
		{
			runCount = 32767;
			daysUsed = 32767;
			useCount = 32767;
			firstUseDate = EmptyDate;
		}		
		
		#region Serialization
		internal void Load()
		{
			// Marked loaded before reading so that the ClockTampered check below, which calls
			// EnsureLoaded, does not start a second load.
			loaded = true;
			byte[] saveIn = null;

			try
			{
				saveIn = Storage.Load();
			}
			catch
			{
				// A failing storage leaves the tracker expired in memory before the exception
				// propagates.
				Expire();
				throw;
			}

			if (saveIn != null)			
				Deserialize(saveIn);
			else			
				Save();

			if (ClockTampered)
			{
				//Being clever? Let's turn you off permanently!
				Expire();
			}
		}

		internal void RevertIncrements()
		{
			//Undo the last number, since this was an unused runtime.
			if (DayIncremented)
			{
				DayIncremented = false;
				daysUsed--;
				lastUseDate = firstUseDate.AddDays(-1);
			}
			if (RunIncremented)
			{
				RunIncremented = false;
				runCount--;
			}
			
			Save();
		}

		/// <summary>
		/// Records the run
		/// </summary>
		internal void RecordUsage()
		{
			// The whole recording is skipped while the clock is flagged; this check also triggers
			// the lazy load, since RecordUsage reads the fields directly.
			if (!ClockTampered)
			{
				DateTime now = DateTime.Now;

				//only increment the count if we haven't reached the limit
				if (runCount < 32767)
				{
					runCount++;
					RunIncremented = true;
				}

				// Several runs on one date count one day: with daysUsed 3 and a last use
				// yesterday, a run today gives 4, and a second run today leaves 4.
				if (now.Date != lastUseDate.Date)
				{
					//only increment the count if we haven't reached the limit and the days are different
					if(daysUsed < 32767)
					{
						DayIncremented = true;
						daysUsed++;
					}
					lastUseDate = now;
				}

				Save();
			}
		}

		internal bool ClockTampered
		{
			get
			{
				if (ClockTamperState == -1)
					ClockTamperState = DetectClockTamper() ? 1 : 0;
				return ClockTamperState == 1;
			}
		}
		
		internal bool DetectClockTamper()
		{
			EnsureLoaded();
			if (!Storage.TamperCheckEnabled)
				return false;

			DateTime now = DateTime.Now;			
			if (firstUseDate > now
				|| lastUseDate > now)
				return true;
			
			return false;
		}

		private byte[] Serialize()
		{
			// Layout: first-use and last-use file times at offsets 0 and 8, then daysUsed,
			// runCount and useCount at 16, 20 and 24, 28 bytes in total, in BitConverter's machine
			// byte order.
			byte[] data = new byte[8 * 2 + 4 * 3];

			int i = 0;
			byte[] buffer = BitConverter.GetBytes(firstUseDate.ToFileTime());
			buffer.CopyTo(data, i);
			i += 8;

			buffer = BitConverter.GetBytes(lastUseDate.ToFileTime());
			buffer.CopyTo(data, i);
			i += 8;
			
			buffer = BitConverter.GetBytes(daysUsed);
			buffer.CopyTo(data, i);
			i += 4;
			
			buffer = BitConverter.GetBytes(runCount);
			buffer.CopyTo(data, i);
			i += 4;

			buffer = BitConverter.GetBytes(useCount);
			buffer.CopyTo(data, i);
			i += 4;

			return data;
		}
		
		private void Deserialize(byte[] data)
		{
			// Reads the same layout back; data shorter than 28 bytes makes BitConverter throw.
			int i = 0;
			long value = BitConverter.ToInt64(data, i);
			firstUseDate = DateTime.FromFileTime(value);
			i += 8;

			value = BitConverter.ToInt64(data, i);
			lastUseDate = DateTime.FromFileTime(value);
			i += 8;
			
			daysUsed = BitConverter.ToInt32(data, i);
			i += 4;

			runCount = BitConverter.ToInt32(data, i);
			i += 4;

			useCount = BitConverter.ToInt32(data, i);
			i += 4;
		}
		#endregion
	}
}
