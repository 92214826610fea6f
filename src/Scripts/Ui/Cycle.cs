/*
 * Asks the game clock to call PlayCycle by name, with 2f and 2f as timing arguments, and PlayCycle
 * replays the Animator's "cycle" state.
 */
using UnityEngine;

namespace Ld31
{
    public class Cycle : Root
    {
        Animator clip;

        public Cycle()
        {
        }

        void Start()
        {
            clip = GetComponent<Animator>();
            Game.Clock.XInvokeRepeating(this, "PlayCycle", 2f, 2f);
        }

        void PlayCycle()
        {
            clip.Play("cycle");
        }

        void Update()
        {
        
        }
    }
}
