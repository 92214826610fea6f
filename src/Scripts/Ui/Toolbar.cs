/*
 * Draws and drives the bottom-of-screen tool picker with IMGUI. Awake copies the inspector Tools
 * array into the working list. Update tracks the selection, raises OnSelect when it changes and
 * applies the space, left and right keys. OnGUI draws the menu buttons, the tool toggles and the
 * tooltip on each GUI pass. Selection lives in each Tool's IsSelected flag, and the drawing loop
 * clears the other flags whenever one tool is on. Placement checks combine map bounds, range once
 * a first building exists, soil rules, supplies in the economy inventory and occupied cells around
 * the Zeiger cell.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ld31
{
    public class Toolbar : Root
    {
        /// <summary>
        /// Holds the selection as of the end of the last Update; comparing against it is how a
        /// change is detected for OnSelect.
        /// </summary>
        private Tool previousSelected;
        /// <summary>
        /// This rectangle is rebuilt on every IsMouseOnGUI call and only read there.
        /// </summary>
        private Rect bounds;
        /// <summary>
        /// Side length in pixels of each tool square; it also sets the bar's height and its
        /// distance from the bottom, since Y is two icons up.
        /// </summary>
        public int IconResolution = 34;
        public int IconPadding = 4;
        public Tool[] Tools;
        public bool HasSupplies = false;
        /// <summary>
        /// Working copy filled from Tools in Awake; selection, layout and key handling all use this
        /// list, while IsMouseOnGUI uses Tools.Length.
        /// </summary>
        List<Tool> tools = new List<Tool>();

        public Toolbar()
        {
        }

        /// <summary>
        /// Static, so its handlers are shared by every toolbar; Update raises it at most once per
        /// frame when the selected tool differs from the previous frame, including a change to
        /// none.
        /// </summary>
        public static event EventHandler OnSelect;

        public bool Visible { get; set; }

        /// <summary>
        /// Copying here makes the list ready before Start and Update; a null Tools array makes the
        /// List constructor throw ArgumentNullException.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            tools = new List<Tool>(Tools);
        }

        void Start()
        {
            // Clears the first tool flagged as selected in the inspector.
            Deselect(this, EventArgs.Empty);
        }

        /// <summary>
        /// Linear search that returns the first tool whose IsSelected is set, or null when none is;
        /// Find on an empty list would also give null.
        /// </summary>
        public Tool Selected
        {
            get
            {
                if(tools.Count == 0)
                {
                    return null;
                }
                return tools.Find(tool => tool.IsSelected);
            }
        }

        /// <summary>
        /// Top edge of the bar, two icon heights above the bottom; e.g. 768 - 34*2 = 700 on a
        /// 768-pixel-high screen.
        /// </summary>
        public int Y { get { return Screen.height - IconResolution * 2; } }
        /// <summary>
        /// Left edge that centres the row, with integer division; e.g. five tools on a 1024-pixel
        /// screen give 512 - (38*5/2) = 512 - 95 = 417.
        /// </summary>
        public int X { get { return Screen.width / 2 - ((IconResolution + IconPadding) * tools.Count / 2); } }

        void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps the static cancel event
            // from calling a disabled or destroyed toolbar.
            Controls.OnCancel += Deselect;
        }

        void OnDisable()
        {
            Controls.OnCancel -= Deselect;
        }

        void Update()
        {
            // Reads through Game.Ui.Toolbar, which is expected to be this instance; the result is
            // cached in HasSupplies for GetTooltip.
            if (Game.Ui.Toolbar.Selected != null && Game.Ui.Toolbar.Selected.Structure != null)
            {
                HasSupplies = HasBuildingSupplies(Selected);
            }
            else
            {
                HasSupplies = false;
            }
            // This is a reference comparison, so both switching between tools and clearing the
            // selection fire OnSelect.
            if (Selected != previousSelected)
            {
                if (OnSelect != null)
                {
                    OnSelect(this, EventArgs.Empty);
                }
            }
            // Stored after the event so that the next frame compares against the current choice.
            previousSelected = Selected;

            // keyboard controls
            if (Game.Controls.GetSpace())
            {
                // Space always ends on the first tool: the current flag is cleared, then tools[0]
                // is set; an empty list makes the index throw ArgumentOutOfRangeException.
                Deselect(this, EventArgs.Empty);
                tools[0].IsSelected = true;
            }
            if(Game.Controls.GetLeft())
            {
                // Only the first selected tool moves; with nothing selected, the arrow keys do
                // nothing.
                for(int i = 0; i < tools.Count; i++)
                {
                    if(tools[i].IsSelected)
                    {
                        // C# % keeps the sign of the dividend, so adding Count and taking % again
                        // wraps backwards; e.g. i=0, Count=4 gives ((-1%4)+4)%4 = 3.
                        tools[((i - 1) % tools.Count + tools.Count) % tools.Count].IsSelected = true;
                        tools[i].IsSelected = false;
                        // Without break, a right step would find the newly flagged tool at i+1 and
                        // step again, and a left wrap to the last index would do the same.
                        break;
                    }
                }
            }
            if (Game.Controls.GetRight())
            {
                for (int i = 0; i < tools.Count; i++)
                {
                    if (tools[i].IsSelected)
                    {
                        // This wraps forwards; e.g. i=3 with Count=4 gives index 0.
                        tools[(i + 1) % tools.Count].IsSelected = true;
                        tools[i].IsSelected = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the economy inventory, keyed by resource name, holds at least the
        /// required amount of every build resource, and true when nothing is required. Returns
        /// false for a tool without a structure.
        /// </summary>
        public bool HasBuildingSupplies(Tool tool)
        {
            if(tool.Structure == null)
            {
                return false;
            }
            foreach(KeyValuePair<string, int> entry in tool.Structure.BuildResources.Items)
            {
                if (Game.Economy.Inventory[entry.Key] < entry.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Final placement check at the Zeiger cell, in this order: map bounds of the 3x3 block,
        /// range once a first building exists, soil, supplies, then the occupied-neighbour rules.
        /// </summary>
        public bool IsBlocked()
        {
            int x = Game.Ui.Zeiger.x;
            int y = Game.Ui.Zeiger.y;
            int count = 0;

            // Only the top-left and bottom-right corners of the 3x3 block around the pointer are
            // tested here.
            if (!Game.Map.IsOnMap(x - 1, y - 1) || !Game.Map.IsOnMap(x + 1, y + 1))
            {
                return true;
            }
            if (Game.Ui.FirstBuildingPlaced && !Game.Map.Data[x, y].InRange)
            {
                return true;
            }
            // CanBuildHere reads Selected.Structure without a check, so callers need a building
            // tool selected; GetTooltip calls this only in the BUILDING case.
            if (!CanBuildHere())
            {
                return true;
            }
            if (!HasBuildingSupplies(Selected))
            {
                return true;
            }
            // Counts occupied cells among the eight neighbours; the centre cell itself is not
            // counted.
            if (Game.Map.IsColliding(x - 1, y - 1))
            {
                count++;
            }
            if (Game.Map.IsColliding(x, y - 1))
            {
                count++;
            }
            if (Game.Map.IsColliding(x + 1, y - 1))
            {
                count++;
            }
            if (Game.Map.IsColliding(x - 1, y))
            {
                count++;
            }
            if (Game.Map.IsColliding(x + 1, y))
            {
                count++;
            }
            if (Game.Map.IsColliding(x - 1, y + 1))
            {
                count++;
            }
            if (Game.Map.IsColliding(x, y + 1))
            {
                count++;
            }
            if (Game.Map.IsColliding(x + 1, y + 1))
            {
                count++;
            }
            // Six or more occupied neighbours block the spot, e.g. six of eight filled; five or
            // fewer fall through to the side tests.
            if (count > 5)
            {
                return true;
            }
            // Each of the four tests blocks when one side is walled: here the three cells above
            // plus the cell two above, (x-1,y-1), (x,y-1), (x+1,y-1) and (x,y-2).
            if (Game.Map.IsColliding(x - 1, y - 1) && Game.Map.IsColliding(x, y - 1) && Game.Map.IsColliding(x, y - 2) && Game.Map.IsColliding(x + 1, y - 1))
            {
                return true;
            }
            // The same pattern, mirrored below the pointer.
            if (Game.Map.IsColliding(x - 1, y + 1) && Game.Map.IsColliding(x, y + 1) && Game.Map.IsColliding(x, y + 2) && Game.Map.IsColliding(x + 1, y + 1))
            {
                return true;
            }
            // The left column of the 3x3 block plus the cell two to the left.
            if (Game.Map.IsColliding(x - 2, y) && Game.Map.IsColliding(x - 1, y) && Game.Map.IsColliding(x - 1, y - 1) && Game.Map.IsColliding(x - 1, y + 1))
            {
                return true;
            }
            // The right column of the 3x3 block plus the cell two to the right.
            if (Game.Map.IsColliding(x + 2, y) && Game.Map.IsColliding(x + 1, y) && Game.Map.IsColliding(x + 1, y - 1) && Game.Map.IsColliding(x + 1, y + 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Soil rule for the selected structure at the Zeiger cell: a structure accepting Any soil
        /// is refused on six listed soils, while any other structure needs exactly its own soil.
        /// </summary>
        public bool CanBuildHere()
        {
            if(!Game.Map.IsOnMap(Game.Ui.Zeiger.x, Game.Ui.Zeiger.y))
            {
                return false;
            }
            if(Game.Ui.Toolbar.Selected.Structure.SoilType == SoilType.Any)
            {
                // These are the same six soils GetTooltip labels as Resource, so Any-soil
                // buildings go only on the other soils, such as Rubble or Moss.
                if(Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)SoilType.Dirt)
                {
                    return false;
                }
                if (Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)SoilType.Iron)
                {
                    return false;
                }
                if (Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)SoilType.Wood)
                {
                    return false;
                }
                if (Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)SoilType.Grass)
                {
                    return false;
                }
                if (Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)SoilType.Water)
                {
                    return false;
                }
                if (Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)SoilType.Stone)
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Soil is stored as an int, hence the cast; e.g. a structure needing Iron passes
                // only where Soil equals (int)SoilType.Iron.
                if (Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil == (int)Game.Ui.Toolbar.Selected.Structure.SoilType)
                {
                    return true;
                }
            }
            return false;
        }

        void OnGUI()
        {
            // Set on every pass because DrawTooltip switches GUI.skin to SkinSmall for the note
            // box.
            GUI.skin = Game.Config.Skin;
            // The menu buttons are drawn even when Visible is false; only the icon row hides.
            DrawGameMenu();
            DrawToolbar();
            DrawTooltip();
        }

        public bool IsMouseOnGUI()
        {
            // The rectangle starts 266 px left of X and 8 px above Y, is 16 px taller than an
            // icon, and spans the row plus 270 px; e.g. five tools give a width of 38*5+270 = 460.
            bounds = new Rect(X - 266, Y - 8, (IconResolution + IconPadding) * Tools.Length + 270, IconResolution + 16);
            // IMGUI measures y downwards from the top while Input.mousePosition measures it
            // upwards, so y is flipped against Screen.height.
            Vector3 mousepos = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
            return bounds.Contains(mousepos);
        }

        /// <summary>
        /// It has the EventHandler signature so it can subscribe to Controls.OnCancel; only the
        /// first selected tool found is cleared.
        /// </summary>
        void Deselect(object caller, EventArgs e)
        {
            if(Selected != null)
            {
                Selected.IsSelected = false;
            }
        }

        void DrawGameMenu()
        {
            // The buttons sit left of the icon row, offset from X; Restart reloads the current
            // scene by its index.
            if(GUI.Button(new Rect(X - 160 - 2, Y, 128, IconResolution), "Restart"))
            {
                Application.LoadLevel(Application.loadedLevel);
            }
            if (GUI.Button(new Rect(X - 254 - 4, Y, 96, IconResolution), "Quit"))
            {
                Application.Quit();
            }
            if(GUI.Button(new Rect(X - 350 - 4, Y, 96, IconResolution), "Help"))
            {
                Deselect(this, EventArgs.Empty);
                Game.TitleScreen.ShowMessage(Game.TitleScreen.HelpText);
            }
        }

        /// <summary>
        /// Before the first building is placed, only IsFirst tools are toggles and the rest are
        /// plain labels. Afterwards every tool is a toggle, with the disabled icon for tools other
        /// than removal that lack supplies; a disabled-looking toggle can still be selected.
        /// </summary>
        void DrawToolbar()
        {
            if (!Visible) { return; }
            // count is the slot index, and each icon sits count*(IconResolution+IconPadding) right
            // of X; e.g. slot 2 is at X+76 with the defaults.
            int count = 0;
            foreach(Tool tool in tools)
            {
                if(Game.Ui.FirstBuildingPlaced)
                {
                    if(tool.Type == ToolType.REMOVAL || HasBuildingSupplies(tool))
                    {
                        // GUI.Toggle returns the state after a click, so the assignment is how
                        // mouse selection happens; the tool's Name becomes GUI.tooltip, which
                        // GetTooltip reads.
                        tool.IsSelected = GUI.Toggle(new Rect(X + count * IconResolution + count * IconPadding, Y, IconResolution, IconResolution), tool.IsSelected, new GUIContent(string.Empty, tool.toolbarIconTexture, tool.Name));
                    }
                    else
                    {
                        tool.IsSelected = GUI.Toggle(new Rect(X + count * IconResolution + count * IconPadding, Y, IconResolution, IconResolution), tool.IsSelected, new GUIContent(string.Empty, tool.toolbarIconTextureDisabled, tool.Name));
                    }
                }
                else if(tool.IsFirst)
                {
                    tool.IsSelected = GUI.Toggle(new Rect(X + count * IconResolution + count * IconPadding, Y, IconResolution, IconResolution), tool.IsSelected, new GUIContent(string.Empty, tool.toolbarIconTexture, tool.Name));
                }
                else
                {
                    GUI.Label(new Rect(X + count * IconResolution + count * IconPadding, Y, IconResolution, IconResolution), new GUIContent(string.Empty, tool.toolbarIconTextureDisabled, tool.Name));
                }
                // Whichever tool is on when its turn comes clears all others, so a click on a new
                // tool replaces the old one in the same pass.
                if (tool.IsSelected)
                {
                    foreach (Tool other in tools)
                    {
                        if (other != tool)
                        {
                            other.IsSelected = false;
                        }
                    }
                }
                count++;
                GUI.color = new Color32(255, 255, 255, 255);
            }
        }

        /// <summary>
        /// Over the bar, the hovered tool's name is shown; otherwise, with a tool selected, usage
        /// help is shown. The note box right of the icons is always drawn and shows just ": " when
        /// nothing is selected.
        /// </summary>
        void DrawTooltip()
        {
            if(IsMouseOnGUI())
            {
                GUI.Label(new Rect(X, Y - IconResolution, 500, 32), "> " + GetTooltip());
            }
            else if(Selected != null)
            {
                GUI.Label(new Rect(X, Y - IconResolution, 500, 32), "> LMB to execute, ESC or RMB to deselect tool");
            }
            GUI.skin = Game.Config.SkinSmall;
            GUI.TextArea(new Rect(X + tools.Count * (IconPadding + IconResolution), Y - 4, 400, 64), GetToolName() + ": " + GetNote());
        }

        string GetNote()
        {
            if (Selected != null)
            {
                return Selected.Note;
            }
            return string.Empty;
        }

        /// <summary>
        /// Power-ups report only whether they are in range. Other structures report ACTIVE or
        /// INACTIVE, and mines add MineralValue, e.g. ": ACTIVE, 12 units left". data.Structure is
        /// dereferenced without a check.
        /// </summary>
        string GetSpecialInfo()
        {
            string tooltip = string.Empty;
            MapData data = Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y];

            if (data.Structure.Type == StructureType.PowerUp)
            {
                if(data.InRange)
                {
                    tooltip += ": Investigate?";
                }
                else
                {
                    tooltip += ": Too far to investigate.";
                }
                return tooltip;
            }

            if(data.Structure.IsActive)
            {
                tooltip += ": <color=#7bd5bf>ACTIVE</color>";
            }
            else
            {
                tooltip += ": <color=#ffd800>INACTIVE</color>";
            }
            if (data.Structure.Type == StructureType.Mine)
            {
                tooltip += ", " + data.MineralValue + " units left";
            }

            return tooltip;
        }

        /// <summary>
        /// Picks one message, in priority order: hovering the toolbar, then the selected tool's
        /// action at the pointer, then a description of the hovered cell.
        /// </summary>
        public string GetTooltip()
        {
            if (IsMouseOnGUI())
            {
                return "Select <color=#d5b47b>" + GUI.tooltip + "</color>";
            }
            if (Game.Ui.Toolbar.Selected != null && Game.Map.IsOnMap(Game.Ui.Zeiger.x, Game.Ui.Zeiger.y))
            {
                switch (Game.Ui.Toolbar.Selected.Type)
                {
                    case ToolType.BUILDING:
                        // When several reasons apply, only the first failing check is reported;
                        // e.g. an out-of-range cell without supplies shows "Out of Range.".
                        if (Game.Ui.FirstBuildingPlaced && !Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].InRange)
                        {
                            return "Out of Range.";
                        }
                        if (Game.Map.IsColliding(Game.Ui.Zeiger.x, Game.Ui.Zeiger.y))
                        {
                            return "Blocked.";
                        }
                        // Uses the value Update cached this frame.
                        if(!HasSupplies)
                        {
                            return "Insufficient resources to build.";
                        }
                        if (!CanBuildHere())
                        {
                            return "Cannot build here. Need <color=#d5b47b>" + Game.Ui.Toolbar.Selected.Structure.SoilType + "</color>";
                        }
                        if (IsBlocked())
                        {
                            return "Blocked by other Buildings.";
                        }
                        return "Build <color=#d5b47b>" + Game.Ui.Toolbar.Selected.Name + "</color>";
                    case ToolType.REMOVAL:
                        if(!Game.Map.IsColliding(Game.Ui.Zeiger.x, Game.Ui.Zeiger.y))
                        {
                            return "Nothing to Remove at " + Game.Ui.Zeiger.x + ", " + Game.Ui.Zeiger.y + ".";
                        }
                        return "Remove <color=#d5b47b>" + Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Structure.Name + "</color>.";
                }
                // Reached only for ToolType.NONE or for values outside the enum.
                return "-Unknown ToolType-";
            }
            else
            {
                if (Game.Map.IsOnMap(Game.Ui.Zeiger.x, Game.Ui.Zeiger.y))
                {
                    if (Game.Map.IsColliding(Game.Ui.Zeiger.x, Game.Ui.Zeiger.y))
                    {
                        return "<color=#d5b47b>" + Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Structure.Name + "</color>" +
                        GetSpecialInfo();
                    }
                    // The same six soils that CanBuildHere refuses for Any-soil buildings are
                    // labelled Resource; all other soils are labelled Terrain.
                    if (new int[] { (int)SoilType.Grass, (int)SoilType.Water, (int)SoilType.Dirt, (int)SoilType.Iron, (int)SoilType.Stone, (int)SoilType.Wood }.Contains(Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil))
                    {
                        return "Resource: <color=#d5b47b>" + (SoilType)Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil + "</color>.";
                    }
                    return "Terrain: <color=#858f93>" + (SoilType)Game.Map.Data[Game.Ui.Zeiger.x, Game.Ui.Zeiger.y].Soil + "</color>.";
                }
                return "Out of bounds.";
            }
        }

        /// <summary>
        /// Returns empty when no tool is selected or the selected tool has no structure.
        /// </summary>
        public string GetToolName() 
        { 
            if(Selected != null && Selected.Structure != null)
            {
                return Selected.Structure.Name;
            }
            return string.Empty; 
        }
    }
}
