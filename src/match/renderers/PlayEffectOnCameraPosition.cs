/*
 * Sets an animator bool once this object's position, projected into the main camera's viewport,
 * falls inside a vertical band, and then reacts to the animation's completion event. Update checks
 * only while not triggered. LoadTrigger and UnloadTrigger re-arm the flag and switch updating on
 * or off. Event_OnComplete either allows a repeat, destroys the object or stops updating.
 */
using UnityEngine;

namespace iron.match.renderers
{
  public class PlayEffectOnCameraPosition : MonoBehaviour
  {
    [SerializeField] private string clipName = "Play";
    [SerializeField] private float maxYTrigger = 1f;
    [SerializeField] private float minYTrigger;
    [SerializeField] private Animator anim;
    [SerializeField] private CompleteBehavior behavior;
    
    private bool triggered = false;

    public void Update()
    {
      if (!this.triggered && Camera.main != null)
      {
        Vector3 vector3 = Camera.main.WorldToViewportPoint(this.transform.position);
        // Viewport y runs from 0 at the bottom of the screen to 1 at the top. With the defaults of
        // 0 and 1, the effect fires as soon as the pivot is vertically on screen.
        if (vector3.y >= this.minYTrigger && vector3.y <= this.maxYTrigger)
          this.triggerEffect();
      }
    }

    public void UnloadTrigger()
    {
      this.triggered = false;
      this.enabled = false;
    }

    public void LoadTrigger()
    {
      this.triggered = false;
      this.enabled = true;
    }

    private void triggerEffect()
    {
      this.anim.SetBool(this.clipName, true);
      this.triggered = true;
    }

    public void Event_OnComplete()
    {
      switch (this.behavior)
      {
        case CompleteBehavior.Reset:
          this.triggered = false;
          break;
        case CompleteBehavior.Remove:
          Object.Destroy(this.gameObject);
          break;
        case CompleteBehavior.Deactivate:
          this.enabled = false;
          break;
      }
    }
  }
}
