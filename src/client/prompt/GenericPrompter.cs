using System.Collections;
using System.Collections.Generic;
using System.Linq;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.input.context;
using solnerex.core.prefabs.implementations.byflavor;
using solnerex.core.ui.prompt.behaviours;
using solnerex.core.ui.prompt.prompts;
using solnerex.core.ui.ugui.commands;
using iron.animation;
using iron.client.prompt.behaviours;
using iron.client.prompt.prompts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace iron.client.prompt
{
    /// <summary>
    /// Shows prompts in its scope as instantiated child prefabs. Only the newest prompt counts as
    /// current, and a new prompt waits until the current one yields to it.
    /// </summary>
    [RequireComponent(typeof(PrefabByFlavorLoader))]
    public sealed class GenericPrompter : IronPrompter
    {
        [SerializeField] private float fallbackFadeTimeSecs = 0.2f;

        [SerializeField]
        [Tooltip("A list of prompts which should be preloaded.")]
        public PrefabByFlavorMetadata[] preloadedPrompts = new PrefabByFlavorMetadata[0];
        
        [SerializeField] private Transform modalBackground;
        
        [SerializeField] private TriggeredBlockingAnimation blockingCloseAnim;

        [FormerlySerializedAs("onPromptingStarted")]
        [SerializeField]
        private UnityEvent onNewPromptingStarted;
        
        [SerializeField] private UnityEventBool onShowModalBG;
        
        [SerializeField] private bool suppressErrorOnSceneChange;
        
        /// <summary>
        /// The last prompt added is the top one. It is null when nothing is open, and IsPrompting
        /// depends on that.
        /// </summary>
        public override IPrompt CurrentPrompt => currentPrompts.LastOrDefault();
        
        private readonly List<IPrompt> currentPrompts = new List<IPrompt>();
        private readonly List<IPrompt> pendingPrompts = new List<IPrompt>();
        
        //I don't like this, but it seems we need it.
        private readonly List<InputContext> blockingContexts = new List<InputContext>();
        
        public UnityEvent OnNewPromptingStarted => onNewPromptingStarted;

        private PrefabByFlavorLoader prefabLoader => GetComponent<PrefabByFlavorLoader>();
        
        private Animator animator;

        /// <summary>
        /// Dismisses open prompts when the prompter is destroyed, so their waiters are not left
        /// hanging. Spinners and scene changes are left out of the editor error.
        /// </summary>
        private void OnDestroy()
        {
            foreach (IPrompt prompt in currentPrompts)
            {
                if (Application.isEditor && !prompt.Resolved && !(prompt is Spinner) && !suppressErrorOnSceneChange)
                {
                    Debug.LogErrorFormat("GenericPrompter destroyed while prompt is unresolved: {0}", prompt);
                }
                if (prompt is IDismissablePrompt dismissable && !dismissable.Resolved)
                {
                    dismissable.Dismiss();
                }
            }
        }

        public override IEnumerator Prompt(IPrompt prompt, IronPromptDisplayData displayData = null)
        {
            IEnumerator enumerator = displayPrompt(prompt, displayData);
            // Equals(null) becomes true once this Unity object is destroyed, so the loop stops
            // stepping the prompt instead of touching a dead object.
            while(!Equals(null) && enumerator.MoveNext())
                yield return enumerator.Current;
        }

        private IEnumerator displayPrompt(IPrompt prompt, IronPromptDisplayData displayData)
        {
            // Adding the prompt to the pending list before waiting lets the close of another
            // prompt see it and skip the modal background fade.
            pendingPrompts.Add(prompt);
            while (!canBeginPrompting(prompt))
                yield return null;

            pendingPrompts.Remove(prompt);
            
            updatePromptModalBGState(displayData);
            
            // Checked before the add, so the event fires only on the move from no prompts to at
            // least one.
            if(!IsPrompting)
                onNewPromptingStarted.Invoke();
                    
            // Added before the prefab lookup. If the lookup fails, the prompt is taken out of the
            // list again.
            currentPrompts.Add(prompt);

            GameObject promptInstance = getPromptInstance(prompt);
            if(promptInstance == null)
            {
                Debug.LogErrorFormat("Prefab lookup failed for prompt {0}", prompt);
                currentPrompts.Remove(prompt);
                yield break;
            }
            
            // When there is no display data, the prompt's input contexts take the layer of the
            // first scope.
            if (displayData == null || displayData.SyncInputLayerToScope)
            {
                //Set the input layering on the prompt to be based on the scope.
                CreateInputContext[] contexts = promptInstance.GetComponentsInChildren<CreateInputContext>(true);
                foreach (CreateInputContext context in contexts)
                {
                    context.UpdateContextLayer((int)GetScopes().FirstOrDefault());
                }
            }

            DataComposition data = getDataForPrompt(prompt);
            if(data != null)
            {
                promptInstance.GetComponentForced<SubscriptionProvider>().Data = data;
            }

            PromptBehaviour[] behaviours = promptInstance.GetComponents<PromptBehaviour>();
            foreach (PromptBehaviour behaviour in behaviours)
            {
                behaviour.Initialize(prompt);
            }

            // The background sits just under the newest prompt, so only the top prompt shows above
            // it.
            if(modalBackground != null) 
                modalBackground.SetSiblingIndex(transform.childCount - 2); // Modal BG should always be the second child from last
            
            PromptAnims promptAnims = promptInstance.GetComponent<PromptAnims>();
            if (promptAnims != null)
            {
                yield return withInstanceScopedInputBlock(promptAnims.AnimateOpen());
            }
            else
            {
                // With no PromptAnims, a fixed wait of fallbackFadeTimeSecs still blocks input
                // during the open.
                yield return withInstanceScopedInputBlock(new Wait(fallbackFadeTimeSecs));
            }
            
            bool updateDisplayData = false;

            // While another prompt covers this one, the background state is set again once this
            // one is back on top, because the covering prompt may have changed it.
            while(!prompt.Resolved)
            {
                if (CurrentPrompt != prompt)
                {
                    // We're not the top prompt anymore, set a flag to update when we are
                    updateDisplayData = true;
                }
                else if (updateDisplayData && CurrentPrompt == prompt)
                {
                    // Top prompt again, and we were waiting for that, so update the flag and continue
                    updatePromptModalBGState(displayData);
                    updateDisplayData = false;
                }
                yield return null;
            }

            CanvasGroup promptCanvasGroup = promptInstance.GetComponentForced<CanvasGroup>();
            // Input is cut off as soon as the prompt resolves, before any close animation, so no
            // second click can reach it.
            promptCanvasGroup.interactable = false;

            if (promptAnims != null)
            {
                yield return withInstanceScopedInputBlock(promptAnims.AnimateClose());
            }
            
            //Determine the fade mechanic that we should use.
            bool fadeModalBG = currentPrompts.Count == 1 && pendingPrompts.Count == 0;
            
            // Removed only after the fade choice, because that choice counts this prompt as one of
            // the current ones.
            currentPrompts.Remove(prompt);
            
            if (!fadeModalBG)
            {
                yield return withInstanceScopedInputBlock(new FadeCanvasGroup(promptCanvasGroup, FadeCanvasGroup.FadeTypes.Out, fallbackFadeTimeSecs));
            }
            else if (blockingCloseAnim != null)
            {
                yield return withInstanceScopedInputBlock(blockingCloseAnim.TriggerAndBlock());
            }
            
            //The objects that we load from the Prefab Loader are all prefab instances that don't have a clean way to 
            //dispose of them, so we destroy them ourselves here.
            DestroyImmediate(promptInstance.gameObject);

            // Reorders again after the destroy so the background moves under the new top prompt.
            if(modalBackground != null) 
                modalBackground.SetSiblingIndex(transform.childCount - 2); // Modal BG should always be the second child from last
        }

        /// <summary>
        /// In the case that we have an animator attached to this, it will only be initialized once it has run an update tick
        /// for the first time, which in the case of class loading being slow, may not be for another second or so.
        /// </summary>
        private bool canBeginPrompting(IPrompt newPrompt)
        {
            // The Animator is optional. It is looked up lazily and checked again while it is still
            // null.
            if(animator == null)
                animator = GetComponent<Animator>();
                
            //If we either don't have an animator component, or have one and it's been initialized, display the prompt.
            //Otherwise we'll start up in a bit.
            if (animator != null && !animator.isInitialized) return false;
            
            if (CurrentPrompt == null) return true;
            
            // When a prompt is already open, a new one starts only if the open one yields to it.
            // Otherwise the new one waits in its loop until the open one resolves.
            IYieldablePrompt yieldablePrompt = CurrentPrompt as IYieldablePrompt; 
            return yieldablePrompt != null && yieldablePrompt.YieldsTo(newPrompt);
        }

        private void updatePromptModalBGState(IronPromptDisplayData displayData)
        {
            //Note: this null check seems stupid but C#'s nullable bool trickery leads to the 0 in the Ternary being evaluated as null, so...
            bool? showModalBG = displayData?.ShowModalBG;
            // When there is no display data, the background shows.
            onShowModalBG.Invoke(showModalBG ?? true);
        }
        
        private GameObject getPromptInstance(IPrompt prompt)
        {
            // The prompt type name is always the first tag. Prefab prompts add their own tags
            // after it.
            List<string> lookupTags = new List<string> {prompt.GetType().Name};

            if (prompt is IPrefabPrompt prefabPrompt)
            {
                lookupTags.AddRange(prefabPrompt.PrefabLookupTags);
            }
            PrefabFlavorContext context = new PrefabFlavorContext(lookupTags);

            //We then try to match any preloaded prompt instances:
            foreach (PrefabByFlavorMetadata preloaded in preloadedPrompts)
            {
                if (context.Match(preloaded.GetMetadata()))
                {
                    return Instantiate(((Component) preloaded).gameObject, transform, false);
                }
            }
            
            //If not, we fallback to finding a prefab out of the prefab loader
            PrefabByFlavorMetadata instance = prefabLoader.GetAndInstantiatePrefab(context, transform, false);
            return instance == null ? null : instance.gameObject;
        }

        /// <summary>
        /// Keeps the blocking input context in the list only for as long as the inner enumerator
        /// runs.
        /// </summary>
        private IEnumerator withInstanceScopedInputBlock(IEnumerator innerEnumerator)
        {
            WithBlockingInputContext blockingTransition = new WithBlockingInputContext(innerEnumerator);
            blockingContexts.Add(blockingTransition.BlockingContext);
            yield return blockingTransition;
            blockingContexts.Remove(blockingTransition.BlockingContext);
        }

        private static DataComposition getDataForPrompt(IPrompt prompt)
        {
            IPromptWithData promptWithData = prompt as IPromptWithData;
            return promptWithData?.PromptData;
        }
    }
}
