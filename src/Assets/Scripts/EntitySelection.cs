/*
 * Holds the current set of selected game objects and updates it from either a click raycast or a
 * screen-space box mapped onto map grid cells. Changes go through Set, Add, Remove and Clear, and
 * each raises its own static event, so listeners hear about changes from any instance. Holding
 * Shift during Try keeps or toggles the existing selection instead of replacing it. Enumeration
 * yields the stored GameObjects as untyped objects.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Ld31
{
	public class EntitySelection : Root, IEnumerable 
	{
		private List<GameObject> _selection = new List<GameObject>();

		public static event EventHandler OnSet;
		public static event EventHandler OnClear;
		public static event EventHandler OnAdd;
		public static event EventHandler OnRemove;
		
		private void Set (GameObject go)
		{
			this._selection.Clear();
			this._selection.Add(go);
			
			if (OnSet != null)
				OnSet(this, EventArgs.Empty);

			Debug.Log(this.Count());
		}

		/// <summary>
		/// Skips objects already selected, so there are no duplicates and no OnAdd for a repeat.
		/// </summary>
		private void Add (GameObject go)
		{
			if (!this.Contains(go))
			{
				this._selection.Add(go);
				
				if (OnAdd != null)
					OnAdd(this, EventArgs.Empty);
			}

		}

		/// <summary>
		/// Raises OnRemove even when the object was not in the list.
		/// </summary>
		private void Remove (GameObject go)
		{
			this._selection.Remove (go);
			
			if (OnRemove != null)
				OnRemove(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns false for null and for an empty selection, without searching.
		/// </summary>
		public bool Contains (GameObject go)
		{
			if (go != null)
			{
				if (this._selection.Count > 0)
				{
					return this._selection.Contains(go);
				}
			}
			
			return false;
		}

		public Int32 Count()
		{
			return this._selection.Count;
		}

		public void Clear()
		{
			this._selection.Clear();
			
			if (OnClear != null)
				OnClear(this, EventArgs.Empty);
		}

		public IEnumerator GetEnumerator()
		{
			return this._selection.GetEnumerator();
		}

		/// <summary>
		/// Both corners become world points truncated to integers, then every grid cell from
		/// lower-left to upper-right, inclusive, is scanned. For example, corners at (2.7, 1.2) and
		/// (0.4, 3.9) scan x 0..2 and y 1..3. Without Shift, the old selection is cleared first.
		/// </summary>
		public void Try(Camera camera, Vector3 pointA, Vector3 pointB) 
		{
			Vector3 worldPointA = camera.ScreenToWorldPoint(pointA);
			Vector3 worldPointB = camera.ScreenToWorldPoint(pointB);

			Int32 xLeft   = (Int32)(Mathf.Min (worldPointA.x, worldPointB.x));
			Int32 yBottom = (Int32)(Mathf.Min (worldPointA.y, worldPointB.y));

			Int32 xRight = (Int32)(Mathf.Max (worldPointA.x, worldPointB.x));
			Int32 yTop   = (Int32)(Mathf.Max (worldPointA.y, worldPointB.y));

			if (!this.Game.Controls.GetShift())
			{
				this.Clear();
			}

			for (Int32 y = yBottom; y <= yTop; y++) 
			{
				for (Int32 x = xLeft; x <= xRight; x++) 
				{
					if (this.Game.Map.Data[x, y].Structure != null)
						this.Add(this.Game.Map.Data[x, y].Structure.gameObject);
				}
			}
		}

		/// <summary>
		/// Raycasts against the Structures layer up to 100 units. With Shift, a hit toggles that
		/// object and a miss changes nothing. Without Shift, a hit becomes the only selection and a
		/// miss clears everything.
		/// </summary>
		public void Try (Camera camera, Vector3 screenPoint)
		{
            Ray ray = camera.ScreenPointToRay(screenPoint);

		    Debug.DrawRay(ray.origin, ray.direction * 108f, Color.white, 5f);

			LayerMask structureMask = 1 << LayerMask.NameToLayer("Structures");

            RaycastHit2D rch = Physics2D.GetRayIntersection(ray, 100f, structureMask);

            if (this.Game.Controls.GetShift())
            {
                if (rch.collider != null)
                {
                    if (this.Contains(rch.collider.gameObject))
                    {
                        this.Remove(rch.collider.gameObject);
                    }
                    else
                    {
                        this.Add(rch.collider.gameObject);
                    }
                }    
            }
            else
            {
                if (rch.collider != null)
                {
                    this.Set(rch.collider.gameObject);
                }
                else
                {
                    this.Clear();
                }
            }
		}
	}
}
