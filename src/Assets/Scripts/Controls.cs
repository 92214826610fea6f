/*
 * Wraps Unity's Input polling into named per-frame queries for mouse buttons, gameplay keys and
 * modifier keys, so callers ask for an action instead of reading raw keys. Update stores the mouse
 * position whenever the left button goes down, and GetDrag measures movement from that point.
 * Update also turns a cancel press into one of two static events, depending on whether the fire
 * button is being held.
 */
using System;
using UnityEngine;

namespace Ld31
{
	public class Controls : Root
	{
		public delegate void DeselectAction();
		
		public static event EventHandler OnCancelInteraction;
		public static event EventHandler OnCancel;
		
		private bool dragging = false;
		private Vector3 dragStart = Vector3.zero;
		
		/// <summary>
		/// True while the Fire1 axis reads as fully on, except on the frame the left button first
		/// goes down. That press frame counts for GetDown only, and the int cast drops any partial
		/// axis value below 1.
		/// </summary>
		public bool GetHold()
		{
			if ((int)Input.GetAxis("Fire1") == 1 && !this.GetDown())
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Relies on Update having stored dragStart on the press frame. Any mouse movement over
		/// 0.01 pixels since then, while holding, counts as a drag.
		/// </summary>
		public bool GetDrag()
		{
			if (this.GetHold())
			{
				if ((Input.mousePosition - dragStart).magnitude > 0.01f)
					return true;
			}
			
			return false;
		}
		
		public bool GetDown()
		{
			if (Input.GetMouseButtonDown(0))
			{
				return true;
			}
			
			return false;
		}

		public bool GetLeft()
		{
			if (Input.GetKeyUp(KeyCode.Q) || Input.GetKeyUp(KeyCode.LeftArrow))
			{
				return true;
			}
			
			return false;
		}
		
		public bool GetRight()
		{
			if (Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.RightArrow))
			{
				return true;
			}
			
			return false;
		}
		
		public bool GetTrigger()
		{
			if (Input.GetMouseButtonUp(0))
			{
				return true;
			}
			
			return false;
		}
		
		public bool GetSpace()
		{
			if (Input.GetKeyUp(KeyCode.W))
			{
				return true;
			}
			
			return false;
		}
		
		public bool GetPause()
		{
			if (Input.GetKeyUp(KeyCode.Space))
			{
				return true;
			}

			return false;
		}

		public bool GetCommand()
		{
			if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.LeftControl)
			    || Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.RightControl))
			{
				return true;
			}

			return false;
		}

		public bool GetAlt()
		{
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
			{
				return true;
			}

			return false;
		}

		public bool GetShift()
		{
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				return true;
			}

			return false;
		}

		public bool GetCancel()
		{
			if (Input.GetMouseButtonUp(1) || Input.GetKeyUp(KeyCode.Escape))
			{
				return true;
			}

			return false;
		}

		private void Update()
		{
			if (GetDown())
			{
				dragStart = Input.mousePosition;
			}

			// A cancel during a hold raises only OnCancelInteraction, never both events.
			if (GetCancel() && GetHold()) // if we are holding something
			{
				if (OnCancelInteraction != null)
					OnCancelInteraction(this, EventArgs.Empty);
			}
			else if (GetCancel()) // if not
			{
				if (OnCancel != null)
					OnCancel(this, EventArgs.Empty);
			}
		}
	}
}
