/*
 * Shows an ignore or unignore button for a player entity during online matches, mirroring the
 * server's ignore list. On enable it subscribes to the connection's ignore-added, ignore-removed
 * and ignore-list events, asks for the current list and fetches game information to map match
 * player ids to global ids. The two replies fill separate fields, and dirtyUpdate keeps both
 * buttons hidden until both have arrived. A click flips the buttons at once and sends an add or
 * remove request. Any add or remove event reported afterwards triggers a fresh list fetch, which
 * redraws the buttons from server data. In offline matches the component disables itself.
 */
using UnityEngine;
using AsmodeeNet.Foundation;
using solnerex.core;
using com.daysofwonder;
using com.daysofwonder.@async;
using System.Linq;
using Canis.attributes;
using AsmodeeNet.Network.ScalableServer;
using System.Collections.Generic;
using IronCanis.match;
using IronCanis.data.attributes;
using Canis.utils.ids;
using solnerex.core.match;

namespace iron.match.renderers.player 
{
	public class IgnorePlayerButtonRenderer : VersionedSubscriber<EntityComponent>
	{
		[SerializeField] GameObject ignoreButton;
		[SerializeField] GameObject unignoreButton;

		ServerConnection serverConnection;
		IronBaseMatch ironMatch;

		/// <summary>
		/// Maps a match player id to a global player id, only for players whose WWWId is positive;
		/// null until game information arrives.
		/// </summary>
		Dictionary<int, int> humanPlayerIdMap;
		/// <summary>
		/// Global ids of ignored players, replaced whole on each list reply; null until the first
		/// reply.
		/// </summary>
		List<int> ignoreList;

		// Use this for initialization
		protected override void onEnable()
		{
			base.onEnable();
			ironMatch = Finder.FindOrThrow<IronBaseMatch>();
			if (ironMatch.IsOnline)
			{
				serverConnection = CoreApplication.Instance.ScalableServerManager.ServerConnection;
				
				// Add listeners
				serverConnection.AsyncIgnoreAddedRequestReceived += onIgnoreAddedRequestReceived;
				serverConnection.AsyncIgnoreRemovedRequestReceived += onIgnoreRemovedRequestReceived;
				serverConnection.AsyncIgnoreListContentRequestReceived += onIgnoredListReceived;
				
				serverConnection.SendAsyncIgnoreListRequest();
				CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetGameInformation(onGameInfoReceived, ironMatch.GameID._ID);
			}
			else
			{
				// Offline, no listeners are attached and no requests are sent; the buttons keep
				// whatever state they already had.
				enabled = false;
			}
		}

		protected override void onDisable()
		{
			base.onDisable();
			if (serverConnection != null)
			{
				serverConnection.AsyncIgnoreAddedRequestReceived -= onIgnoreAddedRequestReceived;
				serverConnection.AsyncIgnoreRemovedRequestReceived -= onIgnoreRemovedRequestReceived;
				serverConnection.AsyncIgnoreListContentRequestReceived -= onIgnoredListReceived;
			}
		}

		protected override void dirtyUpdate()
		{
			// A missing IsAIPlayer value counts as AI, so the buttons stay hidden for such
			// entities.
			bool isHuman = !(this.model.GetAttribute(TCAttributes.IsAIPlayer).Value ?? true);
			bool isLocal = ironMatch.GetLocalPlayerEntity() == model; 

			if(!isHuman || isLocal)
			{
				ignoreButton.SetActive(false);
				unignoreButton.SetActive(false);
				return;
			}

			if (ignoreList == null || humanPlayerIdMap == null)
			{
				ignoreButton.SetActive(false);
				unignoreButton.SetActive(false);
				return;
			}

			bool isIgnore = ignoreList.Contains(getGlobalID());

			ignoreButton.SetActive(!isIgnore);
			unignoreButton.SetActive(isIgnore);
		}

		public void Event_IgnorePlayer()
		{
			// The buttons flip before any reply; dirtyUpdate recomputes them from ignoreList
			// whenever a new list arrives.
			ignoreButton.SetActive(false);
			unignoreButton.SetActive(true);

			sendIgnoreRequest();
		}

		public void Event_UnignorePlayer()
		{
			unignoreButton.SetActive(false);
			ignoreButton.SetActive(true);

			sendUnignoreRequest();
		}

		void sendIgnoreRequest()
		{
			AsyncIgnore asyncIgnore = new AsyncIgnore {
				PlayerId = getGlobalID()
			};
			serverConnection.SendAsyncIgnoreManagementRequest (AsyncIgnoreManagementRequest.Types.Operation.Add, asyncIgnore);
		}

		void sendUnignoreRequest()
		{
			AsyncIgnore asyncIgnore = new AsyncIgnore {
				PlayerId = getGlobalID()
			};
			serverConnection.SendAsyncIgnoreManagementRequest(AsyncIgnoreManagementRequest.Types.Operation.Remove, asyncIgnore);
		}

		int getGlobalID()
		{
			// Requires humanPlayerIdMap to hold the owner's id. For example, owner 2 with WWWId
			// 5012 yields 5012, which is the id compared against ignoreList.
			return humanPlayerIdMap[(int)model.OwningPlayerID._ID];
		}

		void onGameInfoReceived(ErrorCode? errorCode, StatusReport statusReport)
		{
			humanPlayerIdMap = new Dictionary<int, int> ();
			foreach(Player p in statusReport.Players)
			{
				if(p.WWWId > 0)
				{
					humanPlayerIdMap[p.Id] = p.WWWId;
				}
			}
			if (model != null)
			{
				dirtyUpdate();
			}
		}

		void onIgnoreAddedRequestReceived(AsyncIgnoreAddedRequest asyncBuddyAddedRequest, long id)
		{
			// Any add or remove reported by the server re-fetches the whole list rather than
			// patching ignoreList locally.
			serverConnection.SendAsyncIgnoreListRequest();
		}
		
		void onIgnoreRemovedRequestReceived(AsyncIgnoreRemovedRequest asyncBuddyRemovedRequest, long id)
		{
			serverConnection.SendAsyncIgnoreListRequest();
		}

		void onIgnoredListReceived(AsyncIgnoreListContentRequest asyncIgnoreListContentRequest, long id)
		{
			ignoreList = asyncIgnoreListContentRequest.Ignores.Ignore.Select(i => i.PlayerId).ToList();
			if (model != null)
			{
				dirtyUpdate();
			}
		}
	}
}
