/*
 * Types out intro pages and popup messages one character at a time by frame count and draws them
 * beneath the title graphic. Update builds shownString from frames elapsed since lastClickFrame,
 * and a click either completes the current text or turns the page. ShowMessage opens a popup that
 * shares shownString and the same timing; Structure.Collect uses it for its report. OnGUI draws
 * the text, raises OnText every fourth frame while typing and clears the popup through its Close
 * button.
 */
using UnityEngine;

namespace Ld31
{
	public class TitleScreen : Root
	{
		public Texture2D TitleGraphic;

		string shownString;

		[System.NonSerialized]
		public string[] introTexts = {string.Empty};

		public int currentPage = 0;

		[System.NonSerialized]
		public string HelpText = "GETTING STARTED:\n\nThere are four types of resources:\n- Food (Grain, Meat, Fish)\n- Materials (Wood, Stone, Iron)\n- Labor (Manual, Skilled, Advaned)\n- Goods (Tools, Toys, Jewels)\n\nBuild structures to produce resources. Each structure requires resources to operate. Balance production and consumption.\n\n1.\t\t\t Place a campsite near some <Wood>,\n\t\t\t <Dirt> and possibly a <Ruin> or <Cache>\n\t\t\t for an early boost.\n2.\t\t Add living quarters like a <Hut>.\n3.\t\t and food supply like <Farm>.\n4.\t\t Add other buildings.\n5.\t\t Aim for balanced supply and demand. But\n\t\t\t be careful, some resources are limited.\n\nThe game ends when the settlement cannot grow anymore.";

		int lastClickFrame;

		public float speed = 2.0f;

		string message = string.Empty;

		public static event System.EventHandler OnText;
		public static event System.EventHandler OnIntroDone;

		public void ShowMessage(string txt)
		{
			message = txt;
			lastClickFrame = Time.frameCount;
		}

		void Start () {
		}

		void Update()
		{
			if ( currentPage < introTexts.Length )
			{	
				// Shows (frames since lastClickFrame) / speed characters; at speed 2, 60 frames
				// reveal 30 characters, clamped to the page length.
				shownString = introTexts[currentPage].Substring (0, (int)Mathf.Clamp ((Time.frameCount - lastClickFrame)/speed, 0, introTexts[currentPage].Length));

				if ( Input.GetKeyUp(KeyCode.Space) ||Input.GetKeyUp(KeyCode.Return) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) ) 
				{
					if( shownString.Length < introTexts[currentPage].Length )
					{
						// Pushing lastClickFrame far into the past makes the next frame's count
						// exceed the page length, so the whole page appears.
						lastClickFrame = -1000;
					}
					else
					{
						currentPage++;
						// The next page starts typing from this frame.
						lastClickFrame = Time.frameCount;
					}
				}
			}

			if ( message.Length > 0 ) {
				if ( Input.GetKeyUp (KeyCode.Space) || Input.GetKeyUp (KeyCode.Return) || Input.GetMouseButtonUp (0) || Input.GetMouseButtonUp (1) ) 
				{
					if (shownString.Length < message.Length) {
						lastClickFrame = -1000;
					} 
				}
				// Computed after the intro text, so while a popup is open its text overrides the
				// intro page in shownString.
				shownString = message.Substring (0, (int)Mathf.Clamp ((Time.frameCount - lastClickFrame) / speed, 0, message.Length));
			}
		}

		void OnGUI()
		{
			GUI.skin = Game.Config.Skin;
			GUI.Label (new Rect(Screen.width/2 - TitleGraphic.width/2, 32 - TitleGraphic.height/2, TitleGraphic.width+4,TitleGraphic.height+4),TitleGraphic); 

			if ( currentPage < introTexts.Length )
			{
				if (shownString.Length < introTexts [currentPage].Length && Time.frameCount % 4 == 0 && OnText != null)
					OnText (this, System.EventArgs.Empty);
				GUI.Label (new Rect(Screen.width/2 - 250, Screen.height/2 - 250, 500,500), shownString);
			}

			if( message.Length > 0 )
			{
				if (shownString.Length < message.Length && Time.frameCount % 4 == 0 && OnText != null)
					OnText (this, System.EventArgs.Empty);
				GUI.Label (new Rect(Screen.width/2 - 250, Screen.height/2 - 250, 500,500), shownString);
				if (GUI.Button(new Rect(Screen.width/2 - 250, Screen.height/2 - 250 - 38,100,32), "Close"))
				{
					if (OnText != null)
						OnText (this, System.EventArgs.Empty);
					// Emptying the message hides the popup, and Update stops overwriting
					// shownString with it.
					message = string.Empty;
				}
			}
		}
	}
}
