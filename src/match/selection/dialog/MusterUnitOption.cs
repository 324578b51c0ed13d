/*
 * One unit-type button in the muster dialog. SetSelection stores the node, player, points and
 * supply flag, and fills the option at once if the object is active; otherwise OnEnable fills it
 * later. Filling sets interactability from the node and shows the pool count against a fixed
 * maximum for the unit type. It also drives the animator's lock flags and may show a gesture hint.
 * A click selects the muster key and advances the root node when the node allows it.
 */
using System.Linq;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using iron.match.renderers.cards;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
using IronCanis.data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class MusterUnitOption : MonoBehaviour
    {
        /// <summary>
        /// Animator parameter hashes for the three lock states.
        /// </summary>
        static readonly int LOCKED_POINTS = Animator.StringToHash("LockedPoints");
        static readonly int LOCKED_QUANTITY = Animator.StringToHash("LockedQuantity");
        static readonly int LOCKED_SUPPLY = Animator.StringToHash("LockedSupply");

        [SerializeField] TMP_Text availableText;
        /// <summary>
        /// Key passed to the node's IsSelectable, Select and GetSelectionInt.
        /// </summary>
        [SerializeField] string musterKey;
        [SerializeField] IronTypes unitType;
        /// <summary>
        /// When set, the points lock and the non-ship supply lock are never raised.
        /// </summary>
        [SerializeField] bool isUpgrade;
        [SerializeField] Gesturable gesturable;

        Selectable selectable;
        Animator animator;
        CustomChoiceRequiredNode customChoiceRequiredNode;
        EntityComponent localPlayer;
        int availableMusteringPoints;
        bool supplyLocked;

        void Awake()
        {
            selectable = GetComponent<Selectable>();
            animator = GetComponent<Animator>();
        }
        
        void OnEnable()
        {
            // Skips options cleared by ClearSelection, since populateOption dereferences the node.
            if (customChoiceRequiredNode != null)
            {
                populateOption();
            }
        }

        void populateOption()
        {
            // This result drives both interactability and, for ships, the supply lock flag.
            bool isValid = customChoiceRequiredNode.IsSelectable(musterKey, false);
            selectable.interactable = isValid;
            
            int availableQuantity = 0;
            int maxQuantity = 0;
            switch (unitType)
            {
                case IronTypes.Footman:
                    // The available count is the child count of the player's pool entity with this
                    // name; First throws if the pool is missing.
                    availableQuantity = localPlayer.Children.First(x => x.EntityName == "FootmanPool").Children.Count;
                    maxQuantity = 10;
                    break;
                case IronTypes.Knight:
                    availableQuantity = localPlayer.Children.First(x => x.EntityName == "KnightPool").Children.Count;
                    maxQuantity = 5;
                    // Knights and siege engines show a points lock below 2 points: 1 point locks,
                    // 2 does not.
                    animator.SetBool(LOCKED_POINTS, !isUpgrade && availableMusteringPoints < 2);
                    break;
                case IronTypes.SiegeEngine:
                    availableQuantity = localPlayer.Children
                        .First(x => x.EntityName == "SiegeEnginePool").Children.Count;
                    maxQuantity = 2;
                    animator.SetBool(LOCKED_POINTS, !isUpgrade && availableMusteringPoints < 2);
                    break;
                case IronTypes.Ship:
                    availableQuantity = localPlayer.Children.First(x => x.EntityName == "ShipPool").Children.Count;
                    maxQuantity = 6;
                    // A ship option that cannot be selected while ships remain shows as supply
                    // locked; with none left, the quantity lock covers it instead.
                    animator.SetBool(LOCKED_SUPPLY, !isValid && availableQuantity > 0);
                    break;
            }
            
            // For example, 3 footmen left in the pool shows "3/10".
            availableText.text = $"{availableQuantity}/{maxQuantity}";
            animator.SetBool(LOCKED_QUANTITY, availableQuantity == 0);
            // Ships already set the supply flag above from validity, so only other types take it
            // from the dialog's supplyLocked value.
            if (unitType != IronTypes.Ship)
            {
                animator.SetBool(LOCKED_SUPPLY, !isUpgrade && supplyLocked);
            }

            IronSelectionFilter filter = Finder.FindOrThrow<IronSelectionFilter>();
            // The amount currently chosen for this key.
            int originalAmount =
                customChoiceRequiredNode.GetSelectionInt(musterKey);
            
            // When the filter accepts this amount, the gesture hint is shown.
            if (filter.CheckValid(originalAmount, true))
            {
                DisplayGesture();
            }
        }

        public void SetSelection(CustomChoiceRequiredNode customChoiceRequiredNode, EntityComponent localPlayer,
            int availableMusteringPoints, bool supplyLocked)
        {
            this.customChoiceRequiredNode = customChoiceRequiredNode;
            this.localPlayer = localPlayer;
            this.availableMusteringPoints = availableMusteringPoints;
            this.supplyLocked = supplyLocked;

            // When inactive, OnEnable fills the option from these stored values once it is shown.
            if (gameObject.activeSelf)
            {
                populateOption();
            }
        }

        public void ClearSelection()
        {
            // Only the node is dropped; OnEnable then skips filling until the next SetSelection.
            customChoiceRequiredNode = null;
        }

        public void Event_SelectOption()
        {
            // When the key is not selectable, a warning is logged and nothing is chosen.
            if (customChoiceRequiredNode.IsSelectable(musterKey))
            {
                customChoiceRequiredNode.Select(musterKey);
                
                // Advances only when the node reports that it may.
                if (customChoiceRequiredNode.MayAdvance)
                {
                    customChoiceRequiredNode.Root.Advance();
                }
            }
            else
            {
                Debug.LogWarning("Trying to select " + musterKey + ", but it is not a muster option!");
            }
        }

        public void DisplayGesture()
        {
            // Options without a Gesturable show no hint.
            if (gesturable != null)
            {
                Finder.FindOrThrow<GestureHintManager>().ShowGesture(gesturable);
            }
        }
    }
}
