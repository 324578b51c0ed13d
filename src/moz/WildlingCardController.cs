using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data.attributes;
using iron.match;
using iron.match.selection;
using iron.match.selection.nodes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.moz {
  /// <summary>
  /// Shows a local player's wildling card while the pointer is over this control. Start waits for
  /// match data and then caches the local players. Update scans them every frame, setting the card
  /// provider's data, the MozAvailable animator flag and whether a card can be shown. Pointer enter
  /// activates the card and both victory panels when that differs from the current state. Exit, and
  /// pointer up on touch devices, hide them.
  /// </summary>
  public class WildlingCardController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
    [SerializeField]
    private SubscriptionProvider mozCardProvider;

    [SerializeField]
    private GameObject wildlingVictory;
    [SerializeField]
    private TMP_Text wildlingVictoryText;
    [SerializeField]
    private GameObject nightsWatchVictory;
    [SerializeField]
    private TMP_Text nightsWatchVictoryText;
    [SerializeField]
    private Animator animator;

    IronBaseMatch ironMatch;
    SelectionProvider selectionProvider;
    /// <summary>
    /// This stays null until Start finishes waiting, or for good if no match is found, and Update
    /// does nothing while it is null.
    /// </summary>
    List<EntityComponent> localPlayers;
    CustomChoiceRequiredNode ravenChoiceNode;
    /// <summary>
    /// This is recomputed every frame and is true when any local player has a card and is not in
    /// the raven top/bottom choice.
    /// </summary>
    bool showCardOnMoz;

    /// <summary>
    /// The parameter hash is computed once and shared by all instances.
    /// </summary>
    private static readonly int MozAvailable = Animator.StringToHash("MozAvailable");

    IEnumerator Start() {
      Finder.TryFind(out selectionProvider);
      if (Finder.TryFind(out ironMatch)) {
        while (!ironMatch.MatchData.Initialized) {
          yield return null;
        }
        localPlayers = new List<EntityComponent>(
          ironMatch.MatchData.AnimationEntities.AllPlayers().Where((player) => ironMatch.IsLocalPlayer(player.OwningPlayerID))
        );
      }
    }

    void Update() {
      if (localPlayers != null) {
        showCardOnMoz = false;
        foreach (EntityComponent player in localPlayers) {
          EntityID wildlingId = player.GetAttribute<EntityID>(IronAttributes.WildlingCard).Value;
          if (wildlingId != null && wildlingId != EntityID.Empty) {
            if (animator != null) {
              // During this choice the animator flag is turned off and the player is skipped,
              // leaving the card data as it was.
              if (selectionProvider.CurrentChoice?.Kind == "RavenChoiceTopBottom") {
                ravenChoiceNode = selectionProvider.CurrentChoice as CustomChoiceRequiredNode;
                animator.SetBool(MozAvailable, false);
                continue;               // We want to block the MOZ icon when the player has to choose between the top card or bottom card of the Wildling deck.
              }
            }
            // With several local players holding cards, the last one processed sets the provider
            // data.
            EntityComponent card = ironMatch.MatchData.AnimationEntities.All[wildlingId];
            mozCardProvider.Data = card;
            showCardOnMoz = true;

            if (animator != null) {
              animator.SetBool(MozAvailable, true);
              ravenChoiceNode = null;
            }
          } else if (animator != null) {
            animator.SetBool(MozAvailable, false);
          }
        }
      }
    }

    public void OnPointerEnter(PointerEventData eventData) {
      // Nothing changes when the card's active state already matches showCardOnMoz.
      if (mozCardProvider.gameObject.activeSelf != showCardOnMoz) {
        mozCardProvider.gameObject.SetActive(showCardOnMoz);
        if (wildlingVictory != null && nightsWatchVictory != null) {
          // This reads the entity that Update last assigned to the provider.
          setVictoryText(mozCardProvider.Data.GetOne<EntityComponent>());
          wildlingVictory.SetActive(showCardOnMoz);
          nightsWatchVictory.SetActive(showCardOnMoz);
        }
      }
    }

    public void OnPointerExit(PointerEventData eventData) {
      if (mozCardProvider.gameObject.activeSelf) {
        mozCardProvider.gameObject.SetActive(false);
        if (wildlingVictory != null && nightsWatchVictory != null) {
          wildlingVictory.SetActive(false);
          nightsWatchVictory.SetActive(false);
        }
      }
    }

    public void OnPointerUp(PointerEventData eventData) {
      // On touch devices, lifting the finger hides the card; with a mouse, pointer exit does it.
      if (Input.touchSupported) {
        if (mozCardProvider.gameObject.activeSelf) {
          mozCardProvider.gameObject.SetActive(false);
          if (wildlingVictory != null && nightsWatchVictory != null) {
            wildlingVictory.SetActive(false);
            nightsWatchVictory.SetActive(false);
          }
        }
      }
    }

    void setVictoryText(EntityComponent entityComponent) {
      // Description goes to the Night's Watch text and Description2 to the wildling text.
      nightsWatchVictoryText.text = (string)entityComponent.GetAttribute(IronAttributes.Description).Value;
      wildlingVictoryText.text = (string)entityComponent.GetAttribute(IronAttributes.Description2).Value;
    }

    /// <summary>
    /// This is left empty; implementing it makes this object the press target, which Unity requires
    /// before it delivers OnPointerUp.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) { }
  }
}
