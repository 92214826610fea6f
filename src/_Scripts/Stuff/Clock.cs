using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Ld31 {
	// The game's own time, which the player can pause
	public class Clock : Root {
		public float Now = 0;
		public bool Paused = false;

		List<Call> calls = new List<Call>();

		class Call {
			public MonoBehaviour Target;
			public MethodInfo Method;
			public float Next;
			public float Rate;
		}

		void Update () {
			if (Game.Controls.GetPause()) {
				Paused = !Paused;
			}
			if (Paused) {
				return;
			}

			Now += Time.deltaTime;
			foreach (var call in calls.ToArray()) {
				while (call.Next <= Now) {
					call.Next += call.Rate;
					call.Method.Invoke(call.Target, null);
				}
			}
		}

		// Calls target's method of that name, once Now has gone delay past this call, then every rate
		public void XInvokeRepeating (MonoBehaviour target, string method, float delay, float rate) {
			var call = new Call();
			call.Target = target;
			call.Method = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			call.Next = Now + delay;
			call.Rate = rate;
			calls.Add(call);
		}

		public void XCancelInvoke (MonoBehaviour target) {
			calls.RemoveAll(call => call.Target == target);
		}
	}
}
