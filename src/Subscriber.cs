using solnerex.core.data.composition;
using UnityEngine;

/// <summary>
/// Draws the T found in the data of the nearest SubscriptionProvider up the hierarchy. The model is
/// looked up at Start and each frame; modelChanged runs when another one is found.
/// </summary>
public abstract class Subscriber<T> : MonoBehaviour where T : DataComponent
{
	protected T model;

	public T Model => model;

	private SubscriptionProvider provider;

	private void Start()
	{
		start();
		resolve();
	}

	private void OnEnable()
	{
		onEnable();
	}

	private void OnDisable()
	{
		onDisable();
	}

	private void Update()
	{
		resolve();
		update();
	}

	// A subclass with its own Update hides this one from the engine; it still gets its model at Start.
	private void resolve()
	{
		if (provider == null)
		{
			provider = GetComponentInParent<SubscriptionProvider>();
		}
		T found = provider?.Data?.TryGetOne<T>();
		if (found != null && !ReferenceEquals(found, model))
		{
			model = found;
			modelChanged();
		}
	}

	protected virtual void start()
	{
	}

	protected virtual void onEnable()
	{
	}

	protected virtual void onDisable()
	{
	}

	protected virtual void modelChanged()
	{
	}

	protected virtual void update()
	{
	}
}
