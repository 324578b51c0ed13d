namespace solnerex.core.ui.prompt.prompts
{
	/// <summary>
	/// A prompt that ends with a result.
	/// </summary>
	public interface IResolvablePrompt<T> : IPrompt
	{
		bool Resolved { get; }
		T Result { get; }
		void Resolve(T result);
	}
}
