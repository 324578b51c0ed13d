/*
 * Cutscene step that clears the gesture hints held by the GestureHintManager, run as a one-pass
 * enumerator command. FindOrThrow turns a missing manager into an exception.
 */
using System.Collections;
using solnerex.core;
using iron.match.selection.hinting;

namespace iron.match.scenario.cutscene
{
    public class CutsceneClearGestures : cutscenes.CutSceneAction
    {
        public override commands.IronMatchCommand Play()
        {
            return new solnerex.core.commands.IronExecuteEnumerator(play(), false);
        }
    
        private IEnumerator play()
        {
            Finder.FindOrThrow<GestureHintManager>().Clear();
            yield break;
        }

    }
}
