using UnityEngine;
using System.Collections;
using SolnerexCommands.match.animData;
using System.Collections.Generic;
using IronCanis.data.attributes;
using IronCanis.data;
using solnerex.core.match;

namespace iron.match.entities
{
	/// <summary>
	/// Abstract class that forms the base for our entity views,
	/// takes care of waiting for the match to initialize and
	/// then invoking init so that derived classes can do anything
	/// they may need to do with their entities.
	/// </summary>
	public abstract class BaseEntity : MonoBehaviour
	{
		/// <summary>
		/// Called once, after match data reports Initialized. It is never called if no
		/// IronBaseMatch is found.
		/// </summary>
		protected abstract void init(IronMatchData matchData);
        /// <summary>
        /// Waits one frame at a time until the match data is initialized, so init never sees a
        /// half-built entity tree.
        /// </summary>
        private System.Collections.IEnumerator Start()
        {
            IronBaseMatch baseMatch;

            if (solnerex.core.Finder.TryFind(out baseMatch))
            {
                var matchData = baseMatch.MatchData;

                while (!matchData.Initialized)
                {
                    yield return null;
                }

                init(matchData);
            } 
        }
	}
}
