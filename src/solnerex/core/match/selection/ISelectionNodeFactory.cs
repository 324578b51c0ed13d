using System.Collections.Generic;
using Networking.selection.targetinformation;
using solnerex.core.session;

namespace solnerex.core.match.selection
{
	/// <summary>
	/// Builds the node of each target information of an offer, keeps metadata for the offer, and
	/// hands out the session the responses are written to.
	/// </summary>
	public interface ISelectionNodeFactory
	{
		TargetInfoNode GetSelection(TargetInformation info, bool mayCancel, ISelectionRoot root,
			ISelectionNode parent, IEnumerable<TargetInformation> susequent = null);

		void StoreMetadata(object key, object metadata);

		bool TryGetMetadata(object key, out object metadata);

		ISessionWriter SessionWriter { get; }
	}
}
