/*
 * Tests of the settings widgets: audio volume and mute, UI sounds, resolution, fullscreen, quality
 * and keyboard layout. Each test adds components to fresh GameObjects, fills private fields
 * through PromptTests.Set, drives them through their Event_ handlers or control values and steps
 * the engine. It then checks both the saved Prefs and the applied state in AudioController,
 * Screen, QualitySettings or camera input. The restart test calls Engine.Reset and boots again to
 * show that saved choices are reapplied.
 */
using System.Linq;
using AsmodeeNet.Foundation;
using iron.audio;
using iron.client.prompt.behaviours;
using iron.input;
using iron.util;
using localization;
using iron.prefs;
using iron.ui;
using lotus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class SettingsTests : EngineTest
    {
        [Fact]
        public void VolumeAndMuteAreSavedAndAppliedToTheAudioCategories()
        {
            // Stepped once so the audio controller starts before any widget is made.
            new GameObject("Audio").AddComponent<LotusAudioController>();
            Engine.Step();
            var slider = new GameObject("MusicSlider").AddComponent<IronAudioSlider>();
            // The handler is hooked to the slider by hand, so setting value below raises
            // Event_ChangeVolume.
            slider.GetComponent<Slider>().onValueChanged.AddListener(slider.Event_ChangeVolume);
            var mute = new GameObject("SfxMute").AddComponent<IronAudioToggle>();
            Set(mute, "category", AudioCategory.SFX);
            mute.GetComponent<Toggle>().onValueChanged.AddListener(mute.Event_ToggleMute);

            Assert.Equal(0.5f, slider.GetComponent<Slider>().value);
            slider.GetComponent<Slider>().value = 0.25f;
            mute.GetComponent<Toggle>().isOn = true;
            Engine.Step();

            Assert.Equal(0.25f, Prefs.MusicVolume.Get());
            Assert.True(Prefs.SFXMuted.Get());
            // Music volume also drives the 2DAmbience category, and muting SFX sets the UI
            // category to 0.
            Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));
            Assert.Equal(0.25f, AudioController.GetCategoryVolume("2DAmbience"));
            Assert.Equal(0f, AudioController.GetCategoryVolume("UI"));
        }

        [Fact]
        public void NamedSoundsPlayOnDragAndAfterTheirDelay()
        {
            var drag = new GameObject("Slider").AddComponent<SliderDragAudio>();
            Set(drag, "soundName", "UI_Slider");
            var delayed = new GameObject("Sting").AddComponent<PlayAudioSoundWithDelay>();
            Set(delayed, "soundName", "Sting");
            Set(delayed, "delay", 1f);

            // The drag sound plays at once, the other only after its 1 second delay: at 0.9 s only
            // UI_Slider has played, and by 1.1 s Sting follows.
            drag.Event_OnSliderValueChanged();
            Engine.RunUntil(() => Time.time > 0.9f);
            Assert.Equal(new[] { "UI_Slider" }, AudioController.Played);
            Engine.RunUntil(() => Time.time > 1.1f);
            Assert.Equal(new[] { "UI_Slider", "Sting" }, AudioController.Played);
        }

        [Fact]
        public void AResolutionChangeLeftUnconfirmedIsRevertedAfterTheCountDown()
        {
            LandingTests.Boot();
            Prompter();
            new GameObject("Monitor").AddComponent<MonitorScreenSettings>();
            var dropdown = new GameObject("Resolution").AddComponent<IronResolutionDropdown>();
            Engine.Step();

            TMP_Dropdown shown = dropdown.GetComponent<TMP_Dropdown>();
            // Options start at 1280 x 720 at index 0, and the current selection is 1920 x 1080.
            Assert.Equal("1280 x 720", shown.options[0].text);
            Assert.Equal("1920 x 1080", shown.options[shown.value].text);
            // Picking index 0 applies 1280 x 720 at once and opens a
            // ResolutionConfirmPromptBehavior.
            dropdown.Event_ValueChanged(0);
            Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResolutionConfirmPromptBehavior>() != null, 10);

            Assert.Equal(1280, Screen.width);
            // Past 9 s the width is still 1280 while the countdown runs; left unconfirmed it
            // returns to 1920, and one step later the height and the dropdown selection follow.
            Assert.True(Engine.RunUntil(() => Time.time > 9f));
            Assert.Equal(1280, Screen.width);
            Assert.True(Engine.RunUntil(() => Screen.width == 1920, 120));
            Engine.Step();
            Assert.Equal(1080, Screen.height);
            Assert.Equal("1920 x 1080", shown.options[shown.value].text);
        }

        // The engine keeps the player's screen and quality across runs, so a restarted game has them.
        [Fact]
        public void ScreenAndQualityChoicesApplyAndARestartedGameHasThem()
        {
            LocalizationTests.load(TextLocalization.Locale.English);
            var resolution = new GameObject("Resolution").AddComponent<IronResolutionDropdown>();
            var fullscreen = new GameObject("Fullscreen").AddComponent<IronFullscreenToggle>();
            // Both components are added at creation, and the options are already filled when read
            // on the next line.
            var quality = new GameObject("Quality", typeof(TMP_Dropdown), typeof(IronQualityDropdown)).GetComponent<IronQualityDropdown>();
            Assert.Equal(new[] { "Low", "High" }, quality.GetComponent<TMP_Dropdown>().options.Select(o => o.text));

            Assert.True(fullscreen.GetComponent<Toggle>().isOn);
            resolution.Event_ValueChanged(0);
            fullscreen.Event_ToggleFullscreen(false);
            quality.Event_ValueChanged(0);
            // Index 5 is beyond the two options, so the quality level and dropdown stay at the 0
            // chosen by the call before.
            quality.Event_ValueChanged(5);

            Assert.False(Screen.fullScreen);
            Assert.True(Prefs.Screen.Get().Get().IsWindowed);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(0, quality.GetComponent<TMP_Dropdown>().value);

            // Reset then Boot start a new run, which reapplies the saved 1280 x 720 windowed
            // screen and quality 0.
            Engine.Reset();
            LandingTests.Boot();
            Assert.Equal((1280, 720, false, 0), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.GetQualityLevel()));

            // Labels come from the locale at creation, so a dropdown made after switching to
            // French reads Basse and Haute.
            LocalizationTests.load(TextLocalization.Locale.French);
            var french = new GameObject("Quality", typeof(TMP_Dropdown), typeof(IronQualityDropdown));
            Assert.Equal(new[] { "Basse", "Haute" }, french.GetComponent<TMP_Dropdown>().options.Select(o => o.text));
        }
   
        [Fact]
        public void TheKeyboardLayoutChosenIsSavedAndTheCameraReadsItsKeys()
        {
            Prefs.SavedLocale.Set(TextLocalization.Locale.French);
            var box = new GameObject("Azerty");
            // The object stays inactive while the Toggle reference is set, so the checkbox's
            // enable-time code finds it filled once the object is activated.
            box.SetActive(false);
            var checkbox = box.AddComponent<KeyboardLayoutCheckbox>();
            Set(checkbox, "checkbox", box.AddComponent<Toggle>());
            box.SetActive(true);

            // With the saved locale French, the checkbox still starts unticked.
            Assert.False(box.GetComponent<Toggle>().isOn);
            checkbox.Event_ToggleAzertyLayout(true);
            Assert.Equal(KeyboardLayout.AZERTY, (KeyboardLayout)Prefs.KeyboardLayout.Get());

            IKeyboardCameraInput azerty = KeyboardCameraInputFactory.Create(Prefs.KeyboardLayout.Get());
            IKeyboardCameraInput qwerty = KeyboardCameraInputFactory.Create(KeyboardLayout.QWERTY);
            // Q and W are held: AZERTY reads Q as left on X and ignores W, while QWERTY reads W as
            // forward on Z and ignores Q.
            UnityEngine.Input.SetKey(KeyCode.Q, true);
            UnityEngine.Input.SetKey(KeyCode.W, true);
            Assert.Equal((-1f, 0f), (azerty.XValue, azerty.ZValue));
            Assert.Equal((0f, 1f), (qwerty.XValue, qwerty.ZValue));
        }
    }
}
