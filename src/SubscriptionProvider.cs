using solnerex.core.data.composition;
using UnityEngine;

/// <summary>
/// Holds the data that the subscribers on this object and its children draw.
/// </summary>
public class SubscriptionProvider : MonoBehaviour
{
	public DataComposition Data { get; set; }
}
