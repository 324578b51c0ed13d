/*
 * Fills a grid of achievement renderers each time the component is enabled. A coroutine first
 * requests the player's awards, then the game's achievement list, and waits on a shared flag that
 * each callback clears. The order matters because ownership is worked out from the stored awards
 * while the achievement list is handled. Each remote achievement is matched to a local entry by ID
 * for its image, and to a text in the current language. If no achievement list is displayed, the
 * local asset is shown instead, using localization keys and with nothing marked owned. Renderers
 * are created once and reused by slot on later enables.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core.data.composition;
using UnityEngine;

using solnerex.core.commands;
using gamelib.data;
using System.Linq;
using iron.achievements;
using System;
using Canis.utils.localization;
using localization;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.Network.RestApi;
using AwardData = AsmodeeNet.Network.RestApi.AwardData;

namespace gamelib.achievements
{
    public class IronAchievementsDialog : MonoBehaviour
    {
        /// <summary>
        /// Local entries supply the images and the fallback text, and their count is passed to both
        /// requests.
        /// </summary>
        [SerializeField]
        private AchievementData achievementData;

        [SerializeField]
        private Transform gridRoot;

        [SerializeField]
        private SubscriptionProvider achievementPrefab;

        string game = "YOUR_GAME_ID";
        /// <summary>
        /// Last successful award list. It stays null when the request fails, which makes every
        /// achievement show as not owned.
        /// </summary>
        PaginatedResult<AwardData> userAwards;

        /// <summary>
        /// Kept across enables, so a reopened dialog overwrites existing renderers instead of
        /// adding more.
        /// </summary>
        List<SubscriptionProvider> achievementRenderers = new List<SubscriptionProvider>();
        /// <summary>
        /// Set once any list has been displayed and never reset. After one successful load, a later
        /// failed request keeps the earlier content rather than showing the defaults.
        /// </summary>
        private bool achievementsDunGot = false;
        
        /// <summary>
        /// Busy flag shared by the coroutine and both callbacks: it is raised before each request
        /// and lowered by the matching callback.
        /// </summary>
        private bool askingAsmodee = false;

        void OnEnable()
        {
            // Restarts the whole request sequence on every enable.
            CommandUtil.Execute(RequestAchievements().AsCommand());
        }

        IEnumerator RequestAchievements()
        {
            askingAsmodee = true;
            UserAwardGetListEndpoint awardEndpoint = new UserAwardGetListEndpoint(game, "normal", 0, 0, achievementData.Achievements.Count, CoreApplication.Instance.OAuthGate);
            awardEndpoint.Execute(OnGotUserAwards);

            // Polls once per frame until OnGotUserAwards clears the flag, so the awards are stored
            // before the achievement list arrives.
            while (askingAsmodee)
            {
                yield return null;
            }

            // The flag is raised again before the second request so the next loop waits for
            // OnGotAchievements.
            askingAsmodee = true;
            GameAchievementGetListEndpoint achievementEndpoint = new GameAchievementGetListEndpoint(game, AchievementType.Normal, 0, achievementData.Achievements.Count, CoreApplication.Instance.OAuthGate);
            achievementEndpoint.Execute(OnGotAchievements);

            while (askingAsmodee)
            {
                yield return null;
            }

            // Fallback used when the achievement request failed or returned no elements and
            // nothing was displayed earlier.
            if(!achievementsDunGot)
            {
                DisplayDefaultAchievements();
            }
        }

        void OnGotUserAwards(PaginatedResult<AwardData> awards, WebError webResult)
        {
            // Cleared before the error check so the waiting coroutine resumes on failure too.
            askingAsmodee = false;
            if (webResult != null)
            {
                Debug.LogError(webResult);
                return;
            }
            userAwards = awards;
        }

        void OnGotAchievements(PaginatedResult<GameAchievementGetData> achievements, WebError webResult)
        {
            askingAsmodee = false;
            if (webResult != null)
            {
                Debug.LogError(webResult);
                return;
            }

            // Two-letter language code cut from the locale enum name, so fr_FR gives "fr" and
            // es_419 gives "es"; it is compared with each text's Lang.
            string localeString = Enum.GetName(typeof(TextLocalization.Locale), TextLocalization.CurrentLocale).Substring(0, 2);

            // An empty list leaves achievementsDunGot unchanged, so the defaults can still be
            // shown afterwards.
            if(achievements.Elements.Length > 0)
            {
                int rendererIndex = 0;
                for(int i = 0; i < achievements.Elements.Length; i++)
                {
                    var achievement = achievements.Elements[i];
                    bool owned = UserHasAward(achievement.Id);
                    AchievementDataEntry entry;

                    try
                    {
                        // Single throws InvalidOperationException when no local entry, or more
                        // than one, has this ID; the achievement is then logged and skipped.
                        entry = achievementData.Achievements.Single(a => a.ID == achievement.Id);
                    }
                    catch (ArgumentNullException e)
                    {
                        Debug.LogError("Could not find a matching achievement data entry in local storage for achievement " + achievement.Id + ". Verify that the ID's in the AchievementData.asset match those on https://publisher-portal.example/achievements");
                        continue;
                    }
                    catch (InvalidOperationException e)
                    {
                        Debug.LogError("Could not find a matching achievement data entry in local storage for achievement " + achievement.Id + ". Verify that the ID's in the AchievementData.asset match those on https://publisher-portal.example/achievements");
                        continue;
                    }


                    try
                    {
                        // Same rule for texts: a missing or duplicated text for the language skips
                        // the achievement without using a renderer slot.
                        var localizedNameObject = achievement.Texts.Single(a => a.Lang == localeString);

                        // Renderer index counts only displayed achievements, so a skipped
                        // achievement takes no slot and later ones fill the slots in order.
                        if(rendererIndex < achievementRenderers.Count)
                        {
                            // Ownership comes from the award list, while the secret flag comes
                            // from the server rather than from the local Hidden field.
                            achievementRenderers[rendererIndex].Data = new DataComposition(new IronAchievementData(localizedNameObject.Name, localizedNameObject.Description, entry.Image, owned, achievement.Secret));
                        }
                        else
                        {
                            CreateAchievementRenderer(localizedNameObject.Name, localizedNameObject.Description, entry.Image, owned, achievement.Secret);
                        }
                        rendererIndex++;
                    }
                    catch (ArgumentNullException e)
                    {
                        Debug.LogError("Error retrieving text for achievement " + achievement.Id + " in locale " + localeString + ". Verify that text exists for this locale on https://publisher-portal.example/achievements");
                        continue;
                    }
                    catch (InvalidOperationException e)
                    {
                        Debug.LogError("Error retrieving text for achievement " + achievement.Id + " in locale " + localeString + ". Verify that text exists for this locale on https://publisher-portal.example/achievements");
                        continue;
                    }
                }

                achievementsDunGot = true;
            }
        }

        void DisplayDefaultAchievements()
        {
            // Here slot i always holds local entry i, reusing renderers already created and adding
            // new ones past the end.
            for(int i = 0; i < achievementData.Achievements.Count; i++)
            {
                var achievement = achievementData.Achievements[i];

                if(i < achievementRenderers.Count)
                {
                    // Text comes from the local name and description keys, and ownership is always
                    // false because no server data is used.
                    achievementRenderers[i].Data = new DataComposition(new IronAchievementData(L.LT(achievement.NameKey), L.LT(achievement.DescriptionKey), achievement.Image, false, achievement.Hidden));
                }
                else
                {
                    CreateAchievementRenderer(L.LT(achievement.NameKey), L.LT(achievement.DescriptionKey), achievement.Image, false, achievement.Hidden);
                }
            }
            
            achievementsDunGot = true;
        }

        /// <summary>
        /// Instantiates the prefab under gridRoot and records it, so later loads can reuse it by
        /// index.
        /// </summary>
        void CreateAchievementRenderer(string localizedName, string localizedDescription, Sprite pImage, bool pComplete, bool pHidden)
        {            
            var renderer = GameObjectUtil.InstantiateAndZero(achievementPrefab, gridRoot, true);
            renderer.Data = new DataComposition(new IronAchievementData(localizedName, localizedDescription, pImage, pComplete, pHidden));
            achievementRenderers.Add(renderer);
        }

        private bool UserHasAward(int pID)
        {
            // Null when the awards request failed or has not returned.
            if(userAwards == null)
            {
                return false;
            }

            // Linear scan by ID, run once per remote achievement.
            foreach(var award in userAwards.Elements)
            {
                if(award.Id == pID)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
