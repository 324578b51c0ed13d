using solnerex.core.data.composition;

/// <summary>
/// A subscriber that redraws (dirtyUpdate) on the frame after its model or the model's version
/// changes.
/// </summary>
public abstract class VersionedSubscriber<T> : Subscriber<T> where T : VersionedDataComponent
{
	private T drawnModel;
	private ulong drawnVersion;

	protected virtual ulong version => model.Version;

	protected override void update()
	{
		if (model != null && (!ReferenceEquals(model, drawnModel) || version != drawnVersion))
		{
			drawnModel = model;
			drawnVersion = version;
			dirtyUpdate();
		}
	}

	protected virtual void dirtyUpdate()
	{
	}
}
