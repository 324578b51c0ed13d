/*
 * Builds the command that shows a cutscene dialog. Play fires the manager's "next" signal and
 * packs the serialized settings into a CutsceneData inside a new DataComposition. It then derives
 * prefab lookup tags from the flavor, the speaker and the device display mode, and returns a
 * ShowDialogPromptCommand wrapping a CutscenePrompt. CutscenePrompt exposes those tags as
 * PrefabLookupTags, and GenericPrompter adds them to the prompt's type name when it picks a
 * prefab.
 */
using System;
using System.Collections.Generic;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using gamelib.data;
using iron.match.commands;
using UnityEngine;
using iron.client.prompt.prompts;
using cutscenes;
using iron.match.data;
using AsmodeeNet.Foundation;
using gamelib.ui;
using iron.match.selection;

namespace iron.client.prompt.commands
{
    public class CutsceneShowPrompt : cutscenes.CutSceneAction
    {
        /// <summary>
        /// A text key for the first description. additionalPrompts supplies the later ones that
        /// Event_Next steps through.
        /// </summary>
        [SerializeField] private string promptKey = string.Empty;
        [SerializeField] private List<string> additionalPrompts = new List<string>();
        [SerializeField] private string instructionsKey = string.Empty;
        [SerializeField] private DisplayMode displayMode;
        [SerializeField] private AnchorPositions anchorPosition;
        [SerializeField] private Speaker speaker = Speaker.None;
        [SerializeField] private bool blocking = false;
        /// <summary>
        /// Stored in the cutscene data for the shown prompt. Play fires its own literal "next"
        /// regardless of this value.
        /// </summary>
        [SerializeField][Tooltip("Do not change this unless you have a specific reason to")] private string signal = "next";
        [SerializeField] private PromptFlavor flavor;
        [SerializeField] private bool blockSelection = false;
        
        public override IronMatchCommand Play()
        {
            // The signal fires before the new prompt is built, so the manager moves on before the
            // dialog appears.
            solnerex.core.Finder.FindOrThrow<CutSceneManager>().FireSignal("next");
            DataComposition data = new DataComposition(new CutsceneData(getSpeakerKey(speaker), speaker, promptKey, additionalPrompts, instructionsKey, displayMode, signal, anchorPosition));
            
            //Lookup Tags for getting the right prefab
            List<string> lookupTags = new List<string>();
            // Dialog flavor with a speaker set gives ["Dialog", "Character"], and without a
            // speaker just ["Dialog"]. Intro gives ["Intro"]. Any other flavor adds no flavor tag.
            switch (flavor)
            {
                case PromptFlavor.Dialog:
                    lookupTags.Add("Dialog");
                    if(speaker != Speaker.None)
                        lookupTags.Add("Character");
                    break;
                case PromptFlavor.Intro:
                    lookupTags.Add("Intro");
                    break;
                case PromptFlavor.Unlock:
                    lookupTags.Add("Unlock");
                    break;
            }
            // The phone tag is appended after any flavor tags, so a phone intro yields ["Intro",
            // "Phone"].
            if (CoreApplication.Instance.Preferences.InterfaceDisplayMode == AsmodeeNet.Foundation.Preferences.DisplayMode.PHONE)
            {
                lookupTags.Add("Phone");
            }
            
            // blocking and blockSelection are handed unchanged to the show command.
            IronMatchCommand showCommand = new ShowDialogPromptCommand(new CutscenePrompt(data, lookupTags), blocking, blockSelection);
            return showCommand;
        }

        //Currently, these string keys match up with other keys in the project. Useful for avoiding duplicate localizations.
        private string getSpeakerKey(Speaker speaker)
        {
            // Each listed speaker maps to an existing title localization key. Any other value,
            // including Speaker.None, falls through to an empty string.
            switch (speaker)
            {
                case Speaker.Cassel:
                    return "serrodrickcassel.title";
                case Speaker.Tywin:
                    return "tywinlannister.title";
                case Speaker.Tyrion:
                    return "tyrionlanister.title";
                case Speaker.Messenger:
                    return "messenger.title";
                case Speaker.Cersei:
                    return "cerseilannister.title";
                case Speaker.QueenOfThornes:
                    return "queenofthorns.title";
                case Speaker.Margaery:
                    return "margaerytyrell.title";
                case Speaker.Littlefinger:
                    return "littlefinger.title";
                case Speaker.Davos:
                    return "serdavosseaworth.title";
                case Speaker.Salladhor:
                    return "salladhorsaan.title";
                case Speaker.Stannis:
                    return "stannisbaratheon.title";
                case Speaker.JonSnow:
                    return "jonsnow.title";
                case Speaker.Asha:
                    return "ashagreyjoy.title";
                case Speaker.Balon:
                    return "balongreyjoy.title";
                case Speaker.Theon:
                    return "theongreyjoy.title";
            }
            return "";
        }

        public override string ToString()
        {
            // Shows the description key and speaker, for example "[CutsceneShowPrompt] intro.text
            // : None".
            return String.Format("[CutsceneShowPrompt] {0} : {1}", promptKey, speaker);
        }
    }
}
