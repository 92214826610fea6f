/*
 * Shows a fixed sequence of mission briefings as a typewriter-style label above the toolbar, and
 * moves to the next entry once the current entry's condition holds. Update reveals a growing
 * prefix of the current briefing based on the time since MissionStart, checks the condition and
 * resets MissionStart on each advance. The same MissionStart also drives the timed conditions.
 * OnGUI draws the text and raises OnText on ticks while typing. The conditions read game state
 * through the Game instance passed to them, including IsTextComplete and TreasureCountAtStart on
 * this class.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Ld31
{
	public class MissionControl : Root
	{
		/// <summary>
		/// Each entry pairs a briefing with a condition over the Game that, once true, advances the
		/// sequence. Entries are skipable when a click may fast-forward their text. Entries whose
		/// condition compares MissionStart with Clock.Now advance by themselves that many clock
		/// units after they began.
		/// </summary>
		[NonSerialized]
		private Mission[] _missions = {
			new Mission (512, skipable: true, condition: (g) => g.MissionControl.IsTextComplete() && g.Controls.GetTrigger(), briefing: "                                \nAUTOLOG - I.S.S. ISAR\nSOL 3473+314                                                                                                                                                                \n\nDESTINATION REACHED                                 \nAUTOPILOT DISENGAGED                                \nANALYSING AREA...                                                                                                    \nCHECKING SUSTENANCE VARIABLES...                                     \nRADIATION\t\t\t\t\t-OK-                                                \nATMOSPHERE\t\t\t-OK-                                                \nTEMPERATURE\t\t-OK-                                                \nSOILS\t\t\t\t\t\t\t\t-OK-                                                \nMINERALS\t\t\t\t\t-OK-                                                \nPLANTLIFE\t\t\t\t\t-OK-                                                \nSITE APPROVED FOR SETTLEMENT                                                                \nCHECKING LANDING MODULE...                                                                \nMODULE OK\nLAUNCHING MODULE IN                                                            \n3                                                                   \n2                                                                   \n1                                                                   \nLAUNCHED                                                            \nAWATING ACKNOWLEDGEMENT OF MISSION LEADER.\n\n<LMB TO CONFIRM>"),

			new Mission(512, true,  (g) => g.MissionControl.IsTextComplete() && g.Controls.GetTrigger(), "INCOMING MESSAGE:\nACKNOWLEDGEMENT RECEIVED. COMMANDER PRESUMED PRESENT. RECOMMEDED BASE SETUP PROCEDURE FOLLOWING. USE OWN DISCRETION TO ADAPT TO LOCAL CIRCUMSTANCES.\n\n<LMB TO CONFIRM>"),

			new Mission(512, true, (g) => g.MissionControl.IsTextComplete() && g.Controls.GetTrigger(), "INCOMING MESSAGE:\nPLEASE BE ADVISED, EXTRACTIONS UPON FAILED COLONIZATION EFFORTS ARE IMPOSSIBLE.\n\n<LMB TO CONFIRM>"),

			new Mission(512,skipable: false,condition: (g) => { if( g.MissionControl.MissionStart + 5 < g.Clock.Now ) {g.Ui.Toolbar.Visible = true; return true;} return false; },
				briefing: "TASK:\nPLEASE BEGIN WITH BASE SETUP IMMEDIATELY.\n"),

			new Mission(0, true, (g) => g.Ui.FirstBuildingPlaced,
				"TASK:\nPlace initial CAMP-Unit within range of three (3) supplies of *DIRT* and *WOOD* each."
			),

			new Mission(128, false, (g) => g.MissionControl.MissionStart + 5 < g.Clock.Now,
				"INCOMING MESSAGE:\nCAMP-Unit detected. Access to resource monitor interface enabled.\n"
			),

			new Mission(0, true, (g) => g.Map.AllStructures.Count(x => x.Name == "Hut") > 2,
				"TASK:\nPlace three (3) HUT-Units to request additional workers for launch to your location."
			),
			new Mission(128, false, (g) => g.MissionControl.MissionStart + 3 < g.Clock.Now,
				"INCOMING MESSAGE:\nProgress detected. Transmitting further instructions..."
			),

			new Mission(0, true, (g) => g.Map.AllStructures.Count(x => x.Name == "Farm") > 2,
				"TASK:\nPlace three (3) FARM-Units to initialize food production."


			),
			new Mission(128, false, (g) => g.MissionControl.MissionStart + 3 < g.Clock.Now,
				"INCOMING MESSAGE:\nProgress detected. Transmitting further instructions..."
			),
			new Mission(0, true, (g) => g.Map.AllStructures.Count(x => x.Name == "Camp") > 1,
				"TASK:\nPlace additional CAMP-Unit to bring additional resources within reach. Securing an ample *WOOD* supply is recommended."


			),

			new Mission(0, true, (g) => g.Map.AllStructures.Count(x => x.Name == "Woodcutter") > 2,

			"TASK:\nPlace three (3) WOODCUTTER-Units before further expansion to ensure a safe supply of wood."


			),

			new Mission(0, true, (g) => {
				// All-resources balance check: it fails on the first resource whose rate of change
				// is negative, so a zero rate still counts as balanced and an empty inventory
				// passes at once.
				foreach ( var r in g.Economy.Inventory )
					if( g.Economy.GetROC(r.Key) < 0)
						return false;
				return true;
			},

			"TASK:\nBalance supply and demand of all resources. Ensure the ROC (rate of change) for each resource is positive."
			),
			new Mission(128, false, (g) => g.MissionControl.MissionStart + 10 < g.Clock.Now || g.MissionControl.TreasureCountAtStart > g.Map.AllStructures.Count(x => x.Type == StructureType.PowerUp),
				"INCOMING MESSAGE:\nScanners have detected an unusual terrain pattern nearby. Investigation recommended."
			),
			new Mission(0, true, (g) => g.MissionControl.TreasureCountAtStart > g.Map.AllStructures.Count(x => x.Type == StructureType.PowerUp),
				"TASK:\nInvestigate the unusual terrain pattern nearby. Place additional CAMP-Units if neccessary."
			),
			new Mission(128, false, (g) => g.MissionControl.MissionStart + 20 < g.Clock.Now,
				"INCOMING MESSAGE:\nLocation confirmed relic of previous clonization. Exploration of similar locations recommended. Benefit to mission likely."
			),

			new Mission(0, true, (g) => g.Map.AllStructures.Count(x => x.Name=="Woodcutter" && x.IsActive  ) > 2 && g.Economy.Inventory["Wood"] > 100,

			"TASK:\nEnsure three active WOODCUTTER-Units and a supply of 100 *WOOD*."

			),
			new Mission(0, true, (g) => g.Economy.PopulationMax > 19,
				"TASK:\nRecommended expansion of base to a population of 20 or more."
			),
			new Mission(128, false, (g) => g.MissionControl.MissionStart + 6 < g.Clock.Now,
				"INCOMING MESSAGE:\nProgress detected. Transmitting further instructions..."
			),
			new Mission(0, true, (g) => {
				foreach ( var r in g.Economy.Inventory )
					if( g.Economy.GetROC(r.Key) < 0)
						return false;
				return true;
			},
				"TASK:\nBalancing of supply and demand of all resources recommended. Ensure ROC for each resource is positive."
			),
			new Mission(0, true, (g) => g.Economy.PopulationMax > 69,
				"TASK:\nRecommended expansion of base to a population of 70."
			),
			new Mission(128, false, (g) => g.MissionControl.MissionStart + 6 < g.Clock.Now,
				"INCOMING MESSAGE:\nProgress detected. Transmitting further instructions..."
			),
			new Mission(0, true, (g) => g.Economy.PopulationMax > 149,
				"TASK:\nRecommended expansion of base to a population of 150."
			),
			new Mission(0, true, (g) => {
				foreach ( var r in g.Economy.Inventory )
					if( g.Economy.GetROC(r.Key) < 0)
						return false;
				return true;
			},
				"INCOMING MESSAGE:\nBalancing of supply and demand of all resrouces recommended. Ensure ROC for each resource is positive."
			),
			new Mission(0, false, (g) => g.MissionControl.MissionStart + 15 < g.Clock.Now,
				"INCOMING MESSAGE:\nEstablishment of colony confirmed.\nFurther expansion of colony recommended\n-End of procedure-\n"
			),

		};

		/// <summary>
		/// Divisor of the reveal rate: at 2, 50/2 = 25 characters appear per unit of Game.Clock
		/// time, and a larger value types more slowly.
		/// </summary>
		public float _Speed = 2.0f;

		/// <summary>
		/// The most recently revealed character, kept so IsTick can stay silent on spaces.
		/// </summary>
		string lastChar;
		string _shownString;

		/// <summary>
		/// Index into _missions; once it equals the array length the sequence is over, and Update
		/// and OnGUI stop touching the array.
		/// </summary>
		int _currentMission = 0;


		public static event EventHandler OnText;
		/// <summary>
		/// Game.Clock time when the current briefing began; both the typing progress and the timed
		/// conditions are measured from it.
		/// </summary>
		public float MissionStart = 0;
		/// <summary>
		/// PowerUp structure count taken in Update; treasure conditions pass once fewer PowerUps
		/// remain than this.
		/// </summary>
		public int TreasureCountAtStart = 0;
		public void ShowMessage(string txt)
		{
			// Resetting MissionStart restarts the typing of the current briefing from its first
			// character.
			MissionStart = Game.Clock.Now;
		}
		// Use this for initialization
		void Start ()
		{
			Debug.Log ("Treasures: " + TreasureCountAtStart);
		}

		bool IsTick()
		{
			// True when the clock in hundredths is even, e.g. Now 1.24 gives 124 and true while
			// 1.23 gives 123 and false, and never right after a space was revealed, so OnText does
			// not fire for blanks.
			if( (int)(Game.Clock.Now * 100) % 2 == 0 && lastChar != " " )
				return true;
			return false;
		}
		// Update is called once per frame
		void Update ()
		{
			// While the map holds no PowerUp structures this stays 0 and is recounted every frame;
			// the first nonzero count is kept.
			if( TreasureCountAtStart == 0 )
				TreasureCountAtStart = Game.Map.AllStructures.Count(x => x.Type == StructureType.PowerUp);
			
			if ( _currentMission < _missions.Length )
			{
				// Example: 2 clock units after MissionStart with _Speed 2 gives 2*50/2 = 50
				// characters, clamped to the briefing length so Substring stays in range.
				int showNChars = (int)Mathf.Clamp( (Game.Clock.Now - MissionStart)*50/_Speed, 0, _missions [_currentMission].Briefing.Length);

				// Clamping the index keeps it at 0 when no characters are shown yet.
				lastChar = _missions [_currentMission].Briefing.Substring (Mathf.Clamp(showNChars - 1,0,_missions[_currentMission].Briefing.Length), 1);
                    
                    _shownString = _missions [_currentMission].Briefing.Substring (0, showNChars);

				// The condition runs every frame, even while text is still typing; conditions that
				// wait for a click guard themselves with IsTextComplete.
				if ( _missions [_currentMission].Condition(Game) )
				{
					_currentMission++;
					// Restarting the clock here starts the next briefing's typing and its timed
					// condition from this moment.
					MissionStart = Game.Clock.Now;
				}
			}
			// A click during typing on a skipable entry moves MissionStart 100 units back, which
			// reveals 100*50/2 = 2500 characters next frame, enough to complete any briefing up to
			// that length. Because the condition was checked first, that click cannot also satisfy
			// a click-to-confirm condition.
			if ( _currentMission < _missions.Length && !IsTextComplete() && Game.Controls.GetTrigger() && _missions[_currentMission].Skipable )
				MissionStart = Game.Clock.Now - 100;
		}

		void OnGUI()
		{
			GUI.skin = Game.Config.Skin;
			if ( _currentMission < _missions.Length ) {
				// Typing sound ticks only while text is still being revealed and someone
				// subscribed.
				if ( !IsTextComplete() && IsTick() && OnText != null )
					OnText(this, EventArgs.Empty);
				// The label sits 128 pixels plus the entry's Offset above the toolbar position, in
				// a 512 by 512 box.
				GUI.Label (new Rect (Game.Ui.Toolbar.X, Game.Ui.Toolbar.Y - 128 - _missions [_currentMission].Offset, 512, 512), _shownString);
			}
		}

		/// <summary>
		/// Indexes the current mission, so it must only be called while _currentMission is below
		/// the array length, as the callers in Update and OnGUI ensure.
		/// </summary>
		public bool IsTextComplete()
		{
			if (_shownString.Length < _missions [_currentMission].Briefing.Length)
				return false;
			return true;
		}
	}
}
