/*
 * Drives a cutscene prompt's view. Initialize binds the prompt data, reads its CutsceneData, and
 * shows the continue button only in click-through mode. It then picks an animator state from which
 * text keys are set and re-anchors the panel. After that, each frame compares the data's version
 * with a cached copy and plays the call-to-action animation when it changes. Enabling and
 * disabling adjust the CutSceneManager's count of showing cutscenes. The event methods step
 * through additional descriptions, start the dismiss animation, resolve the prompt, or advance or
 * cancel the current selection.
 */
using solnerex.core;
using solnerex.core.match.selection;
using solnerex.core.ui.prompt.behaviours;
using gamelib.data;
using iron.client.instructions.ui;
using iron.match.selection;
using UnityEngine;
using UnityEngine.UI;
using iron.client.prompt.commands;
using cutscenes;
using iron.client.prompt.prompts;

namespace iron.client.prompt.behaviours
{
    public class CutscenePromptBehavior : PromptBehaviour<CutscenePrompt>
    {
        [SerializeField] protected Button continueButton;

        [SerializeField] protected Animator anim;
        
        /// <summary>
        /// Animator parameter hashes are computed once per instance instead of hashing the names on
        /// every call.
        /// </summary>
        private readonly int
	        DESCRIPTION_ONLY_HASH = Animator.StringToHash("InfoOnly"),
	        INSTRUCTIONS_ONLY_HASH = Animator.StringToHash("InstructionOnly"),
	        BUMP_HASH = Animator.StringToHash("CTA");

        /// <summary>
        /// Starts at -1 so the first Event_Next moves to entry 0 of AdditionalDescription.
        /// </summary>
        private int currentDescriptionIndex = -1;
        private CutsceneData cutsceneData;
        private ulong cachedVersion;
        /// <summary>
        /// Guards Update until cutsceneData exists. Subclasses that override initialize without
        /// calling the base never set it, so they never bump.
        /// </summary>
        private bool initialized;

        protected override void initialize()
        {
            GetComponent<SubscriptionProvider>().Data = Prompt.PromptData;
            cutsceneData = Prompt.PromptData.GetOne<CutsceneData>();
            continueButton.gameObject.SetActive(cutsceneData.DisplayMode == DisplayMode.ClickThrough);

            cachedVersion = cutsceneData.Version;

            // A key counts as missing only when it equals string.Empty, so a null key counts as
            // present.
            bool hasInstructions = cutsceneData.InstructionsKey != string.Empty;
            bool hasDescription = cutsceneData.DescriptionKey != string.Empty;
            
            // When both keys or neither key is present, no flag is set and the animator keeps its
            // default state.
            if (hasDescription && !hasInstructions) 
            {
                anim.SetBool(DESCRIPTION_ONLY_HASH, true);
            }
            else if (hasInstructions && !hasDescription)
            {
                anim.SetBool(INSTRUCTIONS_ONLY_HASH, true);
            }

            setAnchor(cutsceneData.Anchor);

            initialized = true;
        }

        private void setAnchor(AnchorPositions anchor)
        {
            RectTransform trans = null;
            
            // Any anchor other than these two leaves both RectTransforms untouched.
            switch (anchor)
            {
                case AnchorPositions.TopRight:
                    // TopRight anchors this panel to the right edge at 80% height, then pins the
                    // first child to the panel's top-right corner with a right-middle pivot.
                    // Zeroed positions put each one flush on its anchor.
                    trans = (RectTransform)transform;
                    trans.anchorMin = new Vector2(1f,.8f);
                    trans.anchorMax = new Vector2(1f, .8f);
                    // set anchor to maintain original position
                    trans.anchoredPosition = Vector2.zero;
                    // Assumes a first child exists and is a RectTransform, or the cast throws.
                    trans = (RectTransform)transform.GetChild(0);
                    trans.anchorMin = new Vector2(1f,1f);
                    trans.anchorMax = new Vector2(1f, 1f);
                    //set anchor to not mess up dimensions
                    trans.pivot = new Vector2(1,.5f);
                    // set anchor to maintain original position
                    trans.anchoredPosition = Vector2.zero;
                    break;
                case AnchorPositions.Right:
                    trans = (RectTransform)transform;
                    trans.anchorMin = new Vector2(1, .5f);
                    trans.anchorMax = new Vector2(1, .5f);
                    // set anchor to maintain original position
                    trans.anchoredPosition = Vector2.zero;
                    trans = (RectTransform)transform.GetChild(0);
                    trans.anchorMin = new Vector2(1, .5f);
                    trans.anchorMax = new Vector2(1, .5f);
                    //set anchor to not mess up dimensions
                    trans.pivot = new Vector2(1, .5f);
                    // set anchor to maintain original position
                    trans.anchoredPosition = Vector2.zero;
                    break;
            }
        }
        
        public void OnEnable()
        {
            // Enabling requires a CutSceneManager and throws without one.
            var csMan = solnerex.core.Finder.FindOrThrow<CutSceneManager>();
            csMan.CutscenesShowing++;
        }

        public void OnDisable()
        {
            // Disabling tolerates a missing manager, and it also releases BlockProgress.
            if (solnerex.core.Finder.TryFind<CutSceneManager>(out var csMan))
            {
                csMan.CutscenesShowing--;
                csMan.BlockProgress = false;
            }
        }

        public void Bump()
        {
            anim.SetBool(BUMP_HASH, true);
        }
        
        public void Update()
        {
            if (!initialized) 
                return;

            // For example, cached version 3 and data version 4 cache 4 and bump once. The next
            // frame sees no change.
            if (cachedVersion != cutsceneData.Version)
            {
                cachedVersion = cutsceneData.Version;
                Bump();
            }
        }

        public void Event_Next()
        {
            CutsceneData data = Prompt.PromptData.GetOne<CutsceneData>();
            // With two additional descriptions, the first two calls show entries 0 and 1, and the
            // third call dismisses.
            currentDescriptionIndex++;
            if (currentDescriptionIndex < data.AdditionalDescription.Count)
            {
                data.DescriptionKey = data.AdditionalDescription[currentDescriptionIndex];
            }
            else
            {
                Event_Dismiss();
            }
        }

        public void Trigger_Resolve()
        {
            // Resolving ends the prompter's wait on this prompt so it can run the closing steps.
            Prompt.Resolve(null);
        }
        
        public virtual void Event_Dismiss()
        {
            // Only starts the dismiss animation. Resolution happens separately through
            // Trigger_Resolve.
            anim.SetBool("PromptOff", true);
        }

        public void Event_Done()
        {
            ISelectionNode choice = solnerex.core.Finder.FindOrThrow<SelectionProvider>().CurrentChoice;

            // Advance takes precedence over cancel. If neither is allowed, nothing happens.
            if (choice.MayAdvance)
            {
                choice.Root.Advance();
            }
            else if (choice.MayCancel)
            {
                choice.Root.Cancel();
            }
        }
    }
}
