/*
 * Runs a placed building against the shared economy inventory. Start charges its build cost.
 * Unless it is a PowerUp, Start also schedules repeating Produce, Consume and effect calls through
 * Game.Clock, and OnDestroy cancels them. Consume sets IsActive by whether every input is in
 * stock, and Produce adds outputs only while the building is active and not exhausted. A PowerUp
 * is active at once and, when Collect is called, it grants random loot, leaves the map and reports
 * the loot through the title screen.
 */
using UnityEngine;

namespace Ld31
{
	public class Structure : Root
	{
		public int Range = 2;
		public float Interval = 1.0f;

		public StructureType Type;
		public string Name;

		public GameObject StatusIndicator;
		public Inventory BuildResources;
		public Inventory ConsumedResources;
		public Inventory ProducedResources;
		public SoilType SoilType;

		public bool IsActive;
		public bool IsExhausted;

		bool lastFrameActive;
		bool delay;

		SpriteRenderer spriteRenderer;

		static public event System.EventHandler OnRemove;
		static public event System.EventHandler OnCollect;

		public Structure ()
		{
		}

		void Start () {
			foreach(var resource in BuildResources.Items)
			{
				// Build cost is charged once, when the structure starts.
				Game.Economy.Inventory[resource.Key] -= resource.Value;
			}
			if( Type != StructureType.PowerUp )
			{
				StatusIndicator = (GameObject)Instantiate (Game.Config.StatusIndicator, gameObject.transform.position, Quaternion.identity);
				StatusIndicator.transform.parent = transform;

				// These repeats run through Game.Clock; OnDestroy removes them with XCancelInvoke.
				Game.Clock.XInvokeRepeating (this, "Produce", Interval, Interval);
				Game.Clock.XInvokeRepeating (this, "Consume", Interval, Interval);
				Game.Clock.XInvokeRepeating (this, "Inhabitants", Interval, Interval);
				// The activity effect first fires after 1 unit, then every 10.
				Game.Clock.XInvokeRepeating (this, "ActiveFX", 1f, 10f);
			}
			else
				IsActive = true;

			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		void ActiveFX()
		{
			if ( IsActive )
				Instantiate (Game.Config.ActiveFX, gameObject.transform.position + new Vector3 (0,0,-2), Quaternion.identity);
		}

		void Update()
		{

		}

		void Inhabitants()
		{
			if (Type == StructureType.House)
			{
			}
		}
		void Produce () {
			if( IsActive && !IsExhausted )
			foreach(var resource in ProducedResources.Items)
			{
				Game.Economy.Inventory[resource.Key] += resource.Value;
			}
		}

		void Consume () {
			// The state before this tick, so "OFF" is shown only on the change from active to
			// inactive.
			bool  IsActiveLFrame = IsActive;
			if ( IsExhausted )
				return;

			foreach(var resource in ConsumedResources.Items)
			{
				// One shortfall deactivates the building and consumes nothing this tick; inputs
				// are taken only when every one is in stock.
				if( Game.Economy.Inventory[resource.Key] < resource.Value )
				{
					IsActive = false;
					if( IsActiveLFrame )
					Game.Messages.AddMessage("OFF", Game.Map.Data[x,y].Structure.gameObject.transform.position,2.0f, 0);
					return;
				}
				IsActive = true;
			}

			foreach(var resource in ConsumedResources.Items)
			{
				Game.Economy.Inventory[resource.Key] -= resource.Value;
			}
			if( Type == StructureType.Mine )
			{
				// Each full consume tick costs the tile one mineral; a tile at 3 is exhausted on
				// the third tick. Exhaustion is permanent, because Consume returns early and
				// Produce skips from then on.
				Game.Map.Data[x,y].MineralValue--;
				if (Game.Map.Data[x,y].MineralValue <= 0 ) {
					IsExhausted = true;
					Game.Messages.AddMessage ("Exhausted", Game.Map.Data [x, y].Structure.gameObject.transform.position, 2.0f, 0);
					IsActive = false;
					spriteRenderer.sprite = Game.Config.ExhaustedStructure;
				}
			}

		}
				


		/// <summary>
		/// The world position truncated to an integer serves as the Map.Data index, e.g. 3.9
		/// becomes 3.
		/// </summary>
		public int x
		{
			get { return (int)transform.position.x; }
		}

		public int y
		{
			get { return (int)transform.position.y; }
		}

		void OnDestroy()
		{
			Debug.Log ("Structure Destroyed");
			Game.Clock.XCancelInvoke (this);
			if (OnRemove != null)
				OnRemove (this, System.EventArgs.Empty);
		}


		public void Collect()
		{
			Instantiate (Game.Config.PowerUpFX, gameObject.transform.position + new Vector3 (0,0,-5), Quaternion.identity);
			if (OnCollect != null)
				OnCollect (this, System.EventArgs.Empty);

			string s = "Report:\nWe have explored the " + Name + " and found the following things we considered useful:\n";
			foreach(var resource in ProducedResources.Items)
			{
				// The granted amount is drawn per resource by RandFuncs.RndRange from 0 and the
				// listed value.
				int amount = RandFuncs.RndRange (0,resource.Value);
				Game.Economy.Inventory[resource.Key] += amount;
				s += amount + "x " + resource.Key + "\n";
			}
			// The treasure conditions in MissionControl compare the number of PowerUp structures
			// against the start count.
			Game.Map.RemoveStructure (x, y);

			Game.TitleScreen.ShowMessage (s);
		}
	}
}
