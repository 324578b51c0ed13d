/*
 * Keeps the scene's cut scenes by key and relays string signals between cut-scene actions and
 * waiting code. Each CutScene registers itself from its own Start, and PlayCutScene resolves a key
 * or message to that cut scene and returns its serial command for the caller to run. FireSignal
 * invokes a UnityEvent and WaitForSignal listens on it until a matching string arrives, so a
 * signal fired before the waiter's first step is missed.
 */
namespace cutscenes
{
	using System.Collections;
	using System.Collections.Generic;
	using Canis;
	using Canis.actions;
	using Canis.messages;
	using Cinemachine.Timeline;
	using solnerex.core.commands;
	using iron.match;
	using iron.match.commands;
	using Network.requests.messages.match.commands;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.Events;

	public class CutSceneManager : MonoBehaviour
	{
		private CutsceneSignal CutsceneSignal;
		[SerializeField]
		private bool logCutsceneSignals;

		private int cutscenesShowing;
		public int CutscenesShowing
		{
			get { return this.cutscenesShowing; }
			set
			{
				this.cutscenesShowing = value;
				// Clamps below zero, so setting -1 stores 0.
				if (cutscenesShowing < 0)
					this.cutscenesShowing = 0;
			}
		}
		public bool BlockProgress;

		private void Start()
		{
			// FireSignal and WaitForSignal need this Start to have run first.
			this.CutsceneSignal = new CutsceneSignal();
		}

		public void AddCutScene(CutScene cs)
		{
			this.cutSceneMap.Ingest(cs);
		}

		public IronMatchCommand PlayCutScene(string key)
		{
			var cs = this.cutSceneMap.Get(key);
			return this.PlayCutScene(cs);
		}

		public IronMatchCommand PlayCutScene(CutScene cutScene)
		{
			return cutScene.GetCutScene();
		}

		public IronMatchCommand PlayCutScene(ShowCutScene cutSceneMsg)
		{
			return this.PlayCutScene(cutSceneMsg.CutSceneKey);
		}

		/// <summary>
		/// Unlike PlayCutScene, an unknown key here returns null without a warning.
		/// </summary>
		public CutScene CutSceneForKey(string cutSceneKey)
		{
			CutScene cutscene = null;
			this.cutSceneMap.TryGetValue(cutSceneKey, out cutscene);
			return cutscene;
		}

		/// <summary>
		/// Initialized with the object, so CutScenes whose Start runs before this manager's can
		/// still register.
		/// </summary>
		private LocalDataManager<string, CutScene> cutSceneMap = new LocalDataManager<string, CutScene>();

		public void FireSignal(string signal)
		{
			this.CutsceneSignal.Invoke(signal);
		}

		public IEnumerator WaitForSignal(string signal, System.Action onReceived = null)
        {
			var signalReceiver = new CutsceneSignalReceiver(signal);
			this.CutsceneSignal.AddListener(signalReceiver.CallBack);
			while(!signalReceiver.SignalReceived)
				yield return null;

            // One FireSignal sets every receiver waiting on that string; the callback runs before
            // the listener is removed.
            onReceived?.Invoke();

            this.CutsceneSignal.RemoveListener(signalReceiver.CallBack);
        }

	}

	internal class CutsceneSignal : UnityEvent<string>
	{ }

	internal class CutsceneSignalReceiver
    {
		private string signal;
		public bool SignalReceived { get; private set; }

		public CutsceneSignalReceiver(string pSignal)
        {
			this.signal = pSignal;
			this.SignalReceived = false;
        }


		public void CallBack(string pSignal)
        {
			if (this.signal == pSignal)
			{

				SignalReceived = true;
			}
        }
    }
}
