/*
 * Plays a one-shot clip through Source whenever one of seven static game events fires. The two
 * text events share TextClip, and every other event has its own clip.
 */
using UnityEngine;
using System;

namespace Ld31 {
	public class AudioEngine : Root {
		public AudioSource Source;
		public AudioClip TextClip;
		public AudioClip SelectClip;
		public AudioClip BuildClip;
		public AudioClip BlockedClip;
		public AudioClip RemoveClip;
		public AudioClip CollectClip;

		/// <summary>
		/// The events are static, so handlers must come off in OnDisable, or a disabled or
		/// destroyed engine would still play sounds. A new EventHandler for the same method
		/// compares equal, so the removals match these additions.
		/// </summary>
		void OnEnable () {
			MissionControl.OnText += new EventHandler(PlayText);
			TitleScreen.OnText += new EventHandler(PlayText);
			Toolbar.OnSelect += new EventHandler(PlaySelect);
			MapGenerator.OnBuild += new EventHandler(PlayBuild);
			Interface.OnBlocked += new EventHandler(PlayBlocked);
			MapGenerator.OnRemoving += new EventHandler(PlayRemove);
			Structure.OnCollect += new EventHandler(PlayCollect);
		}

		void OnDisable () {
			MissionControl.OnText -= new EventHandler(PlayText);
			TitleScreen.OnText -= new EventHandler(PlayText);
			Toolbar.OnSelect -= new EventHandler(PlaySelect);
			MapGenerator.OnBuild -= new EventHandler(PlayBuild);
			Interface.OnBlocked -= new EventHandler(PlayBlocked);
			MapGenerator.OnRemoving -= new EventHandler(PlayRemove);
			Structure.OnCollect -= new EventHandler(PlayCollect);
		}

		void PlayText (object caller, EventArgs e) {
			Source.PlayOneShot(TextClip);
		}

		void PlaySelect (object caller, EventArgs e) {
			Source.PlayOneShot(SelectClip);
		}

		void PlayBuild (object caller, EventArgs e) {
			Source.PlayOneShot(BuildClip);
		}

		void PlayBlocked (object caller, EventArgs e) {
			Source.PlayOneShot(BlockedClip);
		}

		void PlayRemove (object caller, EventArgs e) {
			Source.PlayOneShot(RemoveClip);
		}

		void PlayCollect (object caller, EventArgs e) {
			Source.PlayOneShot(CollectClip);
		}
	}
}
