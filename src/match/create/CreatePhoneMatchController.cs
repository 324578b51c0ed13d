/*
 * Splits the create-match screen into pages. Each page lists containers whose
 * IConfigureMatchOptions become the readiness set for the start button, and the button's label
 * switches to a last-page key on the final page. Moving before the first page or past the last
 * fires a UnityEvent instead, while in-range page changes trigger the Back or Continue animator
 * transitions. Every configurer met on a visited page is collected in allConfigurers, which
 * getConfigurers returns, so StartOnlineMatch reads options from all visited pages. A successful
 * create deactivates the whole object instead of animating the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using gamelib.match.commands;
using iron.util;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;
using Button = UnityEngine.UI.Button;
using L = Canis.utils.localization.L;

namespace iron.match.create
{
    public class CreatePhoneMatchController : CreateMatchController
    {
        [SerializeField] private Animator animator;
        
        [Serializable]
        struct MatchConfigurePage
        {
            public int Page;
            public List<GameObject> ConfigurerContainers;
        }

        [SerializeField] private List<MatchConfigurePage> matchConfigurePages;
        [SerializeField] private List<MatchConfigurePage> expansionMatchConfigurePages;

        [SerializeField] private UnityEvent onMovePrevScreen;
        [SerializeField] private UnityEvent onMoveNextScreen;

        [SerializeField] private string defaultButtonTextKey;
        [SerializeField] private string lastPageButtonTextKey;

        private List<IConfigureMatchOptions> allConfigurers;
        private Dictionary<int, List<GameObject>> configurersPageMap;

        private TMP_Text buttonText;

        private int currentPage;

        /// <summary>
        /// Constant true, so pages always resolves to expansionMatchConfigurePages and the
        /// Expansion animator bool is set true on enable.
        /// </summary>
        private bool expansionsEnabled => true;

        private List<MatchConfigurePage> pages => expansionsEnabled ? expansionMatchConfigurePages : matchConfigurePages;

        private static readonly int Expansion = Animator.StringToHash("Expansion");
        private static readonly int Back = Animator.StringToHash("Back");
        private static readonly int Continue = Animator.StringToHash("Continue");

        protected override void Awake()
        {
            base.Awake();

            buttonText = startButton.GetComponentInChildren<TMP_Text>();
            allConfigurers = new List<IConfigureMatchOptions>();
        }

        private void setConfigurersPageMap()
        {
            animator.SetBool(Expansion, expansionsEnabled);
            
            var size = pages.Count;
            // The map is keyed by each entry's Page value, but lookups use the page index, so
            // every index from 0 to pages.Count-1 must appear as a Page value or
            // updateConfigurersByPage throws.
            configurersPageMap = new Dictionary<int, List<GameObject>>(size);

            foreach (var matchConfigPage in pages)
            {
                configurersPageMap[matchConfigPage.Page] = matchConfigPage.ConfigurerContainers;
            }

            this.updateConfigurersByPage(currentPage);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Unity calls Start after the first OnEnable, so on the first showing base Start then
            // sets configurers to allConfigurers until the next page change.
            this.currentPage = 0; //we want to always start at the beginning
            this.setConfigurersPageMap();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            animator.SetBool(Expansion, false);
        }

        protected override void onCreateMatchSuccess()
        {
            // Deactivating runs OnDisable, which detaches the error handler and clears the
            // Expansion bool.
            this.gameObject.SetActive(false);
        }

        protected override List<IConfigureMatchOptions> getConfigurers()
        {
            return this.allConfigurers;
        }

        private bool updateConfigurersByPage(int page) //return whether or not we're changing pages
        {
            // The label is set first: the last page gets lastPageButtonTextKey and other
            // non-negative pages get the default key.
            if (page == pages.Count - 1)
            {
                this.buttonText.text = L.LT(this.lastPageButtonTextKey);
            }
            else if (page > -1)
            {
                this.buttonText.text = L.LT(this.defaultButtonTextKey);
            }

            // For an in-range page, gathers each container's configurer, records new ones in
            // allConfigurers, and makes only this page's set drive start-button readiness.
            if (page >= 0 && page < pages.Count)
            {
                var configContainers = this.configurersPageMap[page];
                var configurers = new List<IConfigureMatchOptions>();

                foreach (var configContainer in configContainers)
                {
                    var configurer = configContainer.GetComponent<IConfigureMatchOptions>();

                    if (!this.allConfigurers.Contains(configurer))
                    {
                        this.allConfigurers.Add(configurer);
                    }

                    configurers.Add(configurer);
                }

                this.configurers = configurers;

                return true;
            }

            return false;
        }

        #region UI Calls

        public void Event_MovePrevPage()
        {
            // currentPage changes before the check and stays changed when out of range: from page
            // 0 it becomes -1 and onMovePrevScreen fires, and OnEnable later resets it to 0.
            if (updateConfigurersByPage(--this.currentPage))
            {
                animator.SetTrigger(Back);
            }
            else
            {
                onMovePrevScreen.Invoke();
            }
        }

        public void Event_MoveNextPage()
        {
            // With three pages, pressing next on page 2 makes currentPage 3, which is out of
            // range, so onMoveNextScreen fires instead of an animation.
            if (this.updateConfigurersByPage(++this.currentPage))
            {
                animator.SetTrigger(Continue);
                
                //on reaching the last page, show the online game prompt
                if (currentPage == this.pages.Count - 1)
                {
                    this.tryShowOnlineMatchPrompt();
                }
            }
            else
            {
                onMoveNextScreen.Invoke();
            }
        }

        #endregion
    }
}
