/*
 * Checks the game's in-app store: which expansions count as owned, how that shows on the product
 * panels, and what prompts appear when buying or restoring. Each test boots the engine and adds a
 * dialog prompter that records every prompt it shows. It then builds the panels, link or restore
 * button it needs by hand and calls the event under test. Between steps it runs the engine with a
 * predicate that never holds, so the engine always runs to its limit of 10. The asserts then read
 * animator bools, the active state of an object, ownership flags and the recorded prompt bodies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using gamelib.ui;
using iron.client.prompt;
using iron.client.prompt.prompts;
using iron.iap;
using iron.prompt.data;
using solnerex.core.ui.prompt.prompts;
using solnerex.core;
using solnerex.iap.store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class StoreTests : EngineTest
    {
        /// <summary>
        /// The Dialog scope's prompter, as the scene holds one: it keeps each prompt it shows.
        /// </summary>
        private class DialogPrompter : IronPrompter
        {
            /// <summary>
            /// Prompts are added in display order, so index 0 is always the first prompt a test
            /// triggered.
            /// </summary>
            public readonly List<GenericPrompt> Shown = new List<GenericPrompt>();
            private IPrompt current;

            public override IPrompt CurrentPrompt => current;

            /// <summary>
            /// The cast means only GenericPrompt instances are accepted; any other prompt type
            /// throws here. The coroutine yields each frame until the prompt resolves, keeping
            /// CurrentPrompt set meanwhile, so the tests can check that a progress prompt was
            /// resolved before the next one appeared.
            /// </summary>
            public override IEnumerator Prompt(IPrompt prompt, IronPromptDisplayData displayData = null)
            {
                var generic = (GenericPrompt)prompt;
                Shown.Add(generic);
                current = prompt;
                while (!generic.Resolved)
                {
                    yield return null;
                }
                current = null;
            }
        }

        private DialogPrompter prompter;

        private void boot(Action beforeSignIn = null)
        {
            Boot(beforeSignIn);
            // The prompter is added after Boot and registered for the Dialog scope only.
            prompter = Add<DialogPrompter>("Prompter", null, p => Set(p, "scopes", new List<IronModalScope> { IronModalScope.Dialog }));
        }

        /// <summary>
        /// The two expansion panels that IronProductInitializer fills; returns the Feast for Crows one.
        /// </summary>
        private static SubscriptionProvider createProductPanels()
        {
            // Each panel gets an Animator on itself, whose Spinner bool is read in a test. It also
            // gets a child named Owned whose renderer's animator field is a new Animator on that
            // child; ownershipShown reads that animator back.
            SubscriptionProvider panel(string name)
            {
                var provider = Add<SubscriptionProvider>(name, null);
                provider.gameObject.AddComponent<Animator>();
                Add<IAPOwnershipRenderer>("Owned", provider.transform, r => Set(r, "animator", r.gameObject.AddComponent<Animator>()));
                return provider;
            }
            SubscriptionProvider adwd = panel("ADWD"), affc = panel("AFFC");
            // The initializer is wired to both panels, but only the AFFC one is returned because
            // the tests inspect just that panel.
            Add<IronProductInitializer>("Products", null, i =>
            {
                Set(i, "adwdProvider", adwd);
                Set(i, "affcProvider", affc);
            });
            return affc;
        }

        /// <summary>
        /// GetComponentInChildren finds the Owned child renderer, and PlayerOwns is the bool its
        /// animator exposes for ownership.
        /// </summary>
        private static bool ownershipShown(SubscriptionProvider panel) =>
            panel.GetComponentInChildren<IAPOwnershipRenderer>().GetComponent<Animator>().GetBool("PlayerOwns");

        /// <summary>
        /// The target starts inactive, so finding it active afterwards shows the toggle switched it
        /// on; feastForCrows set to true makes the toggle follow that expansion.
        /// </summary>
        private static GameObject toggledByFeastForCrows()
        {
            var target = new GameObject("Owned badge");
            target.SetActive(false);
            Add<ToggleByProductOwnership>("Toggle", null, t =>
            {
                Set(t, "targetObject", target);
                Set(t, "feastForCrows", true);
            });
            return target;
        }

        [Fact]
        public void NothingIsOwnedWithoutAGrant()
        {
            boot();
            var store = Finder.FindOrThrow<IronIAPStoreBehaviour>();
            SubscriptionProvider affc = createProductPanels();

            Engine.RunUntil(() => false, 10);

            Assert.True(store.Initialized);
            Assert.False(affc.GetComponent<Animator>().GetBool("Spinner"));
            // The archetype of the panel's product data shows which expansion the initializer
            // bound to the AFFC panel.
            Assert.Equal(IronProducts.FeastForCrows, affc.Data.GetOne<IAPProductDataComponent>().product.ArchetypeID);
            Assert.False(IronProducts.OwnsFeastForCrows());
            Assert.False(IronProducts.OwnsDanceWithDragons());
            Assert.False(ownershipShown(affc));
            Assert.False(toggledByFeastForCrows().activeSelf);
        }

        [Fact]
        public void AnExpansionNamedByTheAccountsFeaturesIsShownOwned()
        {
            // The callback passed to Boot sets the local account's features to name the AFFC
            // expansion only.
            boot(() => CoreApplication.Instance.RestServer.Account("LocalPlayer").Features = new[] { "gotdbg-affc" });
            // The store reads what the account owns once it sees the account signed in.
            Assert.True(Engine.RunUntil(() => IronProducts.OwnsFeastForCrows(), 300));
            SubscriptionProvider affc = createProductPanels();

            Engine.RunUntil(() => false, 10);

            Assert.True(IronProducts.OwnsFeastForCrows());
            Assert.False(IronProducts.OwnsDanceWithDragons());
            Assert.True(ownershipShown(affc));
            Assert.True(toggledByFeastForCrows().activeSelf);
            // The analytics value is a JSON object that names both expansions, here AFFC true and
            // ADWD false.
            Assert.Equal("{\"gotdbg-affc\":true,\"gotdbg-adwd\":false}", IronProducts.GetAnalyticsDlcOwned()["dlc_owned"]);
        }

        [Fact]
        public void BuyingAnExpansionIsRefusedAndShowsThePurchaseError()
        {
            boot();
            SubscriptionProvider affc = createProductPanels();
            // The link gets its product through the renderer placed under the AFFC panel, so the
            // purchase targets that expansion.
            var renderer = Add<IAPProductRenderer>("Buy", affc.transform);
            var link = Add<IronIAPProductLink>("Link", affc.transform, l => Set(l, "productRenderer", renderer));
            Engine.RunUntil(() => false, 10);

            link.Event_PurchaseProduct();
            Engine.RunUntil(() => false, 10);

            // Two prompts are expected: a purchasing prompt that must already be resolved, then
            // the purchase error.
            Assert.Equal(2, prompter.Shown.Count);
            Assert.Equal("iap.purchasing", prompter.Shown[0].PromptData.GetOne<GenericPromptData>().Body);
            Assert.True(prompter.Shown[0].Resolved);
            Assert.Equal("iap.purchasesError", prompter.Shown[1].PromptData.GetOne<GenericPromptData>().Body);
            Assert.False(IronProducts.OwnsFeastForCrows());
        }

        private static (Button, IronRestorePurchases) createRestoreButton()
        {
            var button = new GameObject("Restore").AddComponent<Button>();
            return (button, Add<IronRestorePurchases>("RestorePurchases", null, r => Set(r, "restorePurchasesButton", button)));
        }

        [Fact]
        public void RestoreReadsTheAccountAgainAndDisablesTheButton()
        {
            boot();
            var (button, restore) = createRestoreButton();
            Engine.RunUntil(() => false, 10);
            // The features are changed after boot, on the signed-in user details, so ADWD only
            // becomes owned if restore reads the account again.
            CoreApplication.Instance.OAuthGate.UserDetails.Features = new[] { "gotdbg-adwd" };

            restore.Event_Restore();
            Engine.RunUntil(() => false, 10);

            Assert.True(IronProducts.OwnsDanceWithDragons());
            Assert.False(button.interactable);
            // Assert.Single also requires that exactly one prompt was shown, so a successful
            // restore shows no error prompt.
            Assert.Equal("iap.restoringPurchases", Assert.Single(prompter.Shown).PromptData.GetOne<GenericPromptData>().Body);
            Assert.True(prompter.Shown[0].Resolved);
        }

        [Fact]
        public void RestoreSignedOutFailsWithTheRestoreError()
        {
            boot();
            // LogOut comes from the static import of LandingTests and leaves no signed-in account
            // for restore to read.
            LogOut();
            var (button, restore) = createRestoreButton();
            Engine.RunUntil(() => false, 10);

            restore.Event_Restore();
            Engine.RunUntil(() => false, 10);

            // After a failed restore the button stays interactable, unlike the disabled button
            // left by a successful one.
            Assert.True(button.interactable);
            Assert.Equal(2, prompter.Shown.Count);
            Assert.True(prompter.Shown[0].Resolved);
            Assert.Equal("iap.restorePurchasesError", prompter.Shown[1].PromptData.GetOne<GenericPromptData>().Body);
        }
    }
}
