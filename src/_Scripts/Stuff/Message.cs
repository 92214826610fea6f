/*
 * Floating text record: text, world position, creation time and lifetime in seconds. The
 * GameObject constructor copies the position once, so the text doesn't follow the object.
 */
using UnityEngine;

namespace Ld31 {
	public class Message {
		public string message;
		public Vector3 position;
		public float timestamp;
		public float life;
		public int offset;

		public Message (string tx, GameObject go, float life, int offset) {
			message = tx;
			position = go.transform.position;
			this.life = life;
			this.offset = offset;
			timestamp = Time.time;
		}

		public Message (string tx, Vector3 pos, float life, int offset) {
			message = tx;
			position = pos;
			this.life = life;
			this.offset = offset;
			timestamp = Time.time;
		}
	}
}
