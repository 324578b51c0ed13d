/*
 * Tests that loaded languages drive what the player reads, using the load helper to run the
 * localization command and step the engine until it completes. Text and image components get their
 * keys and sprites while their objects are inactive, then are checked after each locale load or
 * scene change. Other tests cover the menu state restored after a reload, and the language chosen
 * in the selector lasting through a full engine reset. A last test compares French with English
 * key by key.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using AsmodeeNet.Foundation;
using Canis.utils.localization;
using iron.animation;
using iron.localization;
using iron.prefs;
using iron.ui;
using localization;
using solnerex.core.commands;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class LocalizationTests : EngineTest
    {
        // As the boot does it.
        internal static void load(TextLocalization.Locale locale)
        {
            Canis.ReflectionTypeInitializer.Initialize();
            Command init = new InitLocalization(locale);
            CommandUtil.Execute(init);
            // The command only completes while the engine runs, so RunUntil is given a limit of 10
            // and the test fails if loading hasn't finished by then.
            Assert.True(Engine.RunUntil(() => init.Completed, 10));
        }

        [Fact]
        public void TextsAndImagesFollowTheLocaleLoaded()
        {
            LandingTests.Boot();
            var app = CoreApplication.Instance;
            load(TextLocalization.Locale.English);
            var version = new GameObject("Version", typeof(TextMeshProUGUI), typeof(VersionNumberText));
            var title = new GameObject("Title");
            // Kept inactive while its fields are set, so the localizer and relocalizer see their
            // keys and references when the object activates.
            title.SetActive(false);
            var localizer = title.AddComponent<TMPLocalizer>();
            localizer.LocKey = "generic.yes";
            Set(title.AddComponent<RelocalizeOnSceneLoad>(), "localizer", localizer);
            // The relocalizer gets a different key from the localizer ("generic.no" against
            // "generic.yes"), so "Non" later can only come from the scene-load path.
            Set(title.GetComponent<RelocalizeOnSceneLoad>(), "locKey", "generic.no");
            title.SetActive(true);
            Engine.Step();
            Assert.Equal("Version 1.0.0.1290", version.GetComponent<TMP_Text>().text);
            Assert.Equal("Yes", title.GetComponent<TMP_Text>().text);

            // Loading French alone turns "Yes" into "Oui" with no scene change.
            load(TextLocalization.Locale.French);
            Assert.Equal("Oui", title.GetComponent<TMP_Text>().text);
            // Without this the title would be destroyed by the scene change below and the
            // relocalization could not be checked.
            UnityEngine.Object.DontDestroyOnLoad(title);
            app.SceneTransitionManager.DisplayScene("Landing", SceneTransitionManager.TransitionType.FADE_TO_BLACK, 0f, true);
            Engine.Step();
            Assert.Equal("Non", title.GetComponent<TMP_Text>().text);

            // The saved locale is French before the flag activates, and its single pair is for
            // fr_FR, so the assert expects that pair's sprite.
            Prefs.SavedLocale.Set(TextLocalization.Locale.French);
            var flag = new GameObject("Flag");
            flag.SetActive(false);
            var image = flag.AddComponent<LocalizedImage>();
            Set(image, "image", flag.AddComponent<Image>());
            var french = new Sprite();
            // The pair type is a private nested type, so both it and a List of it are created
            // through reflection.
            Type pairType = typeof(LocalizedImage).GetNestedType("LocaleSpritePair", System.Reflection.BindingFlags.NonPublic);
            object pair = Activator.CreateInstance(pairType);
            Set(pair, "Locale", TextLocalization.Locale.fr_FR);
            Set(pair, "Sprite", french);
            var pairs = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(pairType));
            pairs.Add(pair);
            Set(image, "pairs", pairs);
            flag.SetActive(true);
            Assert.Same(french, flag.GetComponent<Image>().overrideSprite);
        }

        [Fact]
        public void TheMenuSavedBeforeAReloadIsOpenedAgain()
        {
            // Stands for a menu state stored before a reload.
            Prefs.LastMenuAnimatorState.Set("SettingsOn");
            var menu = new GameObject("Menu");
            menu.SetActive(false);
            var animator = menu.AddComponent<Animator>();
            var setter = menu.AddComponent<SetAnyAnimParam>();
            Set(setter, "animator", animator);
            Set(menu.AddComponent<MenuStateReloader>(), "setAnyAnimParam", setter);
            menu.SetActive(true);

            // The RunUntil result is ignored: it only lets game time pass 0.6 seconds, after which
            // the animator bool must be set and the stored state cleared to "".
            Engine.RunUntil(() => Time.time > 0.6f);
            Assert.True(animator.GetBool("SettingsOn"));
            Assert.Equal("", (string)Prefs.LastMenuAnimatorState.Get());
        }
   
        // A restarted game has the language chosen, in its own texts and the SDK's screens.
        [Fact]
        public void ChoosingFrenchReloadsTheStringsAndLandingSavesItAndOffersAzertyAndARestartedGameHasIt()
        {
            LandingTests.Boot();
            var app = CoreApplication.Instance;
            load(TextLocalization.Locale.English);
            var prompter = Prompter();
            var menu = new GameObject("Language", typeof(TMP_Dropdown), typeof(LocalizationSelector));
            menu.SetActive(false);
            Set(menu.AddComponent<LocalizationChangedHandler>(), "localizationSelector", menu.GetComponent<LocalizationSelector>());
            menu.SetActive(true);
            UnityEngine.Object.DontDestroyOnLoad(menu);
            UnityEngine.Object.DontDestroyOnLoad(prompter);

            // Option 2 is confirmed; the asserts below expect French from it.
            menu.GetComponent<LocalizationSelector>().Event_SetLocaleToConfirm(2);
            menu.GetComponent<LocalizationSelector>().Event_ConfirmLocaleChange();
            // Confirming reloads the Landing scene, which may take up to the limit of 120; the
            // menu and prompter survive it through DontDestroyOnLoad.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Landing", 120));
            // The condition is never true, so this runs the full limit and lets Landing finish its
            // start-up before the checks.
            Engine.RunUntil(() => false, 5);

            Assert.Equal(TextLocalization.Locale.French, (TextLocalization.Locale)Prefs.SavedLocale.Get());
            Assert.Equal("Oui", Canis.utils.localization.L.LT("generic.yes"));
            Assert.Equal("SettingsOn", (string)Prefs.LastMenuAnimatorState.Get());
            Assert.Equal("Voulez-vous utiliser un clavier AZERTY ?", Shown<TMP_Text>(prompter).text);

            // A reset and fresh boot show that the saved locale, not state left in memory,
            // restores French for the game's texts and the SDK's language.
            Engine.Reset();
            LandingTests.Boot();
            Assert.Equal("Oui", Canis.utils.localization.L.LT("generic.yes"));
            Assert.Equal(AsmodeeNet.Foundation.Localization.LocalizationManager.Language.French, CoreApplication.Instance.LocalizationManager.CurrentLanguage);
        }

        // French has a string for every English key, with the same blanks for its callers to fill.
        [Fact]
        public void FrenchHasEveryEnglishStringWithItsBlanks()
        {
            // Keys are the text before the first '=' on each non-empty line of the English
            // resource.
            string[] keys = Resources.Load<TextAsset>("loc/en_US").text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split('=')[0]).ToArray();
            // Each string with its {0} and {1} filled by themselves, and its blanks in order.
            string[] blanks(string key) => Regex.Matches(L.LT(key, "{0}", "{1}"), @"\{\d\}|\[\w+\]").Select(m => m.Value).Order().ToArray();
            // English blanks are gathered first; after French loads, each key's blanks are
            // compared as sorted lists, so "{1} attacks {0}" and "{0} est attaqué par {1}" both
            // give {0},{1}.
            load(TextLocalization.Locale.English);
            var english = keys.Select(blanks).ToArray();

            load(TextLocalization.Locale.French);
            // The filtered sequence equals the full key list only if L.Has keeps every key.
            Assert.Equal(keys, keys.Where(L.Has));
            Assert.Equal(english, keys.Select(blanks));
        }
    }
}
