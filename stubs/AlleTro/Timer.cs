// A plain stand-in for the timer library, written for headless runs: timers count game time in a behaviour's Update.
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro.Timer {
	public delegate void TimeOutEventHandler();

	public class TimerManager : MonoBehaviour {
		class Entry { public float left, every; public TimeOutEventHandler handler; public object owner; public bool repeat, removed; }
		static TimerManager instance;
		readonly List<Entry> timers = new List<Entry>();

		public static TimerManager Instance {
			get {
				if (instance == null) instance = new GameObject("TimerManager").AddComponent<TimerManager>();
				return instance;
			}
		}

		public void AddTimer(float seconds, TimeOutEventHandler handler, object owner, bool repeat) {
			timers.Add(new Entry { left = seconds, every = seconds, handler = handler, owner = owner, repeat = repeat });
		}

		public void RemoveAllTimersFrom(object owner) {
			foreach (var t in timers) if (Equals(t.owner, owner)) t.removed = true;
			timers.RemoveAll(t => t.removed);
		}

		void Update() {
			foreach (var t in timers.ToArray()) {
				if (t.removed) continue;
				t.left -= Time.deltaTime;
				if (t.left > 1e-5f) continue;
				if (t.repeat) t.left += t.every;
				else { t.removed = true; timers.Remove(t); }
				t.handler?.Invoke();
			}
		}
	}
}
