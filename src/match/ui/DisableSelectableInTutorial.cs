/*
 * In a tutorial match whose scenario ID is not "Tutorial03", turns off this object's Selectable
 * once at Awake. If the init data is not IronMatchInitData, the scenario counts as not matching.
 */
using solnerex.core;
using IronCanis.match;
using UnityEngine.UI;

namespace iron.match.ui {
    public class DisableSelectableInTutorial : UnityEngine.MonoBehaviour
    {
        void Awake()
        {
            IronBaseMatch match;
            if (Finder.TryFind(out match))
            {
                var matchInitData = (match.Match.matchInitData as IronMatchInitData);
                var sel = GetComponent<Selectable>();
                if (match.IsTutorial && matchInitData?.scenarioID != "Tutorial03")
                {
                    sel.interactable = false;
                }
            }
        }
    }
}
