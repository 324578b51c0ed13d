using UnityEngine;
#if USE_UI_TOOLKIT
using UnityEngine.UIElements;
#else
using UnityEngine.UI;
#endif
using TMPro;
using iron.prompt.data;
using Canis.utils.localization;

namespace iron.prompt.renderers
{
	public class PromptBodyRenderer : VersionedSubscriber<GenericPromptData>
	{
		[SerializeField]
		private TMP_Text body;

		protected override void dirtyUpdate()
		{
			body.text = L.LT(model.Body);
		}
	}
}
