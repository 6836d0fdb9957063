/*
 * Static profiler keyed by tag and guarded by one lock. Start creates a tag's stopwatch or
 * restarts an existing one. Each AddItem adds the milliseconds since the last mark to the item
 * with that name and tag, then restarts the stopwatch, so consecutive AddItem calls time
 * consecutive segments. Items keep a count and a running total. Reset clears everything or one
 * tag.
 */
using UnityEngine;
using System.Collections.Generic;
using NorneFen.Util;
using NorneFen.Network.Common;

namespace NorneFen.Util
{
	public class PerfTimer
	{
		public class Timer
		{
			public string tag;
			public Stopwatch watch;
		}

		public class Item
		{
			public string name;
			public string tag;
			public int count;
			public float elapsedTime;

			public Item(string name, string tag, float time)
			{
				this.name = name;
				this.tag = tag;
				this.elapsedTime = time;
				this.count = 1;
			}
		}

		public static float reportThreshold = 2000f;
		
		protected static List<Timer> mTimers = new List<Timer> ();
		protected static List<Item> mItems = new List<Item> ();
		
		private static object mLocker = new object ();
		
		public static void Reset ()
		{
			lock (mLocker) {
				mTimers.Clear ();
				mItems.Clear ();
			}
		}
		
		public static void Reset (string tag)
		{
			lock (mLocker) {
				// Remove Timer
				for(int i = 0 ; i < mTimers.Count ; ++i) {
					if(mTimers[i].tag == tag) {
						mTimers.RemoveAt(i--);
						break;
					}
				}
				
				// Remove Item
				for(int i = 0 ; i < mItems.Count ; ++i) {
					if(mItems[i].tag == tag) {
						mItems.RemoveAt(i--);
					}
				}
			}
		}
		
		public static bool HasTag (string tag)
		{
			lock (mLocker) {
				for(int i = 0 ; i < mTimers.Count ; ++i) {
					if(mTimers[i].tag == tag) {
						return true;
					}
				}
			}
			
			return false;
		}

		public static void Stop(string tag)
		{
			lock (mLocker) {
				for(int i = 0 ; i < mTimers.Count ; ++i) {
					if(mTimers[i].tag == tag) {
						// Stopping freezes the elapsed time; AddItem still reads it and then
						// restarts the watch.
						mTimers[i].watch.Stop ();
						return;
					}
				}
			}
		}
		
		public static void Start (string tag)
		{
			lock (mLocker) {
				for(int i = 0 ; i < mTimers.Count ; ++i) {
					if(mTimers[i].tag == tag) {
						// An existing tag restarts from zero rather than resuming.
						mTimers[i].watch.Reset();
						mTimers[i].watch.Start();
						return;
					}
				}
				
				Timer timer = new Timer ();
				timer.tag = tag;
				timer.watch = new Stopwatch ();
				timer.watch.Reset ();
				timer.watch.Start ();
				
				mTimers.Add (timer);
			}
		}

		public static float GetElapsed(string tag)
		{
			lock (mLocker) {
				Stopwatch timer = null;
				for(int i = 0 ; i < mTimers.Count ; ++i) {
					if(mTimers[i].tag == tag) {
						timer = mTimers[i].watch;
						break;
					}
				}
				
				if(timer == null) 
					return 0;
	
				return timer.ElapsedMilliseconds;
			}
		}
		
		public static void AddItem (string name, string tag)
		{
			AddItem (name, tag, false, true);
		}
		
		public static void AddItem (string name, string tag,  bool log, bool report)
		{
			lock (mLocker) {
				Stopwatch timer = null;
				for(int i = 0 ; i < mTimers.Count ; ++i) {
					if(mTimers[i].tag == tag) {
						timer = mTimers[i].watch;
						break;
					}
				}
				
				// A tag that was never started records nothing.
				if(timer == null) 
					return;
		
				for(int i = 0 ; i < mItems.Count ; ++i) {
					// After Start("load"), AddItem("parse", "load") at 120 ms gives count 1 and
					// total 120. Another call 80 ms later gives count 2 and total 200.
					if( mItems[i].tag == tag && mItems[i].name == name) {
						mItems[i].count++;
						mItems[i].elapsedTime += timer.ElapsedMilliseconds;
						UpdateItem(mItems[i], log, report);
						
						timer.Reset();
						timer.Start();
						return;
					}
				}
				
				Item item = new Item (name, tag, timer.ElapsedMilliseconds);
				mItems.Add (item);
				UpdateItem(item, log, report);
				
				timer.Reset();
				timer.Start();
			}
		}
		
		private static void UpdateItem (Item item, bool log, bool report)
		{	
			if(log) {
				Logger.Log ("PerfTimer.AddItem : Name(" + item.name + ") Tag(" + item.tag + ") Time(" + item.elapsedTime.ToString() + ")");
			}
		}
		
		public static List<Timer> GetTimers ()
		{
			lock (mLocker) {
				// Returns the live list, not a copy, so later calls change what the caller holds.
				return mTimers;
			}
		}
		
		public static List<Item> GetItems ()
		{
			lock (mLocker) {
				return mItems;
			}
		}
	}
}
