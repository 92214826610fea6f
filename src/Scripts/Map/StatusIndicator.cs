/*
 * Each frame, shows a status sprite on the parent structure. The exhausted sprite takes precedence
 * over the inactive one, and the renderer is hidden while the structure is active and not
 * exhausted.
 */
using UnityEngine;

namespace Ld31
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class StatusIndicator : MonoBehaviour
    {
        private Structure target;
        private SpriteRenderer renderer;
        public Sprite StatusExhausted;
        public Sprite StatusInactive;

        public StatusIndicator()
        {
        }

        void Start()
        {
            // This searches this object and its parents; Update dereferences target without a
            // check, so only an error is logged here when it is missing.
            target = GetComponentInParent<Structure>();
            renderer = GetComponent<SpriteRenderer>();
            if(target == null)
            {
                Debug.LogError("Missing Structure component in parent");
            }
        }

        void Update()
        {
            if(target.IsExhausted)
            {
                renderer.enabled = true;
                renderer.sprite = StatusExhausted;
            }
            else if (!target.IsActive)
            {
                renderer.enabled = true;
                renderer.sprite = StatusInactive;
            }
            else
            {
                renderer.sprite = null;
                renderer.enabled = false;
            }
        }
    }
}
