/*
 * Drives one row of a scenario goal list: a label with an optional checkmark, a tooltip icon and a
 * pan icon, plus an animator trigger that draws attention. Three Configure overloads fill the row
 * from plain text, from an Objective, or as an info line with a tooltip. Only the Objective
 * overload records progress and the area that Event_PanToObjective later pans the camera to.
 */
using Canis.utils.localization;
using solnerex.core;
using iron.camera;
using iron.match.entities;
using iron.match.selection;
using iron.moz;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using IronCanis.data;
using IronCanis.scenario;

namespace iron.match.renderers
{
  public class ScenarioGoalRenderer : MonoBehaviour
  {
    private static readonly int CTA = Animator.StringToHash("CTA");

    [SerializeField] private Color objectiveColor = Color.red;
    [SerializeField] private Color infoColor = Color.black;
    [SerializeField] private GameObject panIcon;
    [SerializeField] private Toggle checkMark;   
    [SerializeField] private GameObject tooltipIcon;
    [SerializeField] private TMP_Text label;
    [SerializeField] private TextMoz tooltip;
    [SerializeField] private Animator animator;

    private Objective objective;
    private IronNodeIndex area = IronNodeIndex.INVALID;

    public int ObjectiveId => objective?.id ?? 0;
    /// <summary>
    /// Starts at -1, so the first Objective configure with any current value of 0 or more fires the
    /// attention trigger.
    /// </summary>
    private int progressCount = -1;

    public int Progress
    {
      get => progressCount;
      set => progressCount = value;
    }

    public void Configure(bool completed, string text)
    {
      if (this.checkMark)
        this.checkMark.isOn = completed;

      this.tooltipIcon.SetActive(false);
      this.label.text = text;
    }

    public void Configure(bool completed, Objective objective)
    {
      if (this.checkMark)
        this.checkMark.isOn = completed;

      this.tooltipIcon.SetActive(false);

      // Fires only when progress rose since the last call, for example from a stored 1 to a
      // current 2. An equal or lower count stays quiet.
      if (this.progressCount < objective.current)
        this.animator.SetTrigger(CTA);

      this.label.color = objectiveColor;
      // With a max above 1, current and max are passed as format arguments, for example 2 and 3.
      // Single-step objectives show the plain localized string.
      this.label.text = objective.max > 1
        ? L.LT(objective.locStr, new object[] {objective.current, objective.max})
        : L.LT(objective.locStr);

      this.progressCount = objective.current;
      this.area = objective.area;

      if (this.panIcon != null)
      {
        this.panIcon.SetActive(this.area != IronNodeIndex.INVALID);
      }

      this.objective = objective;
    }

    public void Configure(string text, string tooltipText = null, bool firstTime = false)
    {
      // Info rows hide the checkmark's object entirely rather than unchecking it.
      if (this.checkMark)
        this.checkMark.gameObject.SetActive(false);

      bool empty = string.IsNullOrEmpty(tooltipText);
      this.tooltipIcon.SetActive(!empty);
      this.label.color = infoColor;
      this.label.text = text;
      this.tooltip.SetTooltip(tooltipText);

      if (firstTime)
        this.animator.SetTrigger(CTA);
    }

    public void Event_PanToObjective()
    {
      // The text overloads never touch area. A row first configured from an Objective and later
      // from text keeps the old area and can still pan.
      if (this.area != IronNodeIndex.INVALID)
      {
        // FindOrThrow throws if either service is absent, so this path requires both in the scene.
        Transform areaEntity = Finder.FindOrThrow<AreaEntities>().GetAreaTransform(this.area);
        Finder.FindOrThrow<CameraControlProvider>().PanToLocation(areaEntity.position, true);
        areaEntity.GetComponent<SelectionEntity>().OnFocus();
      }
    }
  }
}
