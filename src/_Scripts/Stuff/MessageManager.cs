/*
 * Keeps floating messages and draws them in OnGUI, dropping each one once it is older than its
 * life.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ld31 {
	public class MessageManager : Root {

		Vector2 screenPos;
		List<Message> messages = new List<Message>();

		void Update () {
		}

		void OnGUI () {
			GUI.skin = Game.Config.Skin;
			for (int i = 0; i < messages.Count; i++) {

				if (Time.time - messages[i].timestamp > messages[i].life) {
					messages.RemoveAt(i);
					continue;
				}

				// Calc Alpha & Position
				Color c = Color.white;
				// Alpha falls linearly and the label rises 50 px per second; e.g. life 2 and age 1
				// give alpha 0.5, 50 px up.
				c.a = 1 - Mathf.Clamp((Time.time - messages[i].timestamp) / messages[i].life, 0, 1);
				GUI.color = c;
				float y = (Time.time - messages[i].timestamp) * 50;

				screenPos = Camera.main.WorldToScreenPoint(messages[i].position);
				// GUI y runs downward and screen y upward, so the point is flipped; labels within
				// 10 px of any edge are skipped.
				var rect = new Rect(screenPos.x + 2, Screen.height - screenPos.y - 24 - y, 300, 24);
				if (screenPos.x < Screen.width - 10 && screenPos.x > 10 && screenPos.y < Screen.height - 10 && screenPos.y > 10)
				{
					GUI.Label(rect, messages[i].message);
				}
			}
		}

		public void AddMessage (string text, Vector3 position, float life = 2.0f, int offset = 0) {
			messages.Add(new Message(text, position, life, offset));
		}

		public void AddMessage (string text, GameObject go, float life = 2.0f, int offset = 0)
		{
			messages.Add(new Message (text, go, life, offset));
		}
	}
}
