/*
 * Holds one cutscene prompt as a versioned data component. Its fields are set once by the
 * constructor, and only DescriptionKey has a setter, which calls the inherited markDirty so that
 * watchers see the change.
 */
using System.Collections.Generic;

using solnerex.core.data.composition;
using iron.client.prompt.commands;

namespace gamelib.data
{
    public class CutsceneData : VersionedDataComponent
    {
        private string nameKey;
        private Speaker image;
        private string descriptionKey;
        private List<string> additionalDescription = new List<string>();
        private string instructionsKey;
        private DisplayMode displayMode;
        private AnchorPositions anchor;
        private string signal;

        public string NameKey                    => nameKey;
        public Speaker        Image              => image;
        public string         DescriptionKey     { get { return descriptionKey;      } set { descriptionKey = value; markDirty(); } }
        /// <summary>
        /// Returns the stored list itself, so callers can edit it in place; after such edits, call
        /// MarkDirty, because list changes do not flag the component.
        /// </summary>
        public List<string>   AdditionalDescription => additionalDescription;
        public string         InstructionsKey    => instructionsKey;
        public DisplayMode    DisplayMode        => displayMode;
        public AnchorPositions Anchor             => anchor;
        public string         Signal             => signal;
        
        public      CutsceneData(string pName, Speaker pImage, string pDescription, List<string> pAdditionalPrompts, string pInstructions, DisplayMode pMode, string pSignal, AnchorPositions pAnchor = AnchorPositions.Default)
        {
            nameKey = pName;
            image = pImage;
            descriptionKey = pDescription;
            // Replaces the empty default list with the caller's list object, so a null argument
            // leaves this property null.
            additionalDescription = pAdditionalPrompts;
            instructionsKey = pInstructions;
            displayMode = pMode;
            anchor = pAnchor;
            signal = pSignal;
        }

        /// <summary>
        /// Public wrapper so code outside the class can flag changes that no setter reports.
        /// </summary>
        public void MarkDirty()
        {
            markDirty();
        }
    }
}
