/*
 * Mission record: offset, skip flag, briefing text and a Predicate tested against the Game.
 */
using UnityEngine;
using System;

namespace Ld31 {
	public class Mission {
		public int Offset;
		public bool Skipable;
		public string Briefing;
		public Predicate<Game> Condition;

		public Mission (int offset, bool skipable, Predicate<Game> condition, string briefing) {
			Briefing = briefing;
			Skipable = skipable;
			Condition = condition;
			Offset = offset;
		}
	}
}
