/*
 * Decides whether a scenario starts fresh or resumes from its save file under
 * IronPaths.GetGamePath(scenarioID). On enable, showContinue reflects whether a save exists, and
 * subclasses can override it. Event_ShowPrompt asks "continue?" only when a save exists. No
 * deletes the save and raises startNewGameEvent, and Yes raises continueSavedGameEvent. With no
 * save, a new game starts straight away without a prompt.
 */
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.fileio;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;
using iron.util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace iron.landing
{
    public class ContinueSavedGameModal : MonoBehaviour
    {
        private static readonly int Continue = Animator.StringToHash("Continue");
        
        /// <summary>
        /// FormerlySerializedAs lets data saved under the names in the attribute load into these
        /// fields.
        /// </summary>
        [SerializeField, FormerlySerializedAs("startNewSkirmishEvent")] private UnityEvent startNewGameEvent;
        [SerializeField, FormerlySerializedAs("continueSavedSkirmishEvent")] private UnityEvent continueSavedGameEvent;
        
        [SerializeField] private string scenarioID;
        
        private GenericPrompt currentPrompt;
        private Animator animator;

        /// <summary>
        /// The file system is checked on every read, so a deletion made by startNewSkirmish shows
        /// up at once.
        /// </summary>
        protected bool hasSavedGame => SOLNEREXFileIO.File.Exists(IronPaths.GetGamePath(scenarioID));

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            showContinue();
        }

        protected virtual void showContinue()
        {
            if (animator != null)
            {
                // Continue is true only while a save file exists for scenarioID.
                animator.SetBool(Continue, hasSavedGame);
            }
        }

        public void Event_ShowPrompt()
        {
            
            if (hasSavedGame)
            {
                // Choosing No passes true, so the save is deleted before the new game starts. The
                // path with no save passes false.
                PromptButton noButton = new PromptButton("generic.no", () => startNewSkirmish(true));
                PromptButton yesButton = new PromptButton("generic.yes", continueSavedGame);
                
                GenericPromptData data = new GenericPromptData("pve.create.continuesavedgame", new PromptButton[]
                {
                    noButton,
                    yesButton
                });
                
                currentPrompt = new GenericPrompt(new DataComposition(data), "GenericPrompt");
                CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, currentPrompt));
            }
            else
            {
                startNewSkirmish(false);
            }
        }

        private void startNewSkirmish(bool deleteSave)
        {
            if (deleteSave)
            {
                string gamePath = IronPaths.GetGamePath(scenarioID);
                // Existence is checked again because the file can change between showing the
                // prompt and pressing No.
                if (SOLNEREXFileIO.File.Exists(gamePath))
                {
                    SOLNEREXFileIO.File.Delete(gamePath);
                }
            }

            startNewGameEvent.Invoke();
        }

        private void continueSavedGame()
        {
            continueSavedGameEvent.Invoke();
        }
    }
}
